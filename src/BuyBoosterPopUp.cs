/*
 * Shows a purchase dialog for one booster. The static factory opens the pop-up scene and, from the
 * open callback, stores the booster id before Start runs. Start then uses that id to set the
 * title, the description and one row per price option. A click on any row is forwarded through
 * signalBoosterClick, and the dialog then hides.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyBoosterPopUp : PopUp
{
    public CandyLabel boosterDecription;

    [System.NonSerialized]
    [Header("BuyBoosterPopUp config")]
    public SignaInnerProduct signalBoosterClick = new SignaInnerProduct();

    public List<BoosterPopUpOneRow> rows = new List<BoosterPopUpOneRow>();

    private Booster _booster_id;

    /// <summary>
    /// Called from the open callback inside createPopUp, so _booster_id is set before Unity calls
    /// Start.
    /// </summary>
    private void init(Booster booster_id)
    {
        _booster_id = booster_id;
    }

    private void Start()
    {
        BoosterInfo info = ProductId.getBoosterInfo(_booster_id);
        title = info.title;

        List<BoosterPurchase> boosters_list = BoosterManager.Instance.getBoosterPrice(_booster_id);

        // Expects getBoosterPrice to return at least one entry; the shared description is taken
        // from the first one.
        boosterDecription.text = boosters_list[0].boosterInfo.description;

        for (int i = 0; i < boosters_list.Count; i++)
        {
            BoosterPurchase booster_purchase = boosters_list[i];
            // Price options fill the prefab's rows by position, so rows needs at least as many
            // entries as boosters_list.
            BoosterPopUpOneRow one_row = rows[i];

            one_row.createRow(booster_purchase);
            one_row.signalBoosterClick.AddListener(onButtonClick);
        }
    }

    private void onButtonClick(InnerProduct product)
    {
        // Once hide has begun, a further click during the close animation forwards nothing.
        if (hideStarted)
        {
            return;
        }

        signalBoosterClick.Invoke(product);
        hide();
    }

    public static void createPopUp(GameScene parent, Booster booster_id, PopUp.Callback<BuyBoosterPopUp> callback)
    {
        PopUp.openPopUp<BuyBoosterPopUp>(parent, "BuyBoosterPopUp", delegate (BuyBoosterPopUp popup) {
            popup.init(booster_id);
            callback(popup);
        });
    }
}
