/*
 * Scene name constants, so scene loads share one string instead of repeating literals.
 */
using UnityEngine;

public class SceneList {
    public const string GamesList = "GamesList";
    public const string Launch = "Launch";
    public const string Loading = "Loading";

    public const string WheelScene = "WheelScene";
    public const string BoxScene = "BoxScene";
    public const string ChooseCrownScene = "ChooseCrownScene";

}
