/*
 * Manages the lives check before a level and the lives pop-up. A route starts in one of two modes.
 * The use-life mode tries to spend a life and returns true right away if that works. Otherwise it,
 * like the show-pop-up mode, opens the lives pop-up, from which the player can ask friends, buy a
 * refill with coins or watch a rewarded video. A refill or video in use-life mode leads to another
 * try at spending a life. Closing the pop-up ends the route with false, first showing
 * cross-promotion when the player still cannot start a level.
 */
using UnityEngine;

public class LivesRoute
{
    public class Params
    {
        public bool useLife;
        public bool showPopUp;
    }

    private GameScene _scene;
    private CallbackSuccess _last_callback;

    /// <summary>
    /// Only one of useLife and showPopUp is set by the public starters; makeDefaultAction reads
    /// just useLife.
    /// </summary>
    private Params _params;

    public LivesRoute(GameScene scene)
    {
        _scene = scene;
    }

    private void startRoute(Params route_params, CallbackSuccess callback)
    {
        // While a route is running, another start is answered false and the running route keeps
        // going.
        if (_last_callback != null)
        {
            callback(false);
            return;
        }

        _last_callback = callback;
        _params = route_params;

        makeDefaultAction();
    }

    public void startShowLifePopUpRoute(CallbackSuccess callback)
    {
        Params args = new Params();
        args.showPopUp = true;

        startRoute(args, callback);
    }

    public void startUseLifeRoute(CallbackSuccess callback)
    {
        Params args = new Params();
        args.useLife = true;

        startRoute(args, callback);
    }

    private void makeDefaultAction()
    {
        if (_params.useLife)
        {
            tryToUseLife();
        }
        else
        {
            showLivesPopUp();
        }
    }

    private void tryToUseLife()
    {
        if (LifeManager.Instance.useLife())
        {
            success();
        }
        else
        {
            // No life to spend: the player is given the pop-up to get one.
            showLivesPopUp();
        }
    }

    private void showLivesPopUp()
    {
        LivesPopUp.createPopUp(_scene, (popup) => {
            popup.signalAskLivesClick.AddListener(onAskLivesClick);
            popup.signalRefillLivesClick.AddListener(onRefillClick);

            popup.signalOnClose.AddListener(showPromoOnLifeClose);

            popup.signalShowRewardedClick.AddListener(showRewardedVideo);
        });
    }

    private void onAskLivesClick()
    {
        // The ask-lives flow returns to the lives pop-up when it finishes.
        InviteFriends.showAskLives(_scene, showLivesPopUp);
    }

    private void showPromoOnLifeClose()
    {
        // If a level can now be started, the promo is skipped and the route ends straight away.
        if (LifeManager.Instance.canStartLevel())
        {
            cancel();
        }
        else
        {
            CrossPromoRoute.showPromoOnLifeClose(_scene, cancel);
        }
    }

    private void onRefillClick()
    {
        InnerProduct refill = LifeManager.Instance.refillLivesProduct;

        BuyInnerProductRoute.Params args = new BuyInnerProductRoute.Params();
        // Immediate, so a refill bought with coins does not show a confirmation pop-up.
        args.immediateTransaction = true;
        
        _scene.buyInnerProductRoute.startBuyInnerProductRoute(refill, args, (success) => {
            if (!success)
            {
                showLivesPopUp();
            }
            else
            {
                LifeManager.Instance.makeLivesFull();
                
                // In use-life mode the route tries to spend a life again after the refill; in
                // pop-up mode it ends with false even though the lives are now full.
                if (_params.useLife)
                {
                    makeDefaultAction();
                }
                else
                {
                    cancel();
                }
            }
        });
    }
    
    private void showRewardedVideo()
    {
        RewardedAds.Instance.showVideo((success) => {
            if (success) {
                // The reward gives back one life, and makeDefaultAction then either spends it
                // (use-life mode) or reopens the pop-up.
                LifeManager.Instance.returnLife();
                makeDefaultAction();
            }
            else
            {
                showLivesPopUp();
            }
        });
    }

    private void cancel()
    {
        callCallback(false);
    }

    private void success()
    {
        callCallback(true);
    }

    private void callCallback(bool success)
    {
        // State is cleared before the callback runs, so the callback may start a new route on this
        // same instance without being turned away as busy.
        CallbackSuccess callback = _last_callback;

        _last_callback = null;
        _params = null;

        if (callback != null)
        {
            callback(success);
        }
    }

    #region static methods

    public static bool canUseLife()
    {
        return LifeManager.Instance.canStartLevel();
    }
    
    public static void returnLife()
    {
        LifeManager.Instance.returnLife();
    }

    #endregion
}
