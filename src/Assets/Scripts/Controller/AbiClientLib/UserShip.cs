using UnityEngine;

namespace AbiClientLib
{
    // The player and the ships they own (1 to 10), as the random-ship PvP mode asks the server about them.
    public class UserShip
    {
        public string userId;
        public int[] ships;

        public static UserShip CreateData()
        {
            UserShip userShip = new UserShip();
            userShip.userId = GAMESTATE.user_id;
            userShip.ships = RoomManager.GetUnlockedShips();
            return userShip;
        }

        // One of the player's ships, at random.
        public int getRandomShip()
        {
            // Needs at least one ship: the int overload of Random.Range excludes its upper bound,
            // and an empty array would throw.
            return ships[Random.Range(0, ships.Length)];
        }
    }
}
