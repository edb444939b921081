using System;
using UnityEngine.Events;

[Serializable]
public class SignalTriviaGame : UnityEvent<TriviaGame>
{
}
