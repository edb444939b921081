/*
 * Keeps a local copy of the player's coin balance in step with the server player record and raises
 * signalOnCoinsUpdated whenever it changes; init must run before the copy leaves zero.
 */
using UnityEngine;

public class CoinsManager {
    private static CoinsManager instance;
    public static CoinsManager Instance {
        get {
            if (instance == null) {
                instance = new CoinsManager();
            }

            return instance;
        }
    }

    public SignalInt signalOnCoinsUpdated = new SignalInt();
    private int _coins_quantity = 0;
    public int coinsQuantity {
        get {
            return _coins_quantity;
        }
        // Private setter: the balance changes only through player updates, and the signal fires
        // only on an actual change.
        private set {
            if (_coins_quantity != value) {
                _coins_quantity = value;
                signalOnCoinsUpdated.Invoke (value);
            }
        }
    }
    	
    public void init() {
        Api.Instance.signalPlayerUpdated.AddListener (onPlayerUpdated);
        onPlayerUpdated (Api.Instance.currentPlayer);
    }
    	
    private void onPlayerUpdated(Player player) {
        coinsQuantity = player.coins;
    }

    /// <summary>
    /// Compares against the cached balance, so the answer is only as fresh as the last player
    /// update.
    /// </summary>
    public bool isEnoughCoinsForProduct(InnerProduct product) {
        return _coins_quantity >= product.coinsPrice;
    }

    public static void relogin() {
        instance = null;
    }
}
