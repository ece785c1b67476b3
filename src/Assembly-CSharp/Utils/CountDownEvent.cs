using System;
using UnityEngine.Events;

// Called with the seconds left at each tick of a countdown.
[Serializable]
public class CountDownEvent : UnityEvent<int>
{
}
