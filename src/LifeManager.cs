/*
 * Manages the player's lives: a locally stored count of up to three that drops when a level
 * starts. It refills by one every 1800 seconds against a stored absolute refill time. A
 * once-per-second tick adds due lives and updates the countdown, and while a server-granted
 * unlimited window is open the count holds the sentinel -20. Changes reach the UI through two
 * signals, which are re-sent on resume. init must run after the current player is loaded.
 */
using UnityEngine;

public class LifeManager  {
    public const int TIMER_FULL = -12000;
    /// <summary>
    /// Sentinel stored in lifeQuantity while unlimited lives are active; any negative count is
    /// reset to full at the next tick.
    /// </summary>
    public const int UNLIM_QUANTITY = -20;
    private static LifeManager instance;
    private int _life_quantity;
    private int _time_to_next;
    private const string STORAGE_TIME_TO_ADD_LIFE = "live_add";
    private const string STORAGE_LIVES_KEY = "live_q";

    private const int ADD_LIFE_EVERY_SECONDS = 60 * 30;

    public SignalInt signalOnLifeQuantityChanged = new SignalInt();
    public SignalInt signalOnTimeToNextChanged = new SignalInt();

    private LifeManager() {
    }

    public void init() {
        _life_quantity = KeyValue.readInt (STORAGE_LIVES_KEY, fullLivesCount);
        // Written to the field rather than the property, so loading does not rewrite storage; 0
        // means no refill is pending.
        _time_to_add_life = KeyValue.readInt (STORAGE_TIME_TO_ADD_LIFE, 0);

        Api.Instance.signalPlayerUpdated.AddListener (onPlayeUpdate);
        onPlayeUpdate (Api.Instance.currentPlayer);

        EachSecond.Instance.signalEachSecond.AddListener (updateTimeToNext);
        EachSecond.Instance.signalOnResume.AddListener (onAppResume);
        updateTimeToNext ();
    }

    /// <summary>
    /// The absolute TimeUtils.Now time when the next life is due, or 0 when none is pending;
    /// persisted on every set.
    /// </summary>
    private int _time_to_add_life;

    private int timeToAddLife {
        get {
            return _time_to_add_life;
        }
        set {
            _time_to_add_life = value;
            KeyValue.writeInt(STORAGE_TIME_TO_ADD_LIFE, value);
        }
    }

    public int lifeQuantity {
        get {
            return _life_quantity;
        }
        set {
            if (value != _life_quantity) {
                _life_quantity = value;
                signalOnLifeQuantityChanged.Invoke (_life_quantity);
                KeyValue.writeInt(STORAGE_LIVES_KEY, _life_quantity);
            }
        }
    }

    /// <summary>
    /// Seconds left until the next life or until unlimited lives end; not persisted.
    /// </summary>
    public int timeToNext {
        get {
            return _time_to_next;
        }
        set {
            if (value != _time_to_next) {
                _time_to_next = value;
                signalOnTimeToNextChanged.Invoke (_time_to_next);
            }
        }
    }

    public int fullLivesCount {
        get {
            return 3;
        }
    }

    /// <summary>
    /// Example: 0 or 1 lives offer the full refill, and 2 or more offer the small one.
    /// </summary>
    public InnerProduct refillLivesProduct {
        get {
            if (lifeQuantity < 2)
            {
                return ProductId.RefillLivesFull;
            } else
            {
                return ProductId.RefillLivesSmall;
            }
        }
    }

    public bool isUnlimitedLives() {
        return lifeQuantity == UNLIM_QUANTITY;
    }

    public bool isFullLife() {
        return lifeQuantity >= fullLivesCount;
    }

    private int _unlimited_lives_until;

    /// <summary>
    /// Has side effects. Inside the unlimited window it sets the sentinel and the remaining
    /// unlimited time. Below full it updates the countdown and returns true only once the due time
    /// has passed, so a dt of exactly 0 waits one more tick.
    /// </summary>
    private bool isTimeToAddLife() {
        int now = TimeUtils.Now;
        if (now < _unlimited_lives_until) {
            lifeQuantity = UNLIM_QUANTITY;
            timeToNext = _unlimited_lives_until - now;
        } else if (lifeQuantity < fullLivesCount) {
            int dt = timeToAddLife - now;
            if (dt < 0)
            {
                timeToNext = 0;
                return true;
            } else
            {
                timeToNext = dt;
            }
        }

        return false;
    }

    /// <summary>
    /// A negative count, including the sentinel from an earlier tick, is restored to full first; if
    /// the unlimited window is still open, the check sets the sentinel again.
    /// </summary>
    private void updateTimeToNext() {
        if (lifeQuantity < 0) {
            makeLivesFull ();
        }

        if (isTimeToAddLife()) {							
            ++lifeQuantity;
            
            if (isFullLife ()) {
                timeToAddLife = 0;
                makeLivesFull ();
            } else {
                timeToAddLife += ADD_LIFE_EVERY_SECONDS;
            }

            // Recursion catches up on several missed refills. Example: 0 lives with a refill due
            // 2000 seconds ago becomes 1 life with the next due 200 ago, then 2 lives due in 1600,
            // then stops with timeToNext 1600.
            updateTimeToNext ();
        }
    }

    public void makeLivesFull() {
        lifeQuantity = fullLivesCount;
        timeToAddLife = 0;
        timeToNext = 0;
    }


    public bool useLife() {
        if (isUnlimitedLives())
        {
            return true;
        }

        if (lifeQuantity > 0)
        {
            --lifeQuantity;
            // The clock starts only when none is running, so using a second life does not delay
            // the refill already counting down.
            if (timeToAddLife == 0) {
                timeToAddLife = TimeUtils.Now + ADD_LIFE_EVERY_SECONDS;
            }

            return true;
        }

        return false;
    }

    public void returnLife() {
        if (isUnlimitedLives())
        {
            return;
        }

        if (lifeQuantity < fullLivesCount)
        {
            ++lifeQuantity;
        }

        // Reaching full through a return also clears the refill clock.
        if (lifeQuantity == fullLivesCount)
        {
            makeLivesFull();
        }
    }

    public bool canStartLevel() {
        return (lifeQuantity > 0) || isUnlimitedLives ();
    }

    private void onPlayeUpdate(Player player) {    	
    	int server_diff = Api.Instance.serverTimeDiff;

		if ((player.unlimitedLifesStartTime > 0) && (player.unlimitedLifesDuration > 0))
		{
			// Shifts the server start time into local time by serverTimeDiff, then adds the
			// duration; both values must be positive, or no window applies.
			_unlimited_lives_until = player.unlimitedLifesStartTime + server_diff + player.unlimitedLifesDuration;
		}
		else
		{
			_unlimited_lives_until = 0;
		}
	}
	
	private void onAppResume() {
        // Re-sends the current values on the next frame so views refresh after the app returns.
        EachSecond.onNextFrame(() => {
            signalOnLifeQuantityChanged.Invoke(_life_quantity);
            signalOnTimeToNextChanged.Invoke(_time_to_next);
        });
	}

    public static LifeManager Instance {
        get {
            if (instance == null) {
                instance = new LifeManager ();
            }

            return instance;
        }
    }

    /// <summary>
    /// Listeners are removed from the current instance before it is dropped, so the old manager
    /// stops ticking.
    /// </summary>
    public static void relogin() {
        EachSecond.Instance.signalEachSecond.RemoveListener(Instance.updateTimeToNext);
        EachSecond.Instance.signalOnResume.RemoveListener(Instance.onAppResume);

        instance = null;
    }
}
