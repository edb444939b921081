/*
 * Drives one clickable box widget. Assigning boxInfo picks its sprites, and a click on an unopened
 * box raises signalOnBoxClick with the box id. Callers play tweened animations on boxNode through
 * a UTweenManager they pass in. The animation methods only queue actions, and stopAnimations
 * cancels them and restores rotation, scale, alpha and content visibility.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Box : MonoBehaviour
{
    private const float flip_time = 0.3f;

	[SerializeField] private UI2DSprite placeBackground;
	[SerializeField] private UI2DSprite placeContent;
	[SerializeField] private GGButton buttonBox;

	[SerializeField] private List<Sprite> spritesContent;
	[SerializeField] private List<Sprite> spritesBackground;
	
	public UTweenable boxNode;
	[NonSerialized] public SignalInt signalOnBoxClick = new SignalInt();
	
	public AudioClip soundOpenBox;

	private TriviaBox _box;
	public  TriviaBox boxInfo
	{
		get
		{
			return _box;
		}
		set
		{
			_box = value;
			updateBox();
		}
	}

	public void stopAnimations(UTweenManager tween)
	{
        tween.stopAllActions(boxNode);
		boxNode.setRotation( 0 );
		boxNode.setScale( new Vector2( 1, 1 ) );
		boxNode.setAlphaWidget( 1 );
        placeContent.gameObject.SetActive(true);
	}

    public void startXRayAnimation(UTweenManager tween, float start_delay)
    {
        // Fades over 1.5 s down to alpha 0.3 (flip_time used as the target alpha), holds 2 s, then
        // fades over 1.5 s back to full alpha.
        tween.runAction(boxNode, UTweenAction
            .DelayTime(start_delay)
            .then(UTweenAction.FadeToWidget(1.5f, flip_time))
            .then(UTweenAction.DelayTime(2))
            .then(UTweenAction.FadeToWidget(1.5f, 1)));
    }
    public void startCrownAnimationHiglight(UTweenManager tween)
	{
		tween.runAction( boxNode, UTweenAction.Repeat( getRotateAction(), 6) );
	}

    private void showContent()
    {
        placeContent.gameObject.SetActive(true);
    }

	public void startCrownAnimationHide(UTweenManager tween)
	{
        placeContent.gameObject.SetActive(false);
		// Each fade takes its duration first and its target alpha second: 0.3 s down to alpha 0.3,
		// a 1.4 s hold, 0.3 s back to 1. The content hidden above is then shown again, about 2 s
		// in all.
		tween.runAction( boxNode, UTweenAction
			.FadeToWidget( flip_time, flip_time)
			.then( UTweenAction.DelayTime( 1.4f ) )
            .then(UTweenAction.FadeToWidget(flip_time, 1))
            .then(UTweenAction.CallFunc(showContent)));
    }

	/// <summary>
	/// One wobble of 0.3 s goes to -10, then +10, then back to 0. Repeat(..., 3) therefore lasts
	/// 0.9 s and Repeat(..., 6) lasts 1.8 s.
	/// </summary>
	private UTweenAction getRotateAction()
	{
		return UTweenAction
			.RotateTo(0.075f, -10)
			.then(UTweenAction.RotateTo(0.15f, 10))
			.then(UTweenAction.RotateTo(0.075f, 0));
	}

	private void playOpenBox()
	{
		NGUITools.PlaySound(soundOpenBox);
	}

	public void startOpenBoxAnimation(UTweenManager tween, CallbackVoid callback)
	{
		// The three actions are timed against each other. The wobble ends at 0.9 s, when the
		// scale-up to 1.8 starts. Sound and fade-out start at 1.2 s and end at 1.5 s. The callback
		// fires at 1.9 s, after the 0.5 s scale and a 0.5 s pause.
		tween.runAction( boxNode, UTweenAction.Repeat( getRotateAction(), 3) );

		tween.runAction( boxNode, UTweenAction
			.DelayTime( 0.45f + 0.45f)
			.then(UTweenAction.Ease(Easing.EaseInBack, UTweenAction.ScaleTo(0.5f, 1.8f)))
			.then(UTweenAction.DelayTime(0.5f))
			.then(UTweenAction.CallFunc(callback)));

		tween.runAction( boxNode, UTweenAction
			.DelayTime(1.2f)
			.then(UTweenAction.CallFunc(playOpenBox))
			.then(UTweenAction.FadeToWidget(flip_time, 0)));
	}

	public bool isEnabled
	{
		get
		{
			return buttonBox.isEnabled;
		}
		set
		{
			buttonBox.isEnabled = value;
		}
	}

	private void updateBox()
	{
		 // An opened box hides its background entirely, and the content sprite is set in either
		 // case. Both enum values are cast straight to list indexes, so each sprite list needs an
		 // entry for every value used.
		 if(_box.isOpened)
		{
			placeBackground.gameObject.SetActive( false );
		}else
		{
			placeBackground.sprite2D = spritesBackground[ (int)_box.imageBackground ];
		}

		placeContent.sprite2D = spritesContent[ (int)_box.imageContent ];
	}

	void Start () {
		buttonBox.signalOnClick.AddListener(onClick);
	}
	
	void onClick()
	{
		if(!_box.isOpened)
		{
			signalOnBoxClick.Invoke( _box.boxId );
		}
	}
}
