/*
 * The root script of the first scene, "Launch": sets up the services nothing else starts (social
 * network, translation, store, storage), starts the background music and then starts loading
 * the game. Scenes opened later keep only their main camera.
 */
using System.Collections.Generic;
using UnityEngine;

public class Launcher : MonoBehaviour
{
	public static bool disableCameras;

	public AudioClip backgroundMusic;

	void Start()
	{
		disableCameras = true;

		Social.init(new FacebookSocial(new FacebookParams()));

		Translation.Instance.setSupportedLanguages(new List<string>(NewGameManager.ALL_LANGUAGES));
		Translation.Instance.init();

		PaymentProvider.Instance.configure(new PaymentProvider.Params());
		ProductId.initInApps(PaymentProvider.Instance);
		PaymentProvider.Instance.init();

		KeyValue.init();
		SoundManager.playBackgroundMusic(backgroundMusic);

		LoadGame.loadGame();
	}
}
