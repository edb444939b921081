/// <summary>
/// Copies game, category and tutorial from category-route parameters, adds the callback, and opens
/// the box scene with them.
/// </summary>
public class BoxRoute {
    public BoxRoute() {
    }

    public static void startBoxRoute(CategoryRoute.Params args, BoxScene.Callback callback) {
        BoxScene.Params params_ = new BoxScene.Params();

        params_.game = args.game;
        params_.callback = callback;
        params_.category = args.category;
        params_.tutorial = args.tutorial;

        BoxScene.openScene(params_);
    }
}
