/*
 * Builds one friend row with a name, a photo widget and a button whose click is relayed as
 * signalPlayerClick with the stored player.
 */
using UnityEngine;

public class PlayWithFriendOneRow : MonoBehaviour {
    public CandyLabel playerNameLabel;
    public ChildPrefab prefabPlayerPhoto;
    public GGButton button;
    public UIDragScrollView dragScroll;
    
    private PlayerShort player_info;
    [System.NonSerialized]
    public SignalPlayerShort signalPlayerClick = new SignalPlayerShort();
    
    public void createPlayFriend(PlayerShort player_info) {
        this.player_info = player_info;
        
        // A new photo child is created on each call.
        TriviaPlayerPhoto pic = prefabPlayerPhoto.create<TriviaPlayerPhoto>();
        pic.player = player_info;
        
        playerNameLabel.text = player_info.name;
        // Each call adds another listener, so calling createPlayFriend twice makes one click fire
        // twice.
        button.signalOnClick.AddListener(onFriendClick);
    }
    
    void onFriendClick() {
        signalPlayerClick.Invoke(player_info);
    }
}
