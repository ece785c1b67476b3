/*
 * PushEndless fills these from GAMESTATE with size TOP_SIZE (10); on status 0 its users become
 * GAMESTATE.ENDLESS.
 */
using System.Collections.Generic;

public class PushEndlessRequest
{
    public string userId;
    public string name;
    public string countryCode;
    public int wave;
    public int second;
    public int size;
}

public class PushEndlessResponse
{
    public int status;
    public List<UserEndless> users;
}
