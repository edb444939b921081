/*
 * Rebuilds a leaderboard from rows: it hides itself when the list is empty, clears the grid, adds
 * one row prefab per entry with alternating shading and widths from the grid cell, then
 * repositions the grid. Clicks on the clickable part are forwarded to signalOnClick.
 */
using UnityEngine;

public class RankList : MonoBehaviour
{
	public CandyLabel titleLabel;
	public GGButton clickablePart;
	public UI2DSprite panelBackground;
	
	public UIGrid 	listGrid;
	public GameObject oneItemPrefab;
	
	public UIScrollView parentScrollview;
	
	[System.NonSerialized]
	public SignalVoid signalOnClick = new SignalVoid();
	
	//used by parent!
	public int lastLeague = -1; 
	
	public void updateLeadersList(System.Collections.Generic.List<RankManager.RankRow> leaderboard)
	{
		if (leaderboard.Count == 0) {
			gameObject.SetActive(false);
		} else {
			gameObject.SetActive(true);
		}
		
		Transform grt = listGrid.transform;
		while (grt.childCount > 0) {
			Transform childForDeletion = grt.GetChild(0);
			NGUITools.Destroy(childForDeletion);
		}
		
		for(int i = 0; i < leaderboard.Count; i++) {
			GameObject go = NGUITools.AddChild(listGrid.gameObject, oneItemPrefab);
			var row = go.GetComponent<RankList_OneRow>();
			
			// Even indexes, the 1st, 3rd and 5th rows counting from one, are flagged isOdd.
			if (i % 2 == 0) {
				row.isOdd = true;
			} else {
				row.isOdd = false;
			}
			
			row.width = (int)listGrid.cellWidth;
			row.row = leaderboard[i];
		}
		
		// Runs after all rows exist, so the grid lays them out in one pass.
		listGrid.Reposition();
		
		if (titleLabel != null) {
			titleLabel.uilabel.ResetAnchors();
		}
		
	}
	
	void Awake() {
		if (clickablePart != null) {
			ExtendUnityEvent.AddListener(clickablePart.signalOnClick, signalOnClick);
		}
	}
	
}
