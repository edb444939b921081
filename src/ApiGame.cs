/*
 * Wraps the server's game endpoints behind a lazily created singleton. Each public method builds a
 * JSON request, sends it through Api.Instance.apiAuthRequest and hands the parsed TriviaGame data
 * to a callback; most replies also go through updatePlayerFromResponse first. The sorted game list
 * is cached with a Time.realtimeSinceStartup stamp and stays fresh for 60 seconds. Starting or
 * forfeiting a game drops that cache so the next list call refetches. A list fetch also reloads
 * leaderboards when the player's league has changed, and the new player data is applied only after
 * that, just before the caller's callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ApiGame
{
	private static ApiGame _instance = null;

	/// <summary>
	/// Discards the singleton, so the next Instance access starts with no cached list, no
	/// leaderboards and league 0.
	/// </summary>
	public static void relogin()
	{
		_instance = null;
	}

	public static ApiGame Instance
	{
		get
		{
			if (_instance == null)
				_instance = new ApiGame();
			return _instance;
		}
	}

	/// <summary>
	/// Starts negative so the cache counts as stale until the first successful list fetch, since
	/// hasGamesInCache requires LAST_UPDATE &gt;= 0.
	/// </summary>
	private float LAST_UPDATE = -1000;
	private const float MIN_UPDATE_INTERVAL = 60; //60sec
	
	public bool hasGamesInCache
	{
		get
		{
			// Example: a list fetched at realtime 100 is served from cache while the clock is
			// below 160. clearGameListCache nulls only the list, and that alone makes this false.
			return (LAST_LIST != null && LAST_UPDATE >= 0 && Time.realtimeSinceStartup - LAST_UPDATE < MIN_UPDATE_INTERVAL);
		}
	}

	private ApiGameList LAST_LIST;

	public ApiGameList cachedGameList
	{
		get
		{
			return LAST_LIST;
		}
	}

	/// <summary>
	/// League whose leaderboards are held; it starts at 0, so the first player with a league above
	/// 0 triggers a load.
	/// </summary>
	private int Leaderboards_league;

	private TriviaLeaderboard Leaderboards;
	public TriviaLeaderboard leaderboards
	{
		get
		{
			// Returns a new empty leaderboard, without storing it, when none has been loaded, so
			// callers never get null.
			if (Leaderboards == null) return new TriviaLeaderboard();
			return Leaderboards;
		}
	}

	/// <summary>
	/// Fetches only when the league differs from the stored one and is positive, otherwise it calls
	/// back at once. On failure the stored league stays unchanged, so a later call retries. The
	/// callback runs in every case.
	/// </summary>
	private void updateLeaderboards(CallbackVoid callback, Player given_player) {
		Player player = given_player;
		if (player == null) player = Api.Instance.currentPlayer;

		if (player.league != Leaderboards_league && player.league > 0) {

			Api.Instance.apiAuthRequest("/play/game/leaderboards/", new JSONObject(), delegate(bool success, JSONType json) 
			{
				if (success) {
					JSONObject info = json.toObject();
					Leaderboards = JSONObject.read<TriviaLeaderboard>(info);
					Leaderboards_league = player.league;
				}

				callback();
				return;
			}, 
			false);
		} else {
			callback();
		}
	}

	public void getGameInfo(string game_id, CallbackApiGame callback) {
		JSONObject request = new JSONObject();
		request.set("gameId", game_id);

		Api.Instance.apiAuthRequest("/play/game/get/", request, delegate(bool success, JSONType json) 
		                            {
			// Failure is reported both for a failed request and for a reply without a "game"
			// object.
			if (!success)
			{
				callback(false, null);
				return;
			}
			
			JSONObject response = json.toObject();
			Api.Instance.updatePlayerFromResponse(response);
			JSONObject game_data = response.getObject("game");
			
			if (game_data != null) {
				TriviaGame game = JSONObject.read<TriviaGame>(game_data);
				callback(true, game);
			} else {
				callback(false, null);
			}
			
			return;
		}, 
		                            false);
	}

	/// <summary>
	/// Ended and OpponentTurn games get their own lists; every other mode lands in myTurn. Each
	/// list is then sorted by updated.
	/// </summary>
	private ApiGameList readList(List<TriviaGame> list) {
		ApiGameList result = new ApiGameList();
		foreach (TriviaGame game in list) {
			if (game.mode == TriviaGameMode.Ended) {
				result.ended.Add(game);
			} else if (game.mode == TriviaGameMode.OpponentTurn) {
				result.opponentTurn.Add(game);
			} else {
				result.myTurn.Add(game);
			}
		}	
		Comparison<TriviaGame> byUpdatedTime = delegate(TriviaGame a, TriviaGame b) 
		{
			// Ascending order: updated values 5 and 9 give -4, so the older game comes first.
			return a.updated - b.updated;
		};
		result.ended.Sort(byUpdatedTime);
		result.myTurn.Sort(byUpdatedTime);
		result.opponentTurn.Sort(byUpdatedTime);
		return result;
	}
	
	public JSONArray readQuestionsList(MultipleQuestionsResult list) {
		// Null results become an empty array, so the request always carries both the "crown" and
		// "box" keys.
		if (list == null) return new JSONArray();
		return JSONArray.toArray(list.answers);
	}
	
	/// <summary>
	/// Sends the outcome of one turn. The reply must contain "game", and "experience" is copied
	/// only when present; otherwise the result keeps its default value.
	/// </summary>
	public void sendGameStatusToServer(CategoryRoute.Params args, CallbackGameStatus callback) 
	{
		TriviaGame game = args.game;
		
		JSONObject request = JSONObject.createEmpty();
		request.set("gameId", game.id);
		request.set("boxId", args.boxInfo.boxId);
		
		JSONObject results_section = JSONObject.createEmpty();
		results_section.set("crown", readQuestionsList(args.crownResults));
		results_section.set("box", readQuestionsList(args.mainQuestionResults));
		request.set("results", results_section);
		
		JSONObject crown_section = JSONObject.createEmpty();
		// The crown category is sent, as an int, only when crown results exist and succeeded.
		if (args.crownResults != null && args.crownResults.success) {
			crown_section.set("crownAnswer", true);
			crown_section.set("crownCategory", (int)args.crownCategory);
		} else {
			crown_section.set("crownAnswer", false);
		}		
		request.set("crown", crown_section);

		Api.Instance.apiAuthRequest("/play/game/turn-end/", request, delegate(bool success, JSONType json) 
		{
			if (!success)
			{
				callback(false, null);
				return;
			}
			
			JSONObject response = json.toObject();
			if (response == null || !response.hasKey("game"))
			{
				Debug.LogError("No game from server");
				callback(false, null);
				return;
			}
			
			Api.Instance.updatePlayerFromResponse(response);
			
			TriviaGame new_game_state = JSONObject.read<TriviaGame>(response.getObject("game"));
			
			ApiGameStatusResult result = new ApiGameStatusResult();
			result.game = new_game_state;
			if (response.hasKey("experience")) result.experience = response.getInt("experience");
			
			callback(true, result);
			
			return;
		}, 
		false);
	}
	
	public void clearGameListCache() {
		LAST_LIST = null;
	}

	public void getGamesList(bool force_update, CallbackApiGameList callback) {
		
		// Serves the cached list with no request unless forced or stale.
		if (!force_update && hasGamesInCache) {
			callback(true, cachedGameList);
			return;
		}
		
		JSONObject request = new JSONObject();
		Api.Instance.apiAuthRequest("/play/game/list/", request, delegate(bool success, JSONType json) 
		                            {
			if (!success)
			{
				callback(false, null);
				return;
			}
			
			JSONObject response = json.toObject();
			
			JSONArray games = response.getArray("games");
			List<TriviaGame> game_list = JSONArray.read<TriviaGame>(games);
			// The player is read here but applied only inside the leaderboard callback, so
			// updateLeaderboards compares against the new league before Api's player changes.
			Player new_player = Api.Instance.readPlayerFromResponse(response);

			ApiGameList result = readList(game_list);
			// The cache and its timestamp are stored before the leaderboard request, so they are
			// set even while that request is pending.
			LAST_LIST = result;
			LAST_UPDATE = Time.realtimeSinceStartup;						

			updateLeaderboards(delegate {
				Api.Instance.updatePlayer(new_player);
				callback(true, result);
			}, new_player);
			
			return;
		}, 
		                            false);
	}
	
	
	/// <summary>
	/// Each access creates a new task that forces a list fetch and completes whether or not the
	/// fetch succeeded.
	/// </summary>
	public LoadingTask preloadGames
	{
		get
		{
			return LoadingTaskSimple.create(delegate(CallbackVoid callback) {
				getGamesList(true, delegate(bool success, ApiGameList list) {
					callback();
				});
			});
		}
	}
    /**
     * Newgame
     */
	public void newGame(NewGameInfo game_params, CallbackApiGame callback) {
		Api.Instance.apiAuthRequest("/play/game/new/", game_params.toJSON(), delegate(bool success, JSONType json) 
		{
			if (success) {
				// Clears the cache so the list includes the new game. Unlike the other endpoints,
				// the whole response is read as the game, not a "game" key.
				clearGameListCache();
			
				JSONObject response = json.toObject();
				callback(true, JSONObject.read<TriviaGame>(response));
			} else {
				callback(false, null);
			}
			return;
		}, false);
	}
	
	/**
     * ChangeQuestion(Purchase)
     */
	private void changeQuestion(TriviaGame game, bool rewarded, CallbackApiGame callback) {
		JSONObject request = JSONObject.createEmpty();
		request.set("gameId", game.id);
		
		// The purchase endpoint is the default; the rewarded flag switches to the rewarded one.
		string url = "/play/game/change_question/";
		if (rewarded) {
			url = "/play/game/change_question_rewarded/";
		}
		Api.Instance.apiAuthRequest(url, request, delegate(bool success, JSONType json) 
		{
			
			if (!success)
			{
				callback(false, null);
				return;
			}
			
			JSONObject response = json.toObject();
			Api.Instance.updatePlayerFromResponse(response);
			TriviaGame new_game = null;
			if (response.hasKey("game")) {
				new_game = JSONObject.read<TriviaGame>(response.getObject("game"));
			}
			// A reply without "game" counts as failure even though the player was already updated
			// from it.
			if (new_game != null) {
				callback(true, new_game);
			} else {
				callback(false, null);	
			}
			
			return;
		}, 
		false);
	}
	
	private void changeQuestionPurchase(TriviaGame game, CallbackApiGame callback) {
		changeQuestion(game, false, callback);
	}
	
	public void changeQuestionRewarded(TriviaGame game, CallbackApiGame callback) {
		changeQuestion(game, true, callback);
	}
	
	public ApiPaymentsCustomPayment getChangeQuestionEndpoint(TriviaGame game, CallbackApiGame game_callback) {
		// The payment flow invokes this delegate and ignores the product. On success
		// game_callback receives the new game before the payment callback reports true; on failure
		// only the payment callback runs, with false.
		ApiPaymentsCustomPayment result = new ApiPaymentsCustomPayment(delegate(InnerProduct product, CallbackSuccess callback) {
			changeQuestionPurchase(game, delegate(bool success, TriviaGame new_game) 
			{
				if (success) {
					game_callback(true, new_game);
					callback(true);
				} else {
					callback(false);
				}
			});		
		});
		return result;
	}
	
	public void loseGame(TriviaGame game, CallbackApiGame callback) {
		JSONObject request = new JSONObject();
		request.set("gameId", game.id);
		
		Api.Instance.apiAuthRequest("/play/game/lose/", request, delegate(bool success, JSONType json) 
		                            {
			if (!success)
			{
				callback(false, null);
				return;
			}
			
			JSONObject response = json.toObject();
			Api.Instance.updatePlayerFromResponse(response);
			
			TriviaGame new_game = JSONObject.read<TriviaGame>(response.getObject("game"));
			// The cache is cleared only after a successful forfeit, so the list reloads with the
			// ended game.
			clearGameListCache();
			callback(true, new_game);
			
			return;
		}, 
		                            false);
	}
	
	/// <summary>
	/// Unlike loseGame, confirming leaves the cached list in place.
	/// </summary>
	public void confirmGame(TriviaGame game, CallbackApiGame callback) {
		JSONObject request = new JSONObject();
		request.set("gameId", game.id);
		
		Api.Instance.apiAuthRequest("/play/game/confirm-game/", request, delegate(bool success, JSONType json) 
		                            {
			if (!success)
			{
				callback(false, null);
				return;
			}
			
			JSONObject response = json.toObject();
			Api.Instance.updatePlayerFromResponse(response);
			
			TriviaGame new_game = JSONObject.read<TriviaGame>(response.getObject("game"));
			callback(true, new_game);
			
			return;
		}, 
		                            false);
	}
	
	public void deleteClosedGames(CallbackSuccess callback) 
	{
		// Sends an empty request; the callback gets only the success flag, and the cached list is
		// left untouched.
		Api.Instance.apiAuthRequest("/play/game/delete/", JSONObject.createEmpty(), delegate(bool success, JSONType json) 
		{
			callback(success);
		}, 
		false);
	}
}
