/*
 * Posts a request object as JSON to the game server in a coroutine on this component, then parses
 * the reply into the response type. A network or HTTP error, or a body that is not valid JSON for
 * that type, goes to OnError; any other reply goes to Process, even one parsed as null.
 */
using System.Collections;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace AbiClientLib.Request
{
    // A request to the game server: PostRequest sends the request object as JSON to the path named after it
    // (ReadPvPRandomInfoRequest → /ReadPvPRandomInfo); the answer comes back to Process, a failure to OnError.
    public abstract class RequestBehaviour<TRequest, TResponse> : MonoBehaviour
    {
        protected virtual string Path
        {
            get
            {
                string name = typeof(TRequest).Name;
                // Only a trailing "Request" is cut, so PvPBalanceTrafficRequest posts to
                // /PvPBalanceTraffic; a type name without that suffix is used whole.
                return name.EndsWith("Request") ? name.Substring(0, name.Length - "Request".Length) : name;
            }
        }

        protected void PostRequest(TRequest request)
        {
            // The coroutine runs on this MonoBehaviour, so deactivating or destroying its
            // GameObject stops it before Process or OnError is called.
            StartCoroutine(Post(request));
        }

        private IEnumerator Post(TRequest request)
        {
            using (UnityWebRequest www = new UnityWebRequest(RequestMananger.ServerUrl + "/" + Path, UnityWebRequest.kHttpVerbPOST))
            {
                www.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(request)));
                www.downloadHandler = new DownloadHandlerBuffer();
                www.SetRequestHeader("Content-Type", "application/json");
                yield return www.SendWebRequest();

                // isHttpError covers status codes of 400 and up; for those and for failed
                // connections the body is not read.
                if (www.isNetworkError || www.isHttpError)
                {
                    OnError(www.error);
                    yield break;
                }
                TResponse response;
                try
                {
                    // Fields missing from the reply keep their defaults, so a reply without status
                    // reads as status 0; a body of "null" gives a null response, which each
                    // Process checks.
                    response = JsonConvert.DeserializeObject<TResponse>(www.downloadHandler.text);
                }
                catch (JsonException e)
                {
                    OnError(e.Message);
                    yield break;
                }
                Process(response);
            }
        }

        public virtual void OnError(string error)
        {
            // Subclasses call this first and then report the failure to their own callback.
            Debug.LogWarning(GetType().Name + ": " + error);
        }

        public abstract void Process(TResponse data);
    }
}
