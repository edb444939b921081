/*
 * Sets up a sale button: it shows the button, sets the title, starts a countdown to time_end, and
 * passes clicks from the GGButton on this object on as signalSaleClick.
 */
using UnityEngine;
using Signals;

public class SaleButton : MonoBehaviour
{
	public CandyLabel		titleLabel;
	public BackwardTimer	timerScript;
	public Transform		button;

	public SignalVoid		signalSaleClick = new SignalVoid();

	public void createSaleButton(string title, int time_end)
	{
		button.gameObject.SetActive(true);
		titleLabel.text = title;
		timerScript.startTimer(time_end);
		// The GGButton has to be on this same object.
		var candyButton = GetComponent<GGButton>();
		candyButton.signalOnClick.AddListener(buttonClick);
	}

	void buttonClick()
	{
		signalSaleClick.Invoke();
	}
}
