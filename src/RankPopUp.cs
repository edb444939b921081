/*
 * Rank pop-up with three tabs: the player's crown progress, the country top list and the world top
 * list. Tabs are labelled and opened in init. Each tab's content is built only the first time the
 * tab is shown, with tabInited recording which ones are done. The leaderboard scroll views are
 * reset at panel depth 0 and get their real depth one frame later. The layout switcher's hide
 * function also waits a frame before deactivating an object. Static helpers open the prefab and
 * wire up the close callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class RankPopUp : PopUp
{
    [System.Serializable]
    public class Layout : MultipleLayouts<Tab>
    {
    }
    
    public enum Tab
    {
        League,
        Country,
        World
    }
    
    [Header("My Crown")]
    public RankCrownInfo currentCrown;
    public RankCrownInfo nextCrown;
    /// <summary>
    /// Indexed by crown id from RankManager's passed-crowns list, so every id in that list must
    /// fall within this list.
    /// </summary>
    public List<Transform> obtainedCrowns;
    public UIGrid obtainedGrid;
    public UIScrollView obtainedScroll;
    
    [Header("Lists")]
    public RankList worldList;
    public RankList countryList;
    public RankList leagueList;
    
    [Header("Tabs")]
    public List<RankTab> tabs;
    public Layout layoutModes;
    
    /// <summary>
    /// One flag per Tab value, indexed the same way as tabs.
    /// </summary>
    private bool[] tabInited = new bool[3];
    
    private void init(Tab tab)
    {
        title = string.Empty;
        
        initTabs(tab);

        // Objects of the layouts being left are hidden through hideFn, so they go away a frame
        // later.
        layoutModes.hideFn = new MultipleLayouts<Tab>.HideFunction(hideFn);
    }

    private void initTabs(Tab default_tab)
    {
        int tabId = (int)default_tab;
        
        tabs[(int)Tab.League].label.text = Translation._("My crown");
        tabs[(int)Tab.Country].label.text = Translation._("Top players") + " " + Translation._("Country");
        tabs[(int)Tab.World].label.text = Translation._("Top players") + " " + Translation._("World");
        
        for (int i = 0; i < 3; ++i)
        {
            // Each tab's click passes an int id to openTab.
            tabs[i].signalOnClick.AddListener(openTab);
        }
        
        openTab(tabId);
    }
    
    private void openTab(int id)
    {
        for (int i = 0; i < 3; ++i)
        {
            if (i == id)
            {
                tabs[i].isChecked = true;
                // Checks the chosen tab, shows its content and unchecks the other two; opening it
                // again only switches the layout.
                showTabContent(id);
            }
            else
            {
                tabs[i].isChecked = false;
            }
        }
    }
    
    private void showTabContent(int id)
    {
        layoutModes.layout = (Tab)id;
        
        // Content is built once; later visits reuse it.
        if (!tabInited[id])
        {
            tabInited[id] = true;
            initTabContent((Tab)id);
        }
    }

    private void initTabContent(Tab id)
    {
        if (id == Tab.League)
        {
            initLeagueContent();
        }
        else if (id == Tab.Country)
        {
            initCountryContent();
        }
        else
        {
            initWorldContent();
        }
    }
    
    private void initLeagueContent()
    {
        currentCrown.crownInfo = RankManager.currentCrown;
        nextCrown.crownInfo = RankManager.nextCrown;
        
        showBasicLeaderboard(leagueList, RankManager.getMyCrownList(false));
        
        foreach (Transform obtainedCrown in obtainedCrowns)
        {
            // All crown markers are hidden first, so only the passed ones end up visible.
            if (obtainedCrown != null)
            {
                obtainedCrown.gameObject.SetActive(false);
            }
        }
        
        foreach (int crownId in RankManager.getPassedCrownsList())
        {
            if (obtainedCrowns[crownId] != null)
            {
                obtainedCrowns[crownId].gameObject.SetActive(true);
            }
        }
        
        obtainedGrid.Reposition();
        obtainedScroll.ResetPosition();
        // The obtained-crowns scroll is drawn one depth above the leaderboard panels, which get
        // myDepth + 2.
        obtainedScroll.GetComponent<UIPanel>().depth = myDepth + 3;
    }

    private void initCountryContent()
    {
        showBasicLeaderboard(countryList, RankManager.getCountryTopList());
    }
    
    private IEnumerator updateScrollView(UIScrollView scroll, UIPanel panel)
    {
        // Waiting one frame lets the list update before the scroll is reset and raised to its
        // depth.
        yield return 0;
        
        panel.depth = myDepth + 2;
        scroll.ResetPosition();
    }

    private IEnumerator hideOnNextFrame(GameObject obj)
    {
        yield return 0;
        obj.SetActive(false);
    }
    
    private void hideFn(GameObject obj)
    {
        StartCoroutine(hideOnNextFrame(obj));
    }
    
    private void showBasicLeaderboard(RankList list, List<RankManager.RankRow> leadeboard)
    {
        UIPanel panel = list.parentScrollview.GetComponent<UIPanel>();
        // Depth 0 while the list is rebuilt; updateScrollView sets the real depth on the next
        // frame.
        panel.depth = 0;
        list.parentScrollview.ResetPosition();
        list.updateLeadersList(leadeboard);
        StartCoroutine(updateScrollView(list.parentScrollview, panel));
    }
    
    private void initWorldContent()
    {
        showBasicLeaderboard(worldList, RankManager.getWorldTopList());
    }
    
    public static void createPopUp(GameScene parent, Tab tab, Callback<RankPopUp> callback)
    {
        openPopUp<RankPopUp>(parent, "RankPopUp", (popup) => {
            popup.init(tab);
            
            callback(popup);
        });
    }
    
    public static void showPopUp(GameScene parent, Tab tab, CallbackVoid callback)
    {
        createPopUp(parent, tab, (popup) => {
            // The caller's callback runs when the pop-up closes.
            popup.signalOnClose.AddListener(() => callback());
        });
    }
}
