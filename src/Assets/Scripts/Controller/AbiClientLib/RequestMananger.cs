/*
 * Holds one component per game server request, all on the singleton's GameObject and created in
 * Awake, so callers reach them through the singleton's instance. Three PvPBalanceTrafficBehaviour
 * components serve 1 vs 1, 1 vs 3 and 2 vs 2, each with its own stored callback. The server
 * address is read from the environment each time a request is posted.
 */
using System;
using AbiClientLib.Request;

namespace AbiClientLib
{
    // The game server's requests. The server's address is the GAME_SERVER_URL setting.
    public class RequestMananger : Singleton<RequestMananger>
    {
        /// <summary>
        /// Used when GAME_SERVER_URL is unset or empty; it points at this machine.
        /// </summary>
        public const string DEFAULT_SERVER_URL = "http://127.0.0.1:5080";

        public ReadPvPRandomInfoBehaviour ReadPvPRandomInfoBehaviour;

        public PvPRandomTrafficBehaviour PvPRandomTrafficBehaviour;

        public PvPBalanceTrafficBehaviour PvPBalanceTrafficBehaviour1Vs1;

        public PvPBalanceTrafficBehaviour PvPBalanceTrafficBehaviour1Vs3;

        public PvPBalanceTrafficBehaviour PvPBalanceTrafficBehaviour2Vs2;

        public ValidateBeforePlayBehaviour ValidateBeforePlayBehaviour;

        public PlayTournament PlayTournament;

        public UpdateTopTournament UpdateTopTournament;

        public static string ServerUrl
        {
            get
            {
                string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
                return (string.IsNullOrEmpty(url) ? DEFAULT_SERVER_URL : url).TrimEnd('/');
            }
        }

        private void Awake()
        {
            // Only this behaviour reuses a component already on the GameObject; every other field
            // gets a new component in each Awake.
            ReadPvPRandomInfoBehaviour = GetComponent<ReadPvPRandomInfoBehaviour>();
            if (ReadPvPRandomInfoBehaviour == null)
            {
                ReadPvPRandomInfoBehaviour = gameObject.AddComponent<ReadPvPRandomInfoBehaviour>();
            }
            PvPRandomTrafficBehaviour = gameObject.AddComponent<PvPRandomTrafficBehaviour>();
            // Adding one type three times gives three distinct components, which these three
            // fields keep apart.
            PvPBalanceTrafficBehaviour1Vs1 = gameObject.AddComponent<PvPBalanceTrafficBehaviour>();
            PvPBalanceTrafficBehaviour1Vs3 = gameObject.AddComponent<PvPBalanceTrafficBehaviour>();
            PvPBalanceTrafficBehaviour2Vs2 = gameObject.AddComponent<PvPBalanceTrafficBehaviour>();
            ValidateBeforePlayBehaviour = gameObject.AddComponent<ValidateBeforePlayBehaviour>();
            PlayTournament = gameObject.AddComponent<PlayTournament>();
            UpdateTopTournament = gameObject.AddComponent<UpdateTopTournament>();
        }

        // Asks the server whether the player may play a private PvP match now: result gets the answer.
        public static void ValidateBeforePlay(Action<bool> result)
        {
            // The answer comes later through result, once the post finishes, not by the time this
            // returns.
            Singleton<RequestMananger>.Instance.ValidateBeforePlayBehaviour.Request(result);
        }
    }
}
