/*
 * Builds per-zone lists of cross-promoted games from a server object that holds a "zones" map of
 * game id arrays and a "games" map of game entries. fromJSON walks the three known zones, and
 * getGame parses each referenced game once into a shared cache. Only games with both icons are
 * kept, and their images are preloaded. getPromo then returns a random game from a zone, and any
 * unknown zone reads as an empty list.
 */
using System.Collections.Generic;
using UnityEngine;

public class PromoGames : JSONSupport
{
	public const string ZoneRight = "right";
	public const string ZoneBottom = "bottom";
	public const string ZonePopup = "popup";

	/// <summary>
	/// Filled by readZone during fromJSON. getZone also inserts an empty list for any id it is
	/// asked for, so later lookups for that id return the same list.
	/// </summary>
	private Dictionary<string, List<PromoGame>> zoneGames = new Dictionary<string, List<PromoGame>>();

	/// <summary>
	/// Holds, per game id, the parsed game, or null when the id is missing from "games" or the game
	/// lacks an icon. A game named in several zones is therefore parsed and preloaded only once.
	/// </summary>
	private Dictionary<string, PromoGame> gamesCache = new Dictionary<string, PromoGame>();

	private static string[] default_zones = new string[]
	{
		ZoneRight,
		ZoneBottom,
		ZonePopup
	};
	
	public List<PromoGame> getZone(string zone_id)
	{
		if (!zoneGames.ContainsKey(zone_id))
		{
			zoneGames.Add(zone_id, new List<PromoGame>());
		}
		return zoneGames[zone_id];
	}
	
	public PromoGame getPromo(string zone_id)
	{
		List<PromoGame> list = getZone(zone_id);
		// An empty zone gives null, so callers must handle the case of no promo.
		if (list.Count == 0)
		{
			return null;
		}
		return URandom.getArrayRandomElement<PromoGame>(list);
	}
	
	public List<PromoGame> getAllPromos()
	{
		// Only the popup zone's list is returned, not a merge of all zones.
		return this.getZone("popup");
	}
	
	private bool isValidGame(PromoGame game)
	{
		return game.bigIcon != null && game.smallIcon != null;
	}
	
	private void preloadImages(PromoGame game)
	{
		WebSprite.preloadImage(game.bigIcon);
		WebSprite.preloadImage(game.smallIcon);
	}
	
	private PromoGame getGame(string game_id, JSONObject games)
	{
		if (!this.gamesCache.ContainsKey(game_id))
		{
			if (games.hasKey(game_id))
			{
				JSONObject json = games.getObject(game_id);
                PromoGame item = JSONObject.read<PromoGame>(json);
				if (this.isValidGame(item))
				{
					this.preloadImages(item);
					this.gamesCache.Add(game_id, item);
				}
				else
				{
					this.gamesCache.Add(game_id, null);
				}
			}
			else
			{
				this.gamesCache.Add(game_id, null);
			}
		}
		return this.gamesCache[game_id];
	}
	
	private void readZone(string zone_id, List<string> games_ids, JSONObject games)
	{
		List<PromoGame> list = new List<PromoGame>();
		foreach (string game_id in games_ids)
		{
			PromoGame game = this.getGame(game_id, games);
			// Cached nulls are filtered here, so zone lists hold only games with both icons.
			if (game != null)
			{
				list.Add(game);
			}
		}
		this.zoneGames.Add(zone_id, list);
	}
	
	public override void fromJSON(JSONObject obj)
	{
		JSONObject zones = obj.getObject("zones");
		JSONObject games = obj.getObject("games");
		if (zones != null && games != null)
		{
			// Only these three zone ids are read. Other keys under "zones" are ignored.
			foreach (string zone_id in PromoGames.default_zones)
			{
				if (zones.hasKey(zone_id))
				{
					List<string> games_ids = JSONArray.readString(zones.getArray(zone_id));
					this.readZone(zone_id, games_ids, games);
				}
			}
		}
	}
}
