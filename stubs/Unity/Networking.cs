// Stand-in for the Unity engine (UnityEngine.Networking): UnityWebRequest over real HTTP (one shared HttpClient).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UploadHandler { internal byte[] data; }
    public class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { this.data = data; } }

    public class DownloadHandler
    {
        internal byte[] data;
        public string text => Encoding.UTF8.GetString(data ?? Array.Empty<byte>());
    }
    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : YieldInstruction
    {
        readonly UnityWebRequest req;
        internal UnityWebRequestAsyncOperation(UnityWebRequest r) { req = r; }
        public bool isDone => req.result != UnityWebRequest.Result.InProgress;
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        static readonly HttpClient http = new HttpClient();
        readonly string url, method;
        readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        HttpRequestMessage msg;
        Task<(int, byte[])> task;
        Result res;
        string err;

        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public void SetRequestHeader(string name, string value) => headers.Add(new KeyValuePair<string, string>(name, value));

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            msg = new HttpRequestMessage(new HttpMethod(method), url);
            if (uploadHandler != null) msg.Content = new ByteArrayContent(uploadHandler.data);
            foreach (var h in headers)
            {
                if (!h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
                else if (msg.Content != null) msg.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
            }
            task = Task.Run(async () =>
            {
                using var r = await http.SendAsync(msg);
                return ((int)r.StatusCode, await r.Content.ReadAsByteArrayAsync());
            });
            return new UnityWebRequestAsyncOperation(this);
        }

        // The task's outcome is read here, on the main thread, when polled.
        public Result result
        {
            get
            {
                if (res != Result.InProgress || task == null || !task.IsCompleted) return res;
                if (task.IsFaulted || task.IsCanceled)
                {
                    res = Result.ConnectionError;
                    err = task.Exception?.InnerException?.Message ?? "Request canceled";
                    return res;
                }
                var (code, body) = task.Result;
                // The body reaches the download handler only when result or error is read, so
                // downloadHandler.text stays empty until then. In Unity the data is there once the
                // request is done.
                if (downloadHandler != null) downloadHandler.data = body;
                if (code >= 200 && code < 300) res = Result.Success;
                else { res = Result.ProtocolError; err = "HTTP/1.1 " + code; }
                return res;
            }
        }

        public string error { get { _ = result; return err; } }

        public void Dispose() => msg?.Dispose();
    }
}
