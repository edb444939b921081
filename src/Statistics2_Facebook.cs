/*
 * Records level-ups, flow points and tutorial start and finish as Facebook app events. Payments
 * and level wins and losses fall through to the base Provider.
 */
using System.Collections.Generic;

public class Statistics2_Facebook : Statistics2.Provider
{
    public Statistics2_Facebook()
    {
    }
    public override void logLevelUp(int new_level)
    {
        // Uses the Facebook SDK's standard level-achieved event name, with the level passed as a
        // string.
        var parameters = new Dictionary<string, object>() { { "fb_level", new_level.ToString() } };

        Facebook.Unity.FB.LogAppEvent("fb_mobile_level_achieved", parameters: parameters);

    }
    public override void logFlowPoint(string category, string name)
    {
        Facebook.Unity.FB.LogAppEvent(category + " - " + name);
    }
    public override void logTutorialStart(string tutorial_id)
    {
        Facebook.Unity.FB.LogAppEvent("Tut - " + tutorial_id);
    }
    public override void logTutorialFinish(string tutorial_id, TutorialState state)
    {
        // fb_success is 1 only for TutorialState.Complete and 0 for every other state.
        var parameters = new Dictionary<string, object>() { { "fb_success", state == TutorialState.Complete ? 1 : 0 } };
        Facebook.Unity.FB.LogAppEvent("Tut - " + tutorial_id + " -End", parameters: parameters);
    }
}
