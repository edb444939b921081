/// <summary>
/// Sets the callback on the given parameters and opens the choose-crown scene.
/// </summary>
public class ChooseCrownRoute {
    public ChooseCrownRoute() {
    }

    public static void startChooseCrownRoute(ChooseCrownScene.Params args, ChooseCrownScene.Callback callback) {
        args.callback = callback;
        ChooseCrownScene.openScene(args);
    }

}
