/*
 * Shows one row summing up incoming life requests or gifts: a translated sentence naming the first
 * friend and the others' count, up to one photo per slot, and a button whose click is relayed
 * through signalOnActionClick.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class IncomingMessageRow : MonoBehaviour {
    public enum MessageType {
        Send,
        Accept
    }
    
	public List<WebSprite> photos;
	public CandyButton actionButton;
	public CandyLabel label;
	
	public SignalVoid signalOnActionClick;
	
	void Start() {
		actionButton.signalOnClick.AddListener(signalOnActionClick);
	}
	
	public void updateList(MessageType type, List<SocialRequests.ObjectRequest> list) {
		// An empty list hides the whole row.
		if (list.Count == 0) {
			gameObject.SetActive(false);
			return;
		} 
		gameObject.SetActive(true);
		
        bool multi = false;
		// Prepending string.Empty turns a null first name into an empty string.
		string name = string.Empty + list[0].friend.firstName;
        // With several senders the name becomes a phrase, e.g. 4 requests give "Ann and 3 others".
        if (list.Count > 1) {
            multi = true;
            string text = "{name} and {others_count} others";
            name = Translation._(
               text,
               new Dictionary<string, string> {
                    {"name", name},
                    {"others_count", (list.Count - 1).ToString()},
            });
        }
		
        string label_text = null;
        // Both keys carry the same text so either template form is filled.
        var replacements = new Dictionary<string, string> {
            {"name", name},
            {"names", name},
        };
        if (type == MessageType.Accept) {
            if (multi) {
			    label_text = Translation._("{names} gave you a life!", replacements);
            } else {
			    label_text = Translation._("{name} gave you a life!", replacements);
            }
		} else {
            if (multi) {
			    label_text = Translation._("{names} asked for help. Send life?", replacements);
            } else {
			    label_text = Translation._("{name} asked for help. Send life?", replacements);
            }
        }
		label.text = label_text;

		// Photos are filled up to the smaller of the two counts, e.g. 2 requests and 5 slots fill
		// 2 slots and hide 3.
		int count = Math.Min(list.Count, photos.Count);
		for(int i = 0; i < count; i++) {
			WebSprite pic = photos[i];
			pic.gameObject.SetActive(true);
			pic.spriteUrl = list[i].friend.photo;
		}		
		for(int i = count; i < photos.Count; i++) {
			WebSprite pic = photos[i];
			pic.gameObject.SetActive(false);
		}
	}
}
