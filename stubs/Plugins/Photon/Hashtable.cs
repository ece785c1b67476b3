// Replacement for Photon's client library (ExitGames.Client.Photon, shared by Photon PUN Classic and Photon Chat),
// not served by any registry: called members only. A Hashtable gives null for a key it does not hold, as Photon's does.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out object value) ? value : null;
            set => base[key] = value;
        }
    }
}
