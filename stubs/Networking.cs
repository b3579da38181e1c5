// Stand-in for Unity's UnityWebRequest: "file://" URLs are read from disk and other URLs are handed
// to HttpClient, off the frame loop; the operation completes on the loop in a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        public string url;
        public string method;
        public DownloadHandler downloadHandler;
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        readonly List<(string, string)> headers = new List<(string, string)>();

        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        // Added as given: the value need not be in a standard form
        public void SetRequestHeader(string name, string value)
        {
            headers.Add((name, value));
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation { webRequest = this };
            Engine.Begin(operation, Task.Run(Fetch));
            return operation;
        }

        async Task Fetch()
        {
            try
            {
                byte[] data;
                if (url.StartsWith("file://"))
                {
                    data = await File.ReadAllBytesAsync(url.Substring("file://".Length));
                }
                else
                {
                    var request = new HttpRequestMessage(new HttpMethod(method), url);
                    foreach (var (name, value) in headers)
                    {
                        request.Headers.TryAddWithoutValidation(name, value);
                    }
                    HttpResponseMessage response = await client.SendAsync(request);
                    data = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        result = Result.ProtocolError;
                    }
                }
                downloadHandler?.Receive(data, url);
                result = result == Result.InProgress ? Result.Success : result;
            }
            catch (Exception e)
            {
                error = e is IOException ? "Cannot connect to destination host" : e.Message;
                result = Result.ConnectionError;
            }
        }

        /// <summary>
        /// Releases nothing here, unlike Unity, where Dispose frees the request and its handlers.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class DownloadHandler
    {
        public byte[] data { get; private set; }

        public string text
        {
            get { return data == null ? null : Encoding.UTF8.GetString(data); }
        }

        internal virtual void Receive(byte[] received, string url)
        {
            data = received;
        }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D texture;

        // The texture holds the file's image data and name
        internal override void Receive(byte[] received, string url)
        {
            base.Receive(received, url);
            // Keeps the raw file bytes without decoding them, unlike Unity, which decodes PNG or
            // JPG data into the texture's pixels.
            texture = new Texture2D { name = Path.GetFileNameWithoutExtension(url), data = received };
        }

        public static Texture2D GetContent(UnityWebRequest request)
        {
            return ((DownloadHandlerTexture)request.downloadHandler).texture;
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() };
        }
    }
}
