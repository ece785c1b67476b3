// Stand-in for Unity's UnityEngine.Networking (UnityWebRequest and its handlers): the request really goes over HTTP
// (System.Net.Http). SendWebRequest sends at once and returns an operation that is already done, so a coroutine
// that yields it resumes on the next frame with the answer in place. An asset bundle the engine's cache holds is taken
// from there without sending.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        static readonly HttpClient client = new HttpClient();

        readonly List<KeyValuePair<string, string>> requestHeaders = new List<KeyValuePair<string, string>>();
        UnityWebRequestAsyncOperation operation;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
            : this(url, method)
        {
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;
        /// <summary>
        /// This stub reports only 0 or 1, while Unity can report fractions in between as the
        /// download goes on.
        /// </summary>
        public float downloadProgress => isDone ? 1f : 0f;

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        /// <summary>As Unity: the string is URL-encoded and sent as a form (a later Content-Type header overrides the type).</summary>
        public static UnityWebRequest Post(string uri, string postData)
        {
            byte[] body = Encoding.UTF8.GetBytes(WebUtility.UrlEncode(postData ?? string.Empty));
            var upload = new UploadHandlerRaw(body) { contentType = "application/x-www-form-urlencoded" };
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
        }

        public void SetRequestHeader(string name, string value)
        {
            requestHeaders.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            requestHeaders.Add(new KeyValuePair<string, string>(name, value));
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call here gives back the same finished operation, while Unity throws an
            // InvalidOperationException for a request that has already been sent.
            if (operation != null) return operation;
            operation = new UnityWebRequestAsyncOperation(this);
            byte[] cached = downloadHandler?.Cached();
            if (cached == null) Send();
            else
            {
                // Taken from the engine's cache, as Unity does, without sending.
                responseCode = 200;
                downloadHandler.Receive(cached);
            }
            isDone = true;
            operation.Complete();
            return operation;
        }

        void Send()
        {
            HttpRequestMessage message;
            try
            {
                message = new HttpRequestMessage(new HttpMethod(method ?? kHttpVerbGET), url);
            }
            catch (Exception e) when (e is UriFormatException || e is ArgumentException || e is InvalidOperationException)
            {
                Fail("Malformed URL");
                return;
            }

            using (message)
            {
                if (uploadHandler != null)
                {
                    message.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
                    if (!string.IsNullOrEmpty(uploadHandler.contentType))
                        message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                }
                foreach (KeyValuePair<string, string> header in requestHeaders)
                {
                    if (message.Headers.TryAddWithoutValidation(header.Key, header.Value)) continue;
                    if (message.Content == null) continue;
                    message.Content.Headers.Remove(header.Key);
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }

                try
                {
                    // The shared HttpClient keeps its default 100-second timeout, after which the
                    // request fails as "Request timeout". Unity's UnityWebRequest timeout is 0 by
                    // default, which means no limit.
                    using (HttpResponseMessage response = client.Send(message))
                    {
                        responseCode = (long)response.StatusCode;
                        byte[] body;
                        using (Stream stream = response.Content.ReadAsStream())
                        using (var buffer = new MemoryStream())
                        {
                            stream.CopyTo(buffer);
                            body = buffer.ToArray();
                        }
                        if (downloadHandler != null) downloadHandler.Receive(body);
                        if (isHttpError) error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                    }
                }
                catch (HttpRequestException e)
                {
                    var socket = e.InnerException as SocketException;
                    bool unresolved = socket != null && (socket.SocketErrorCode == SocketError.HostNotFound
                        || socket.SocketErrorCode == SocketError.NoData || socket.SocketErrorCode == SocketError.TryAgain);
                    Fail(unresolved ? "Cannot resolve destination host" : "Cannot connect to destination host");
                }
                catch (TaskCanceledException)
                {
                    Fail("Request timeout");
                }
                catch (IOException)
                {
                    Fail("Cannot connect to destination host");
                }
            }
        }

        void Fail(string message)
        {
            isNetworkError = true;
            responseCode = 0;
            error = message;
        }

        /// <summary>Lets go of the handlers and what they hold, as Unity frees them.</summary>
        public void Dispose()
        {
            downloadHandler = null;
            uploadHandler = null;
            requestHeaders.Clear();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest webRequest)
        {
            this.webRequest = webRequest;
        }

        public UnityWebRequest webRequest { get; }
    }

    public abstract class DownloadHandler
    {
        byte[] received;

        public string text => received == null ? string.Empty : Encoding.UTF8.GetString(received);

        public byte[] data => received;

        internal void Receive(byte[] body) => received = body;

        /// <summary>What the engine's cache already holds for this download; null to send it.</summary>
        internal virtual byte[] Cached() => null;
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public abstract class UploadHandler
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }
}
