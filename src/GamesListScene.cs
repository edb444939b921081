/*
 * Drives the main games list screen: top-bar buttons for lives, coins, a new game, messages, sales
 * and cross-promotion, three lists of games by turn state, and a leaderboard block. Start sets
 * panel depths, wires the buttons, sends game clicks from all three lists to the open-game route
 * and runs the launch mini-routes. Player updates from Api refresh the leaderboard while the scene
 * is enabled, and resuming the app refreshes the games. Games that are newly created or opened go
 * to WheelScene.
 */
using System.Collections.Generic;
using UnityEngine;

public class GamesListScene : GameScene {
    #region Fields
    
    [Header ("TopPanel")]
	public GGButton livesButton;
	public GGButton coinsButton;
	public GGButton newGameButton;
	public MessageButton messagesButton;
	public CrossPromoButton crossPromoButton;
	public SaleButton saleButton;

    [Header ("Game List")]
    public TriviaGameList gamesMyTurn;
    public TriviaGameList gamesOpponentTurn;
    public TriviaGameList gamesEnded;
	public UIWidget newGameHint;
	public GGButton refreshButton;
	public GGButton rankButton;
	public GGButton likeButton;
	public GGButton inviteButton;

    [Header ("Rank")]
    public RankList myCrownRankList;
    public GGButton worldTopButton;
    public GGButton leagueTopButton;
    public Transform worldTopPlayers;
    public Transform leaderboardAnnons;

    [Header ("Tutorials")]
    public GameObject tutorialNewGame;
	public Transform newGameHero1;
	public Transform newGameHero2;

	[Header ("Scroll Support")]
	public UIPanel scrollViewZone;
	public UIPanel UIZone;
	public UITable scrollTable;
	public UIScrollView scrollView;

    #endregion
	
	#region Private fields

    private bool update_running = false;
	
	private OpenGameRoute _open_game = null;
	private NewGameRoute _newGameRoute = null;

	/// <summary>
	/// Each route object is created on first access and kept for the life of the scene.
	/// </summary>
	private OpenGameRoute openGameRoute {
		get {
			if(_open_game == null) {
				_open_game = new OpenGameRoute(this);
			}
			return _open_game;
		}
	}

	private NewGameRoute newGameRoute {
		get {
			if(_newGameRoute == null) {
				_newGameRoute = new NewGameRoute(this);
			}
			return _newGameRoute;
		}
	}

    /// <summary>
    /// Launch steps handed as one list to MiniRouteRunner each time the scene starts. The list is
    /// static, so every instance shares it.
    /// </summary>
    private static List<MiniRoute> Launch_Routes_Order = new List<MiniRoute>(new MiniRoute[]{
        new MiniRoute(UpdateGames.miniRoute),
        new MiniRoute(ProcessPendingPaymentsRoute.miniRoute),
        new MiniRoute(LikeMiniRoute.miniRoute),
        new MiniRoute(RateMiniRoute.miniRoute),
        new MiniRoute(LevelUpRoute.miniRoute),
        new MiniRoute(NewCrownRoute.miniRoute),
        new MiniRoute(ReferralFriend.miniRoute),
        new MiniRoute(Tutorial_ClickNewGame.miniRoute),
        new MiniRoute(DailyBonusRoute.miniRoute),
        new MiniRoute(SalesRoute.miniRoute),
        new MiniRoute(InviteFriends.miniRoute),
    });

    /// <summary>
    /// Static, so it survives scene reloads. It is false until the first launch run completes,
    /// which makes only that run a fresh start.
    /// </summary>
    private static bool _route_done = false;

    #endregion

    #region Lifecycle and system events

    /// <summary>
    /// Only a resume triggers a refresh; a pause, or a resume while the scene is blocked, is
    /// ignored.
    /// </summary>
    private void OnApplicationPause(bool paused){
        if(paused) return;

        Debug.Log("OnResume");
        if(isBlocked) return;

        refreshGames();
    }

    private void onPlayerUpdate(Player player){
        initLeaderBoard();
    }

    #endregion

    #region SocialButton

    private void inviteFriendsClick(){
        InviteFriends.showInviteFriends(this, delegate{
        });
    }

    private void likeClick(){
        LikeMiniRoute.startLikeRoute(this, delegate{
        });
    }

    #endregion

    #region Leader-board
	//leader-board
	private void initLeaderBoard() {
        // Tracks whether the leaderboard's layout changed, so Reposition runs only when needed.
        bool view_changed = false;
        
        Player player = Api.Instance.currentPlayer;
		// League 0 shows the announcement instead of the rank list and the top players.
		if(player.league == 0) {
            view_changed = true;

			myCrownRankList.gameObject.SetActive(false);
            worldTopPlayers.gameObject.SetActive(false);
            leaderboardAnnons.gameObject.SetActive(true);
		} else {
            // The crown list is fetched again only when the league differs from the one the list
            // last showed.
            if(myCrownRankList.lastLeague != player.league){
                view_changed = true;

                myCrownRankList.updateLeadersList(RankManager.getMyCrownList(true));
            }
            myCrownRankList.gameObject.SetActive(true);
            worldTopPlayers.gameObject.SetActive(true);
            leaderboardAnnons.gameObject.SetActive(false);
        }

        if(view_changed) {
            scrollTable.Reposition();
        }
	}

    #endregion
    
    #region Start new game

    /// <summary>
    /// When hookNewGameClick is set, it replaces the normal flow entirely; otherwise a new-game
    /// route starts with default params.
    /// </summary>
    private void onNewGameClick() {
        if(hookNewGameClick != null){
            hookNewGameClick();
            return;
        }

		NewGameRoute.Params args = new NewGameRoute.Params();

        startNewGame(args);
	}

