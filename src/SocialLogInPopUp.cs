/*
 * Asks the player to log in or skip. Each button raises its own signal and then hides, with later
 * clicks ignored once hiding has begun.
 */
using UnityEngine;

public class SocialLogInPopUp : PopUp 
{
	[Header("SocialLogInPopUp config")]
	public CandyButton skipButton;
	public CandyButton logInButton;

	public SignalVoid signalLogIn = new SignalVoid();
	public SignalVoid signalSkip = new SignalVoid();
	
	void Start()
	{
		title = Translation._("Log In");
		// ExtendUnityEvent ties signalSkip to signalOnClose, so closing is meant to count as
		// skipping.
		ExtendUnityEvent.AddListener(signalOnClose, signalSkip);

		skipButton.signalOnClick.AddListener(onSkipClick);
		logInButton.signalOnClick.AddListener(onLoginClick);
	}
	
	public void onSkipClick()
	{
		if (!hideStarted)
		{
			signalSkip.Invoke();
			hide();
		}		
	}
	
	public void onLoginClick()
	{
		if (!hideStarted)
		{
			signalLogIn.Invoke();
			hide();
		}
	}
		
	public static void createPopUp(GameScene parent, PopUp.Callback<SocialLogInPopUp> callback)
	{
		openPopUp<SocialLogInPopUp>(parent, "SocialLogIn", callback);
	}

}
