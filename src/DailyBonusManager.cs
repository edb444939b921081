/*
 * Caches the daily bonus status from the server together with the TimeUtils.Now time it was
 * fetched. It refetches when the cache is empty, when more than 1800 has passed since the fetch,
 * and on app resume. Claiming the day's reward also refreshes the cache when the reply carries a
 * status. A loading task lets startup wait for the first refresh.
 */
using UnityEngine;

public class DailyBonusManager 
{
    private DailyBonusStatus cached_status;
    private int last_update_time;

    /// <summary>
    /// Guards against overlapping requests: a second caller gets null at once instead of waiting
    /// for the first.
    /// </summary>
    bool call_in_progress = false;

	private static DailyBonusManager instance;

    private void updateDailyBonusStatus(CallbackDailyBonusStatus callback) {
        if (call_in_progress)
        {
            callback(null);
            return;
        }

        call_in_progress = true;

        ApiBonus.getDailyBonusStatus(status => {
            call_in_progress = false;

            // A null reply keeps the older cached status and its timestamp.
            if (status != null)
            {
                cached_status = status;
                last_update_time = TimeUtils.Now;
            }
            
            callback.Invoke(status);
        });
    }
    
    private DailyBonusGift getGift(DailyBonusReward reward)
	{
        if (reward == null)
            return null;

        if (reward.status != null)
        {
			cached_status = reward.status;
			last_update_time = TimeUtils.Now;
        }

        return reward.gift;
    }

	public void getDayRewardInDailyBonus(CallbackDailyBonusGift callback)
	{
		ApiBonus.getDailyBonusDayReward((success, reward) => {
			if (!success || (reward == null))
			{
                callback(false, null);
                return;
			}
            callback(true, getGift(reward));
		});
	}

	public void refreshDailyBonusStatus(CallbackDailyBonusStatus callback)
	{
        if (cached_status == null)
        {
            updateDailyBonusStatus(callback);
            return;
        } else
        {
            int time_now = TimeUtils.Now;
            // Example: fetched at 1000, a time of 2801 gives 1801 and refetches, while 2800
            // returns the cached status.
            if (time_now - last_update_time > 1800)
            {
                updateDailyBonusStatus(callback);
                return;
            }
        }

        callback(cached_status);
	}

	public DailyBonusStatus getDailyBonusStatus()
	{
        return cached_status;
    }

    public void init() {
        EachSecond.Instance.signalOnResume.AddListener(onResume);
    }

    private void onResume() {
        refreshDailyBonusStatus((status) => {

        });
    }
    	
    public static DailyBonusManager Instance {
        get {
            if (instance == null) {
                instance = new DailyBonusManager();
            }

            return instance;
        }
    }

    public static void relogin() {
        // Removes the resume listener from the current instance before dropping it.
        EachSecond.Instance.signalOnResume.RemoveListener(Instance.onResume);
        instance = null;
    }


    /// <summary>
    /// Finishes once a refresh completes, whether or not it returned a status.
    /// </summary>
    public static LoadingTask getUpdateTask() {
        return LoadingTaskSimple.create((callback) => {
            DailyBonusManager.Instance.refreshDailyBonusStatus((status) => {
                callback();
            });
        });
    }
}
