/*
 * Wraps Heyzap's rewarded-video calls in one lazily created instance. init starts the SDK, fetches
 * an ad and registers the display listener. showVideo stores the caller's callback and plays the
 * ad, and the listener later answers that callback and fetches the next ad.
 */
using System;
using UnityEngine;
using Heyzap;
using UnityEngine.UI;


// 
// clase de uso simple que centraliza la pedida de anuncios a travez
// del sdk de HeyZap
// 
public class RewardedAds
{
	/// <summary>
	/// Doubles as a busy flag: while it is set, canShow returns false and new requests are refused.
	/// </summary>
	private CallbackSuccess _last_callback;
	private static RewardedAds instance = null;
	
	
	// getter de la instancia singleton
	public static RewardedAds Instance{
		get{
			if(instance == null)
				instance = new RewardedAds();
			return instance;
		}
	}
	
	// constructor
	public RewardedAds(){}

	// indica si se puede mostrar un anuncio de video
	public bool canShow(){
		// aun si esta dispnible, si es la segunda vez que se llama mientras se esta mostrando
		// tiene que contemplar que ya no se puede mostrar mientras el anterior no se cierre
		return HZIncentivizedAd.IsAvailable() && _last_callback == null;
	}
	
	// muestra un anuncio de video
	public void showVideo(CallbackSuccess callback){
		if(canShow()){
			_last_callback = callback;
			HZIncentivizedAd.Show();
		}else{
			// Refused requests answer at once with false, so every caller gets exactly one result.
			callback(false);
		}
	}
	
	// invoca callback guardado
	private void lastCallback(bool success){
		if(_last_callback != null){
			_last_callback(success);
			// Cleared only after the call, so a showVideo made from inside the callback is refused
			// with false.
			_last_callback = null;
		}
	}
	
	// funcion de construccion que debe de hacer cuando termina de ejecutarse la escena principal
	public void init(string heyzap_id){

		HeyzapAds.Start (heyzap_id, HeyzapAds.FLAG_NO_OPTIONS);

		// empieza a traer videos
		HZIncentivizedAd.Fetch();

		// init para cuando haya uno disponible
		var listener = new HZIncentivizedAd.AdDisplayListener((adState, tag) => {
			// Other states leave the stored callback pending, but every state triggers the fetch
			// below.
			if (adState.Equals ("incentivized_result_complete")) {
				lastCallback(true);
			}

			if (adState.Equals ("incentivized_result_incomplete")) {
				lastCallback(false);
			}

			// lo vueleve a buscar
			HZIncentivizedAd.Fetch();
		});
		// seteamos el listener
		HZIncentivizedAd.SetDisplayListener(listener);
	}
}
