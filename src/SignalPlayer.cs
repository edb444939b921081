/*
 * Unity event that passes a Player to its listeners.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class SignalPlayer : UnityEvent<Player>
{
}
