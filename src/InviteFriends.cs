/*
 * Handles friend-related social actions: inviting friends, asking for lives and sending lives. The
 * invite mode first offers the coins-for-friend pop-up, and every mode goes through
 * startMainRoute. If the player is not logged in socially, startMainRoute starts the social login;
 * otherwise it performs the action for the current mode. Inviting uses the platform's app-invite
 * dialog, and the lives modes open the friend list pop-up. Each public entry point builds a fresh
 * instance, and onEnd reports back to the caller once.
 */
using System;


using Facebook.Unity;
 
public class InviteFriends {

    private enum Mode {
        Invite,
        SendLives,
        AskLives
    }

    private GameScene _scene;
    private CallbackVoid _callback;
    
    /// <summary>
    /// Fixed when the instance is built and read at each branch of the flow.
    /// </summary>
    private Mode _mode;
    
    private InviteFriends()
    {
    }

    private void onEnd()
    {
        // The callback is nulled after it runs, so later pop-up signals or invite results can't
        // report a second time.
        if (_callback != null)
        {
            _callback();

            _callback = null;
            _scene = null;
        }
    }
    
    private static void openFriendsPicker()
    {
    }
    
    private void showNativeInvite()
    {
        _scene.loading.show();

        // The callback ends the flow whatever the invite result was; the loading indicator is
        // hidden first.
        FB.Mobile.AppInvite(new Uri("https://fb.me/APP_LINK_ID"),new Uri("https://game-server.example/m4/triviaworld/web/res/Share/invite-friends.png"), (result) => {
            _scene.loading.hide();
            
            onEnd();
        });
    }
    
    private void showInvitePopUp(FriendListPopUp.Mode mode)
    {
        FriendListPopUp.Params args = new FriendListPopUp.Params();
        args.mode = mode;
        
        FriendListPopUp.createPopUp(_scene, args, (popup) => {
            // Close and invite-finished both end the flow.
            popup.signalOnClose.AddListener(() => onEnd());
            popup.signalOnInviteFinished.AddListener(() => onEnd());
        });
    }
    
    private void showPrizeForInvitePopUp()
    {
        // startMainRoute is passed to the reward pop-up, so the invite only proceeds from there.
        InviteForCoinsPopUp.create(_scene, PriceList.CoinsForFriend, startMainRoute);
    }

    private void performAction()
    {
        if (_mode == Mode.Invite)
        {
            showNativeInvite();
        }
        else if (_mode == Mode.AskLives)
        {
            showInvitePopUp(FriendListPopUp.Mode.AskLives);
        }
        else if (_mode == Mode.SendLives)
        {
            showInvitePopUp(FriendListPopUp.Mode.SendLives);
        }
        else
        {
            onEnd();
        }
    }

    private void performActionAfterLogIn()
    {
        // After a fresh social login, only inviting goes on to its action; the lives modes end the
        // flow.
        if (_mode == Mode.Invite)
        {
            performAction();
        }
        else
        {
            onEnd();
        }
    }
    
    private void startSocialLogIn()
    {
        SocialLoginRoute.start(_scene, performActionAfterLogIn);
    }

    private void startMainRoute()
    {
        if (ApiAuth.Instance.isSocialLoggedIn)
        {
            performAction();
        }
        else
        {
            startSocialLogIn();
        }
    }
    
    private void start()
    {
        if (_mode == Mode.Invite)
        {
            showPrizeForInvitePopUp();
        }
        else
        {
            startMainRoute();
        }
    }

    ////////// Static functions //////////
    
    private static void startRoute (Mode mode, GameScene scene, CallbackVoid callback)
    {
        new InviteFriends () {
            _scene = scene,
            _callback = callback,
            _mode = mode
        }.start ();
    }

    public static void showInviteFriends (GameScene scene, CallbackVoid callback)
    {
        startRoute(Mode.Invite, scene, callback);
    }
    
    public static void showAskLives (GameScene scene, CallbackVoid callback)
    {
        startRoute(Mode.AskLives, scene, callback);
    }
    
    public static void showSendLivesForFriends (GameScene scene, CallbackVoid callback)
    {
        startRoute(Mode.SendLives, scene, callback);
    }
    
    public static void miniRoute(GameScene scene, MiniRouteParams args, CallbackVoid callback)
    {
        // Sending lives is offered only on a fresh start and when the requests manager says it is
        // due; sendLivesShown is recorded before the pop-up opens.
        if (args.freshStart && RequestsManager.Instance.isTimeToSendLives())
        {
            RequestsManager.Instance.sendLivesShown();
            showSendLivesForFriends(scene, callback);
        }
        else
        {
            callback();
        }
    }

}
