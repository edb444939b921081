/*
 * Asks the player to confirm the category the wheel landed on before a turn starts, offering to
 * play it or swap it. The confirm popup is the entry point and is shown again whenever a swap
 * fails or is abandoned. Play starts the category route with the route's callback. A paid swap
 * buys a change-question product whose custom endpoint fetches the new game, and a rewarded swap
 * plays a video and then asks the server for the change. Either swap that succeeds opens the wheel
 * scene for the new game.
 */
using UnityEngine;

public class ConfirmCategoryRoute {
    GameScene _scene;
    TriviaGame _game;
    TriviaTutorial _tutorial;
    CallbackVoid _callback;

    /// <summary>
    /// Guards onContinue so repeated play clicks start the category route only once.
    /// </summary>
    bool continue_done;

    private ConfirmCategoryRoute() {
        // empty
    }

    private void onContinue() {
        if (continue_done) return;
        continue_done = true;

        var params_ = new CategoryRoute.Params();

        params_.category = _game.nextMove.wheel;
        params_.game = _game;
        params_.tutorial = _tutorial;

        CategoryRoute.startCategoryRoute(params_, _callback);
    }

    private void onChangeCategory() {
        InnerProduct product = ProductId.ChangeQuestion;

        TriviaGame new_game = null;

        // The endpoint callback only stores the returned game; the purchase callback opens it only
        // if the purchase succeeded and a game was stored, otherwise the confirm popup returns.
        product.customEndpoint = ApiGame.Instance.getChangeQuestionEndpoint(_game, delegate(
            bool success,
            TriviaGame result_game
                ) {
            if(success) new_game = result_game;
        } );

        BuyInnerProductRoute.Params paramsBuy = new BuyInnerProductRoute.Params();
        paramsBuy.immediateTransaction = true;
        _scene.buyInnerProductRoute.startBuyInnerProductRoute(product, paramsBuy, delegate (bool success) {
            if(success && new_game != null) {
                openOtherGame(new_game);
            } else {
                showConfirmPopUp();
            }
        });
    }

    private void acceptRewardedNoInternet() {
        // Retry repeats the rewarded change request; cancel goes back to the confirm popup.
        NoInternetPopUp.createWithRetry(_scene, acceptRewardedChange, showConfirmPopUp);
    }

    private void acceptRewardedChange() {
        _scene.loading.show();
        ApiGame.Instance.changeQuestionRewarded(_game, ( bool success, TriviaGame game ) => {
            _scene.loading.hide();
            if(!success || game == null) {
                acceptRewardedNoInternet();
            } else {
                openOtherGame(game);
            }
        } );
    }

    private void onChangeCategoryRewarded() {

        // A video that does not report success earns no change and returns to the confirm popup.
        RewardedAds.Instance.showVideo( (bool success) => {
            if(success) {
                acceptRewardedChange();
            } else {
                showConfirmPopUp();
            }
        });

    }

    private void openOtherGame(TriviaGame game) {
        WheelScene.openGameScene(game);
    }

    private void showConfirmPopUp() {
        // Builds popup parameters from the next move's wheel category and its performance, then
        // wires the play, paid-swap and rewarded-swap signals once the popup exists.
        Category category = _game.nextMove.wheel;
        CategoryPerformance performance = CategoryManager.getCategoryPerformance(category);

        ChooseCategoryBlackPopUp.Params chooseCategoryParams = new ChooseCategoryBlackPopUp.Params();
        chooseCategoryParams.category = category;
        chooseCategoryParams.performance = performance;
        chooseCategoryParams.tutorial = _tutorial;

        ChooseCategoryBlackPopUp.createPopUp(_scene, chooseCategoryParams,
                                             (ChooseCategoryBlackPopUp choose_category_popup) => {
                                                 choose_category_popup.signalPlayButtonClick.AddListener( onContinue );
                                                 choose_category_popup.signalOnChangeCategory.AddListener( onChangeCategory);
                                                 choose_category_popup.signalOnChangeCategoryRewarded.AddListener( onChangeCategoryRewarded);
                                             });
    }

    public static void startConfirmCategoryRoute(
                                                GameScene scene,
                                                TriviaGame game,
                                                TriviaTutorial tutorial,
                                                CallbackVoid callback
        ) {

        ConfirmCategoryRoute obj = new ConfirmCategoryRoute();

        obj._scene = scene;
        obj._game = game;
        obj._tutorial = tutorial;
        obj._callback = callback;
        obj.showConfirmPopUp();
    }
}
