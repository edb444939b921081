/*
 * Draws a player's experience as progress within the current level, optionally counting up a
 * just-earned amount. updatePlayer and updatePlayerAnimated both build a Params and pass it to
 * setParams, which sets the bar to the starting value and, when animateValue is positive, starts a
 * coroutine that adds the earned experience in three steps. The fields end and start_value are
 * shared between setInitialValues and that coroutine.
 */
using UnityEngine;
using System.Collections;

public class ExperienceProgress : MonoBehaviour
{
	public PlayerLevel level;
	public UIProgressBar  progress;
	public UILabel progressLabel;
	public UILabel animationLabel;
	
	public AudioClip soundAddExperience;
	
	private Params _params;
	private int    end;
	private int	   start_value;
	
	public class Params
	{
		public int level;
		public int value;
		public int prevValue;
		public int nextValue;
		public int animateValue = -1;
	}
	
	void setParams(Params args) {
		_params = args;
		updateWidget ();
	}
	
	public void updatePlayer(Player player) {
		var p = new Params();
		p.level     = player.level;
		p.value     = player.experience;
		p.nextValue = player.nextLevelExperience;
		p.prevValue = player.previousLevelExperience;
		
		setParams(p);
	}
	
	public void updatePlayerAnimated(Player player, int animate_experience) {
		var p = new Params();
		p.level     = player.level;
		// Starts from the experience before the gain so the animation can add it back; e.g.
		// experience 150 with 30 gained starts at 120.
		p.value     = player.experience - animate_experience;
		p.nextValue = player.nextLevelExperience;
		p.prevValue = player.previousLevelExperience;
		
		p.animateValue = animate_experience;
		setParams(p);
	}
	
	private void updateWidget() {
		
		setInitialValues();
		
		if (_params.animateValue > 0) {
			StartCoroutine(startAnimation(_params.animateValue));
		} else {
			animationLabel.gameObject.SetActive(false);
		}
	}
	
	private void setInitialValues() {
		// The bar's full span is the experience this level needs; e.g. prevValue 100 and nextValue
		// 300 give 200.
		end = _params.nextValue - _params.prevValue;
		level.level = _params.level;
		
		var relative_value = _params.value - _params.prevValue;
		if (relative_value < 0) { relative_value = 0; }
		start_value = relative_value;
		setRelativeValue(relative_value);
	}
	
	private void setRelativeValue(int value) {
		// The fraction is capped at 1 but the label is not, so 250 over a span of 200 shows a full
		// bar and "250/200".
		var progressPart = Mathf.Min((float)value / end, 1.0f);
		progress.value = progressPart;
		progressLabel.text = value.ToString() + '/' + end.ToString();
	}
	
	private IEnumerator startAnimation(int new_value) {
		animationLabel.gameObject.SetActive(true);
		animationLabel.text = '+' + new_value.ToString();
		const int TOTAL_ADDITIONS = 3;
		int additions_made = 0;
		for (int i = 0; i < TOTAL_ADDITIONS; i++) {
			yield return new WaitForSeconds(0.35f);
			additions_made++;
			// Multiplying before dividing keeps the last step exact: start 120 and gain 30 show
			// 130, 140, 150, while gain 10 shows 123, 126, 130 because partial steps are
			// truncated.
			setRelativeValue(start_value+new_value*additions_made/TOTAL_ADDITIONS);
			NGUITools.PlaySound(soundAddExperience);
		}
	}
}
