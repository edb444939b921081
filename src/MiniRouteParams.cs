/// <summary>
/// Shared options passed to every step of a mini-route chain: freshStart tells steps whether this
/// is a fresh start, and tryShowPromo returns true only on its first call for a given instance, so
/// only one step can claim the promo slot.
/// </summary>
public class MiniRouteParams {
    public bool freshStart = false;

    private bool _promo_shown;

    public bool tryShowPromo()
    {
        if (_promo_shown) {
            return false;
        }

        _promo_shown = true;
        
        return true;
    }
}
