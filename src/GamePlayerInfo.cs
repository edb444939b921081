/*
 * One player's panel in a game: photo with level and flag, and the name.
 */
using UnityEngine;

public class GamePlayerInfo : MonoBehaviour
{
	public TriviaPlayerPhoto photo;
	public CandyLabel labelName;

	public TriviaGamePlayerStatus playerStatus
	{
		set
		{
			photo.player = value.player;
			labelName.text = value.player.name;
		}
	}
}
