/*
 * Decides when to show the cross-promotion pop-up, which lists every promo the API knows about.
 * When lives run out, a pop-up is shown only if a promo is registered under "popup" and the player
 * has zero lives; otherwise the callback runs at once. A separate helper shows or hides a promo
 * button, depending on whether a "bottom" promo exists.
 */
using System.Collections.Generic;
 
public class CrossPromoRoute {

    private static void showPromoPopUp(GameScene scene, CallbackVoid callback)
    {
        List<PromoGame> promos = Api.Instance.promoGames.getAllPromos();
        CrossPromoPopUp.createPopUp(scene, promos, callback);
    }
    
    private static bool isTimeToShowPopUpOnLifeClose()
    {
        PromoGame promo_game = Api.Instance.promoGames.getPromo("popup");
        if (promo_game != null)
        {
            // The promo pop-up on closing the lives window only appears when the life count is
            // exactly zero.
            return (LifeManager.Instance.lifeQuantity == 0);
        }
        else
        {
            return false;
        }
    }
    
    public static void showPromoOnLifeClose(GameScene scene, CallbackVoid callback)
    {
        if (isTimeToShowPopUpOnLifeClose())
        {
            PromoGame promo_game = Api.Instance.promoGames.getPromo("popup");
            // The promo is looked up again after the time check, and the callback still runs when
            // it is missing, so the caller's flow always goes on.
            if (promo_game != null)
            {
                showPromoPopUp(scene, callback);
            }
            else
            {
                callback();
            }
        }
        else
        {
            callback();
        }
    }

    public static void showPromoButton(GameScene scene, CrossPromoButton button)
    {
        PromoGame promo_game = Api.Instance.promoGames.getPromo("bottom");
        if (promo_game != null)
        {
            // The button shows only when a "bottom" promo exists; its click opens the pop-up with
            // an empty callback because nothing waits on it.
            button.gameObject.SetActive(true);
            
            button.button.signalOnClick.AddListener(() => {
                showPromoPopUp(scene, () => {
                });
            });
        }
        else
        {
            button.gameObject.SetActive(false);
        }
    }

}
