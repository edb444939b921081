/*
 * Coin-pack store dialog. Start sets the title, gets the packs from PaymentsManager and fills the
 * prefab's rows in order. A click on a row is forwarded through signalCoinsClick, and the dialog
 * then hides. No init step is needed, so the factory passes the caller's callback straight to
 * openPopUp.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinsPopUp : PopUp
{
    [System.NonSerialized]
    [Header("CoinsPopUp config")]
    public SignalCoinsPuchase signalCoinsClick = new SignalCoinsPuchase();

    public List<CoinsPopUpOneRow> rows = new List<CoinsPopUpOneRow>();

    private void Start()
    {
        title = Translation._("Buy Coins");

        List<CoinsPurchase> coins_list = PaymentsManager.Instance.getCoinsList();

        for (int i = 0; i < coins_list.Count; i++)
        {
            CoinsPurchase coins_info = coins_list[i];
            // Packs map to rows by position, so rows needs at least as many entries as coins_list.
            CoinsPopUpOneRow one_row = rows[i];

            one_row.createRow(coins_info);
            one_row.signalCoinsClick.AddListener(onButtonClick);
        }
    }

    private void onButtonClick(CoinsPurchase coins_info)
    {
        signalCoinsClick.Invoke(coins_info);
        hide();
    }

    public static void createPopUp(GameScene parent, PopUp.Callback<CoinsPopUp> callback)
    {
        PopUp.openPopUp<CoinsPopUp>(parent, "CoinsPopUp", callback);
    }
}
