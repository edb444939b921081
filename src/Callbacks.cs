/*
 * The game's callback delegates: completion, success, progress and the typed results of the
 * server calls and routes.
 */
using System.Collections.Generic;

/// <summary>
/// Used by EachSecond.waitSeconds, onNextFrame and onSplashScreenGone, and by
/// UTweenAction.CallFunc, which skips a null function.
/// </summary>
public delegate void CallbackVoid();

public delegate void CallbackSuccess(bool success);

public delegate void CallbackPercents(int percents);

public delegate void CallbackApiGame(bool success, TriviaGame game);

public delegate void CallbackApiGameList(bool success, ApiGameList list);

public delegate void CallbackApiBoosterUse(bool success, BoosterUseResult result);

public delegate void CallbackApiPlayersShort(bool success, List<PlayerShort> players);

/// <summary>
/// Unlike the other server results, it carries no success flag; only the status comes back.
/// </summary>
public delegate void CallbackDailyBonusStatus(DailyBonusStatus status);

public delegate void CallbackDailyBonusReward(bool success, DailyBonusReward reward);

public delegate void CallbackDailyBonusGift(bool success, DailyBonusGift gift);

public delegate void CallbackGameStatus(bool success, ApiGameStatusResult result);

public delegate void CallbackSocialAuthData(SocialAuthData data);

/// <summary>
/// Receives the scene the route acts on, its parameters, and a callback with no result.
/// </summary>
public delegate void MiniRoute(GameScene scene, MiniRouteParams args, CallbackVoid callback);

/// <summary>
/// Reports through CallbackSuccess whether the payment for the in-game product went through.
/// </summary>
public delegate void ApiPaymentsCustomPayment(InnerProduct product, CallbackSuccess callback);
