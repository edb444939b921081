/*
 * Reads the world, country and league leaderboards, removes the current player from each list and
 * sorts the rest by rank.
 */
using System;
using System.Collections.Generic;

public class TriviaLeaderboard : JSONSupport
{
	public List<PlayerShort> world = new List<PlayerShort>();
	
	public List<PlayerShort> country = new List<PlayerShort>();
	
	public List<PlayerShort> league = new List<PlayerShort>();
	
	/// <summary>
	/// Only the first entry matching the current player's id is removed. The comparison b.rank -
	/// a.rank orders entries from highest rank to lowest, so ranks 3, 10, 7 become 10, 7, 3.
	/// </summary>
	private List<PlayerShort> readList(JSONArray arr)
	{
		List<PlayerShort> list = JSONArray.read<PlayerShort>(arr);
		int index = -1;
		string playerId = Api.Instance.currentPlayer.playerId;
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].playerId == playerId)
			{
				index = i;
				break;
			}
		}
		if (index >= 0)
		{
			list.RemoveAt(index);
		}
		list.Sort((PlayerShort a, PlayerShort b) => { return b.rank - a.rank; });
		return list;
	}
	
	public override void fromJSON(JSONObject obj)
	{
		this.world = this.readList(obj.getArray("world"));
		this.country = this.readList(obj.getArray("country"));
		this.league = this.readList(obj.getArray("league"));
	}
}
