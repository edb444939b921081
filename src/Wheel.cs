/*
 * The category wheel. A click spins it; it always stops on the category it was given (the server
 * chose it), then signalOnWheelEnd fires. The loading screen shows it standing still.
 */
using UnityEngine;

public class Wheel : MonoBehaviour
{
	const int Sectors = 6;

	public UTweenable disc;
	public UTweenManager tween;
	public float spinTime = 3f;
	public int fullTurns = 4;

	public SignalVoid signalOnWheelEnd = new SignalVoid();
	public SignalVoid signalOnAnimationStarted = new SignalVoid();

	Category _category;
	bool _clickable = true;

	public Category category
	{
		get { return _category; }
		set { _category = value; }
	}

	public void setClickable(bool clickable)
	{
		_clickable = clickable;
	}

	public void onClick()
	{
		if (!_clickable)
		{
			return;
		}
		_clickable = false;
		signalOnAnimationStarted.Invoke();

		float angle = -(fullTurns * 360f + (int)_category * 360f / Sectors);
		tween.runAction(disc, UTweenAction.Ease(Easing.EaseOut, UTweenAction.RotateBy(spinTime, angle))
			.then(UTweenAction.CallFunc(signalOnWheelEnd.Invoke)));
	}

	public void startLoadingNoAnimation()
	{
		_clickable = false;
	}
}
