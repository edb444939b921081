/*
 * Unity event that passes a PlayerShort to its listeners.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class SignalPlayerShort : UnityEvent<PlayerShort>
{
}
