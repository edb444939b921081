/*
 * Lets the user tick friends in a searchable list of checkbox rows. initFriends runs first: it
 * marks every friend selected and visible and builds rows. filterFriends narrows visible_friends
 * by transliterated substring, selectAll toggles the visible subset, and a row click toggles one
 * friend; each path keeps the selected list and the row checkboxes in step and reports the
 * select-all state through signalSelectAllChanged as 1 or 0. Rows are built lazily, cached by
 * friend id and reused across filters.
 */
using UnityEngine;
using System.Collections.Generic;
public class FriendsPicker : MonoBehaviour {
    public UIGrid friendsList;
    public UIPanel scrollViewPanel;
    public UIScrollView scrollView;
    public GameObject oneItemPrefab;
    /// <summary>
    /// Row cache keyed by friend id; a row is built the first time its friend is shown and after
    /// that only hidden or shown.
    /// </summary>
    protected Dictionary<string,CheckBoxFriend> checkbox_friends = new Dictionary<string, CheckBoxFriend>();
    
    public SignalInt signalSelectAllChanged = new SignalInt();
    protected List<SocialFriend> all_friends = new List<SocialFriend>();
    protected List<SocialFriend> visible_friends = new List<SocialFriend>();
    protected List<SocialFriend> selected = new List<SocialFriend>();
    /// <summary>
    /// Starts true to match initFriends selecting everyone.
    /// </summary>
    protected bool select_all_checked = true;
    
    public List<SocialFriend> getSelectedFriends() {
        return selected;
    }    

    public void filterFriends(string text) {
        text = text.Trim();

        // An empty or whitespace-only query restores every friend as a copy of all_friends.
        if (text.Length == 0) {
            visible_friends = all_friends.GetRange(0, all_friends.Count);
        } else {            
            // The query goes through the same transliteration as the stored names, then a plain
            // Contains substring test is applied.
            text = SocialFriend.transliterate(text);
            visible_friends = new List<SocialFriend>();
            foreach(SocialFriend friend in all_friends) {
                if (friend.transliterateName.Contains(text)) {
                    visible_friends.Add(friend);
                }
            }
        }
        
        updateSelectAllCheckbox();
        updateVisibleFriends();
    }
    
    protected void updateSelectAllCheckbox() {
        bool all_selected = false;
        // The count test is a shortcut, e.g. 3 selected and 5 visible cannot all be selected; an
        // empty selected list always gives false.
        if (selected.Count > 0 && selected.Count >= visible_friends.Count) {
            all_selected = true;
            foreach (SocialFriend friend in visible_friends) {
                if (all_selected && !isSelected(friend)) {
                    all_selected = false;
                    break;
                }
            }
        }
        // The signal fires only when the state flips, so a new filter that leaves it unchanged
        // sends nothing.
        if (all_selected != select_all_checked) {
            select_all_checked = all_selected;
            signalSelectAllChanged.Invoke(select_all_checked ? 1 : 0);
        }
    }
    
    protected bool isSelected(SocialFriend player) {
        for (int i = 0; i < selected.Count; i++) {
            if (selected[i].id == player.id) {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Works as a toggle over the visible friends: if every visible one was already selected they
    /// are deselected, otherwise the missing ones are selected, and force_select always takes the
    /// select branch. Friends hidden by the filter keep their state. With no visible friends and no
    /// force the deselect branch runs and sends 0.
    /// </summary>
    public void selectAll(bool force_select = false) {
        List<SocialFriend> was_selected = new List<SocialFriend>();
        foreach (SocialFriend player in visible_friends) {
            if (isSelected(player)) {
                was_selected.Add(player);
            }
        }
        if (was_selected.Count == visible_friends.Count && !force_select) {
            foreach (SocialFriend player in was_selected) {
                deselectItem(player);
            }
            select_all_checked = false;
            signalSelectAllChanged.Invoke(0);
        } else {
            foreach (SocialFriend player in visible_friends) {
                if (!isSelected(player)) {
                    selectItem(player);
                }
            }
            select_all_checked = true;
            signalSelectAllChanged.Invoke(1);
        }
    }    
    
    /// <summary>
    /// Returns the cached row or null when there is none and create is false; with create it
    /// instantiates the prefab under the grid, seeds its checked state from selected, routes its
    /// click to onItemClick and joins its dragging to the scroll view.
    /// </summary>
    protected CheckBoxFriend getNode(SocialFriend player, bool create = false) {
        string player_uid = player.id;
        if (!checkbox_friends.ContainsKey(player_uid)) {
            if (create) {
                GameObject go = NGUITools.AddChild(this.friendsList.gameObject, oneItemPrefab);
                CheckBoxFriend checkbox = go.GetComponent<CheckBoxFriend>();
                CheckBoxFriend.Params p = new CheckBoxFriend.Params();
                p.friend = player;
                p.is_selected = isSelected(player);
                checkbox.createCheckBoxFriend(p);
                checkbox.signalOnCheckBoxClick.AddListener(onItemClick);
                checkbox.dragScroll.scrollView = scrollView;
                checkbox_friends[player_uid] = checkbox;
            } else {
                return null;
            }
        }
        return checkbox_friends[player_uid];
    }
    
    protected void selectItem(SocialFriend player) {
        // A friend with no row yet only changes in selected; getNode seeds the checkbox from that
        // list when the row is built.
        CheckBoxFriend node = getNode(player);
        if (node != null) {
            node.select();
        }        
        // The id check keeps selected free of duplicates.
        if (!isSelected(player)) {
            selected.Add(player);
        }
    }
    
    protected void deselectItem(SocialFriend player) {
        CheckBoxFriend node = getNode(player);
        if (node != null) {
            node.deselect();
        }
        // Only the first entry with a matching id is removed, which is enough since selectItem
        // never adds a second one.
        int selected_idx = -1;
        for (int i = 0; i < selected.Count; i++) {
            if (selected[i].id == player.id) {
                selected_idx = i;
                break;
            }
        }
        if (selected_idx >= 0) {
            selected.RemoveAt(selected_idx);
        }
    }
    
    /// <summary>
    /// Hides every cached row, then shows or creates rows for the first 25 visible friends only;
    /// the rest stay filterable and selectable but get no row. The grid reposition and scroll reset
    /// make the layout match the new set.
    /// </summary>
    protected void updateVisibleFriends() {        
        foreach (var pair in checkbox_friends) {
            CheckBoxFriend checkbox = pair.Value;
            checkbox.gameObject.SetActive(false);
        }
        List<SocialFriend> to_show_friends = visible_friends;
        if (to_show_friends.Count > 25) { 
            to_show_friends = to_show_friends.GetRange(0, 25);
        }
        foreach(SocialFriend f in to_show_friends) {
            CheckBoxFriend node = getNode(f, true);
            node.gameObject.SetActive(true);
        }
        friendsList.Reposition();
        scrollView.ResetPosition();
    }
    
    protected void toggleItem(SocialFriend player) {
        if (isSelected(player)) {
            deselectItem(player);
        } else {
            selectItem(player);
        }
    }
    
    protected void onItemClick(SocialFriend player) {
        toggleItem(player);
        updateSelectAllCheckbox();
    }
    
    /// <summary>
    /// The caller's list is stored as all_friends, and every friend is appended to selected and
    /// visible_friends on top of anything they already hold.
    /// </summary>
    public void initFriends(List<SocialFriend> friends) {
        all_friends = friends;
        foreach (SocialFriend friend in friends) {
            selected.Add(friend);
            visible_friends.Add(friend);
        }
        
        updateVisibleFriends();
    }
}