    public void startNewGame(NewGameRoute.Params args){
        newGameRoute.startNewGameRoute(args, delegate(bool success, TriviaGame game){
            if(success) {
                openGame(game);
            }
        });
    }
    #endregion

	#region Public functions

    /// <summary>
    /// When non-null, the new game button calls this instead of starting a game.
    /// </summary>
    public CallbackVoid hookNewGameClick = null;

	#endregion

	
	//-----------------------------------------------------------------
	#region Process Start

    private void OnEnable() {
        // Paired with OnDisable so the listener is attached only while the scene is enabled.
        Api.Instance.signalPlayerUpdated.AddListener(onPlayerUpdate);
    }

    private void OnDisable() {
        Api.Instance.signalPlayerUpdated.RemoveListener(onPlayerUpdate);
    }

    private void openRankPopUp() {
        openRankPopUpTab(RankPopUp.Tab.League);
    }

    private void openRankPopUpTab(RankPopUp.Tab tab){
        RankPopUp.createPopUp(this, tab, delegate(RankPopUp scene) {
        });
    }

    private void openTopPlayers() {
        openRankPopUpTab(RankPopUp.Tab.World);
    }

    public void Start() {
        // The scroll panel sits one above the scene depth and the UI panel two above it, so the
        // fixed UI draws over the scrolling list.
        scrollViewZone.depth = myDepth + 1;
        UIZone.depth = myDepth + 2;

        livesButton.signalOnClick.AddListener(onLivesClick);
		coinsButton.signalOnClick.AddListener(onCoinsClick);
		newGameButton.signalOnClick.AddListener(onNewGameClick);
		refreshButton.signalOnClick.AddListener(refreshGames);

        inviteButton.signalOnClick.AddListener(inviteFriendsClick);
        likeButton.signalOnClick.AddListener(likeClick);

        initOnGameClick();
        showOnLaunch();

		rankButton.signalOnClick.AddListener(openRankPopUp);
        worldTopButton.signalOnClick.AddListener(openTopPlayers);
        leagueTopButton.signalOnClick.AddListener(openRankPopUp);

		initMessageButton();
		initSaleButton();
        initLeaderBoard();

		CrossPromoRoute.showPromoButton(this, crossPromoButton);
	}
	
	private void initMessageButton () {
		MessageButton.showMessageButton (this);
	}
	
	private void initSaleButton() {
        // The starter pack takes precedence over the weekend sale. When neither is due, the
        // starter icon is hidden.
        if(StarterPackPopUp.isTimeToShow()){
            StarterPackPopUp.showStarterIcon(this);
        }else if(WeekendSalePopUp.isTimeToShow()){
            WeekendSalePopUp.showSaleIcon(this);
        }else{
            StarterPackPopUp.hideStarterIcon(this);
        }
	}
	#endregion

	#region Opening game

	private void onGameInListClick(TriviaGame game) {
		openGameRoute.startOpenGameRoute(game, delegate(bool success, TriviaGame new_game){
            
            if(success) {
                openGame(new_game);
            }
        });
	}

    private void openGame(TriviaGame game){
        WheelScene.openGameScene(game);
    }

    private void onDeleteGamesClick(){
        DeleteClosedGames.startDeleteClosedGames(this, delegate{
        });
    }

	private void initOnGameClick(){
        gamesMyTurn.signalOnGameClick.AddListener(onGameInListClick);
        gamesOpponentTurn.signalOnGameClick.AddListener(onGameInListClick);
        gamesEnded.signalOnGameClick.AddListener(onGameInListClick);
        
        gamesEnded.signalOnDeleteClosedGames.AddListener(onDeleteGamesClick);
    }
	#endregion
	
	#region Lives & Coins 
	private void onLivesClick() {
		livesRoute.startShowLifePopUpRoute(delegate(bool success) {
			// Do nothing
		});
	}

	private void onCoinsClick() {
        openCoinsPopUp();
	}
    
    /// <summary>
    /// A missing callback is replaced by a no-op, so the route always has one to call.
    /// </summary>
    private void openCoinsPopUp(CallbackSuccess callback = null){
        if(callback == null){
            callback = delegate{
                //nothing
            };
        }
        buyCoinsRoute.startBuyCoinsRoute(PaymentCategory.None, callback);
    }

    #endregion

    #region Activity
    //Mini-routes
    private void showOnLaunch() {
        MiniRouteParams args = new MiniRouteParams();
        args.freshStart = ! _route_done;

        MiniRouteRunner.startMiniRoute(this, args, Launch_Routes_Order, delegate{
            _route_done = true;
        });
	}
    #endregion

    #region Refresh 

    /// <summary>
    /// update_running drops taps while a refresh runs, until UpdateGames calls back.
    /// </summary>
    private void refreshGames() {
        if(update_running) return;
        update_running = true;

        UpdateGames.startOnScene(this, true, delegate(){
            update_running = false;
        });
	}
    #endregion
    
    #region Events


	private void Update() {
		// Escape on this screen sends the app to the background instead of opening another scene.
		if(Input.GetKeyDown(KeyCode.Escape)) {
            IsPackageInstalled.moveGameToBackground();
		}
	}
    #endregion

    #region Scene events
    public static void openScene(GameScene.Callback<GamesListScene> callback = null)  {
        GameScene.openSceneAsync<GamesListScene>("GamesList", callback);
	}
    #endregion
    //-----------------------------------------------------------------
}
