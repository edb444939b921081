/*
 * Draws one day of a daily-bonus calendar: createDay picks the background colour and check mark
 * from the day status and fills in the day number and booster count.
 */
using UnityEngine;

public class OneDay : MonoBehaviour {
	public CandyLabel quantity;
	public CandyLabel dayNumer;
	public Transform checkBox;
	
	public UI2DSprite backSprite;
	public Color openColor;
	public Color currentColor;
	public Color closedColor;
	
	private DayStatus day_status = DayStatus.Closed;
	
	[System.NonSerialized]
	public SignalBoosterPuchase signalBoosterClick = new SignalBoosterPuchase();
	
	public enum DayStatus {
		Open,
		Current,
		Closed,
	}
	
	public void createDay(DayStatus day_status, DailyBonusPopUp.OneDayInfo day_info) {
		this.day_status = day_status;
		// Open days show the check mark; Current and Closed hide it and differ only by colour.
		if (this.day_status == DayStatus.Open) {
			backSprite.color = openColor;
			checkBox.gameObject.SetActive(true);
		} else if (this.day_status == DayStatus.Current) {
			backSprite.color = currentColor;
			checkBox.gameObject.SetActive(false);
		} else {
			backSprite.color = closedColor;
			checkBox.gameObject.SetActive(false);
		}
		
		// E.g. day 3 with 2 boosters reads as the translated word followed by " 3", and "x2".
		dayNumer.text = Translation._("Day") + ' '+ day_info.day_id.ToString();
		quantity.text = 'x'+day_info.booster_quantity.ToString();
	}
	
}
