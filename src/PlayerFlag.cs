/*
 * Shows a country flag sprite for a code, sets the flag and its frame depths together, and turns a
 * country code into a translated name.
 */
using UnityEngine;

public class PlayerFlag : MonoBehaviour {	
	public UI2DSprite	 countySprite;
	
	private string _flag_used = string.Empty;
	public string flag {
		get { return _flag_used; }
		set { 
			// The sprite is looked up only when the code changes.
			if (value != _flag_used) {
				_flag_used = value;
                Sprite sprite = FlagsList.getCountrySprite(_flag_used);
				// With no sprite for the code the previous flag stays on screen.
				if (sprite != null) {
					countySprite.sprite2D = sprite;
				}
			}
		}
	}
	
    public int depth {
        set {
            // The flag sprite sits one above the frame widget so it draws on top.
            countySprite.depth = value + 1;
            GetComponent<UIWidget>().depth = value;
        }
    }
    
    public static string getCountryName(string code) {
        if (code == null) {
            return Translation._("Unknown");
        }
        string key = "country." + code;
        string translated = Translation._(key);
        // A key that comes back unchanged means it has no translation, so such codes count as
        // unknown.
        if (key == translated) {
            return Translation._("Unknown");
        }
        return translated;
    }
}
