/*
 * Lists promoted games in a scrolling grid, with games not yet installed on the device first and
 * installed ones after them. The factory's open callback calls init, which orders the games,
 * spawns one item prefab per game and lays out the grid. Start sets the title, places the scroll
 * panel above the pop-up and ties the base close signal to the caller's callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrossPromoPopUp : PopUp
{
    [Header("CrossPromoPopUp config")]
    public GameObject oneItemPrefab;
    public UIGrid itemList;
    public UIScrollView scroll;
    public UIPanel scrollPanel;

    private CallbackVoid callback;
    private List<PromoGame> games;

    private void Start()
    {
        title = Translation._("More Games");
        signalOnClose.AddListener(onCloseClick);
        // myDepth is assigned in the base Awake, so the scroll panel is drawn just above this
        // pop-up's own panel.
        scrollPanel.depth = myDepth + 1;
    }

    /// <summary>
    /// Runs only when signalOnClose fires, which happens on an overlay or background close.
    /// </summary>
    public void onCloseClick()
    {
        if (callback != null)
        {
            callback();
            // Cleared after the first call, so the caller's callback runs at most once.
            callback = null;
        }
    }

    List<PromoGame> buildGamesList(List<PromoGame> original_games)
    {
        List<PromoGame> installed = new List<PromoGame>();
        List<PromoGame> not_installed = new List<PromoGame>();

        foreach (PromoGame game_info in original_games)
        {
            if (IsPackageInstalled.isPackageInstalled(game_info.package))
            {
                installed.Add(game_info);
            }
            else
            {
                not_installed.Add(game_info);
            }
        }

        // Each group keeps its input order, and installed games follow the ones not installed.
        not_installed.AddRange(installed);

        return not_installed;
    }

    private void init(List<PromoGame> original_games, CallbackVoid callback)
    {
        games = buildGamesList(original_games);
        this.callback = callback;

        foreach (PromoGame info in games)
        {
            GameObject go = NGUITools.AddChild(itemList.gameObject, oneItemPrefab);
            CrossPromoViewer viewer = go.GetComponent<CrossPromoViewer>();
            viewer.init(info);
        }

        // Runs after all children are added, so the grid layout and the scroll start position
        // account for the new items.
        itemList.Reposition();
        scroll.ResetPosition();
    }

    public static void createPopUp(GameScene parent, List<PromoGame> games, CallbackVoid callback)
    {
        PopUp.openPopUp<CrossPromoPopUp>(parent, "CrossPromoPopUp", delegate (CrossPromoPopUp popup) {
            popup.init(games, callback);
        });
    }
}
