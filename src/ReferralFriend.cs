/*
 * Shows a referral popup for each pending referral token, one after another, then runs the
 * callback. Tokens are looked up as friend ids, and a token with no matching friend is skipped.
 * Each popup's claim sends the token to the server under a loading indicator and moves on whatever
 * the result. The callback runs once the queue is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReferralFriend {
    
    GameScene _scene;
    CallbackVoid _callback;
    Queue<string> _tokens;

    string _current_token;

    public ReferralFriend() {
        // empty
    }

    private void onEnd() {
        if (_callback != null) {
            _callback();

            // avoid circular reference and allow GC to delete objects
            _callback = null;
            _scene = null;
            _tokens = null;
        }
    }

    private void claimPrize() {
        _scene.loading.show();
        ApiFriends.Instance.useReferralToken(_current_token, ( bool success) => {
            _scene.loading.hide();
            processNextToken();
        });
    }

    private void processNextToken() {
        _current_token = null;
        if (_tokens.Count == 0) {
            onEnd();
            return ;
        }

        var token = _tokens.Dequeue();
        _current_token = token;
        
        var player = FriendsManager.Instance.getFriendById(token);

        // friend removed, bad token
        if(player == null) {
            processNextToken();
            return;
        }

        ReferralFriendPopUp.create(_scene, player, claimPrize);
    }
    
    private void start() {
        processNextToken();
    }

    public static void showReferralPopUps(GameScene scene, List<string> tokens, CallbackVoid callback) {
        ReferralFriend obj = new ReferralFriend();

        obj._callback = callback;
        obj._scene = scene;
        // Only the first two tokens are kept, so five tokens give at most two popups.
        if(tokens.Count > 2) tokens = tokens.GetRange(0, 2);
        obj._tokens = new Queue<string>(tokens);

        obj.start();
    }

    public static void miniRoute(GameScene scene, MiniRouteParams args, CallbackVoid callback) {
        var player = Api.Instance.currentPlayer;
        if(player.referral    == null  || 
            player.referral.Count == 0) {
            
            callback();
            return;
        }

        // Players below tutorial step 8 skip the popups, and the route continues at once.
        if(player.gameTutorialStep < 8) {
            callback();
            return;
        }

        ReferralFriend.showReferralPopUps( scene, player.referral, callback );
    }
}
