    
 
/// <summary>
/// Daily bonus flow, run as one step of a mini-route chain. The step is skipped unless the player
/// is past the tutorial step set by GameStory and the bonus status reports a new day. A fresh
/// instance shows the bonus pop-up for the current day. Pressing the reward button fetches the gift
/// and moves on to sharing, and closing the pop-up still claims the reward in the background. onEnd
/// fires the caller's callback once and drops the held references.
/// </summary>
public class DailyBonusRoute {

    private GameScene _scene;
    private CallbackVoid _callback;
    
    private DailyBonusGift _gift;

    public DailyBonusRoute()
    {
    }
    
    private void onEnd()
    {
        // Guarded by the callback, so a second onEnd after the flow ended does nothing.
        if (_callback != null)
        {
            _callback();

            _callback = null;
            _scene = null;
            _gift = null;
        }
    }
    
    private static bool isTimeToShowPopUp()
    {
        if (Api.Instance.currentPlayer.gameTutorialStep < GameStory.DailyBonus_MinGameTutorial)
        {
            return false;
        }

        DailyBonusStatus status = DailyBonusManager.Instance.getDailyBonusStatus();
        if (status != null && status.nowNextDay)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    
    private void claimPrizeInBackground()
    {
        // The claim result is ignored and the flow ends without waiting for the server.
        DailyBonusManager.Instance.getDayRewardInDailyBonus((success, gift) => {});

        onEnd();
    }
    
    private void start()
    {
        // Stays 0 when no bonus status is available.
        int today = 0;
        DailyBonusStatus status = DailyBonusManager.Instance.getDailyBonusStatus();
        if (status != null) {
            today = status.todayDay;
        }

        DailyBonusPopUp.createPopUp(_scene, today, (popup) => {
            popup.signalOnClose.AddListener(claimPrizeInBackground);
            popup.signalGetRewardClick.AddListener(openClaimPrizePopUp);
        });
    }

    private void share(CallbackSuccess callback)
    {
        // With a quantity of 3 the message reads "x3 " followed by the booster's title.
        string message = "x" + _gift.quantity + " " + ProductId.getBoosterInfo(_gift.boosterId).title;
        
        ShareManager.Instance.shareWinPrize(message, callback);
    }
    
    private void openClaimPrizePopUp()
    {
        _scene.loading.show();
        
        DailyBonusManager.Instance.getDayRewardInDailyBonus((success, gift) => {
            _scene.loading.hide();
            
            if (!success || gift == null)
            {
                UnityEngine.Debug.LogError("Can't get daily bonus");

                // The no-internet pop-up is given start where other routes give cancel, so the
                // bonus pop-up comes back rather than the flow ending.
                NoInternetPopUp.createWithCancel(_scene, start, null);
            }
            else
            {
                _gift = gift;
                // The gift is stored before sharing because share reads it later to build its
                // message.
                ShareRoute.startShare(_scene, share, onEnd);
            }
        });
    }

    ////////// Static functions //////////

    private static void show (GameScene scene, CallbackVoid callback)
    {
        // Each showing uses a new instance carrying its own scene and callback.
        new DailyBonusRoute () {
            _scene = scene,
            _callback = callback
        }.start ();
    }

    public static void miniRoute(GameScene scene, MiniRouteParams args, CallbackVoid callback)
    {
        if (isTimeToShowPopUp())
        {
            show(scene, callback);
        }
        else
        {
            // When the bonus is not due, the chain moves on at once.
            callback();
        }
    }
}
