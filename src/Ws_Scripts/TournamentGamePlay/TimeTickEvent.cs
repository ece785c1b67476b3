// Called by a CountDownClock each second with the time left ("HH:mm:ss").
public delegate void TimeTickEvent(string time);

// Called by a CountDownClock when its time is up.
public delegate void TimeOutEvent();
