/*
 * The tutorial overlay: a hint text with a skip and a continue button, put above everything in
 * its scene. The tutorial scripts end the tutorial on either button.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
	public UILabel labelText;
	public GGButton buttonSkip;
	public GGButton buttonContinue;

	public SignalVoid signalSkipTutorialClick = new SignalVoid();
	public SignalVoid signalContinueTutorialClick = new SignalVoid();

	public string tutorialText
	{
		set { labelText.text = value; }
	}

	void Awake()
	{
		buttonSkip.signalOnClick.AddListener(signalSkipTutorialClick.Invoke);
		buttonContinue.signalOnClick.AddListener(signalContinueTutorialClick.Invoke);
	}

	public static Tutorial create(GameScene scene, GameObject prefab)
	{
		GameObject go = NGUITools.AddChild(scene.gameObject, prefab);
		go.GetComponent<UIPanel>().depth = GameScene.TopMostDepth;
		go.SetActive(true);
		return go.GetComponent<Tutorial>();
	}

	public void hide()
	{
		Destroy(gameObject);
	}
}
