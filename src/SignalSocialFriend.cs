/*
 * Unity event that passes a SocialFriend to its listeners.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class SignalSocialFriend : UnityEvent<SocialFriend>
{
}
