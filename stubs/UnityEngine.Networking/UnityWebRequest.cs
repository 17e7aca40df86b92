// Stand-in for UnityEngine.Networking.UnityWebRequest and its download handlers (Unity engine): a real HTTP request made with HttpClient on a background task; the operation is done when it ends.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] data;

        public string text
        {
            get { return data == null ? "" : Encoding.UTF8.GetString(data); }
        }
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        // Sized from the PNG IHDR chunk or the JPEG start-of-frame segment; null when the bytes are neither.
        public static Texture2D GetContent(UnityWebRequest www)
        {
            // Only the image size is read from the bytes; Unity decodes the image into the
            // texture, while no pixels are decoded here.
            byte[] b = www.downloadHandler.data ?? Array.Empty<byte>();
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                return new Texture2D(Number(b, 16, 4), Number(b, 20, 4), TextureFormat.RGB24, false);
            }
            if (b.Length >= 2 && b[0] == 0xFF && b[1] == 0xD8)
            {
                // Segments: FF, marker, big-endian length; a SOF one then holds precision, height, width.
                for (int i = 2; i + 8 < b.Length && b[i] == 0xFF; i += 2 + Number(b, i + 2, 2))
                {
                    byte marker = b[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        return new Texture2D(Number(b, i + 7, 2), Number(b, i + 5, 2), TextureFormat.RGB24, false);
                    }
                }
            }
            return null;
        }

        private static int Number(byte[] bytes, int start, int count)
        {
            int value = 0;
            for (int i = start; i < start + count; i++)
            {
                value = value << 8 | bytes[i];
            }
            return value;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation()
        {
        }
    }

    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        private readonly string method;
        private readonly List<KeyValuePair<string, string>> form;
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private UnityWebRequestAsyncOperation operation;

        internal UnityWebRequest(string url, string method, DownloadHandler downloadHandler, List<KeyValuePair<string, string>> form)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.form = form;
        }

        public string url { get; }

        // Seconds; 0 waits for ever.
        public int timeout { get; set; }

        public DownloadHandler downloadHandler { get; }

        public string error { get; private set; }

        public bool isNetworkError { get; private set; }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, "POST", new DownloadHandler(), formData.fields);
        }

        public void SetRequestHeader(string name, string value)
        {
            headers[name] = value;
        }

        public AsyncOperation Send()
        {
            return SendWebRequest();
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call hands back the same operation; Unity throws instead, as a request can
            // be sent only once.
            if (operation == null)
            {
                operation = new UnityWebRequestAsyncOperation();
                Task.Run(Run);
            }
            return operation;
        }

        private async Task Run()
        {
            using (var cancel = new CancellationTokenSource())
            {
                if (timeout > 0)
                {
                    cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
                }
                try
                {
                    var request = new HttpRequestMessage(new HttpMethod(method), url);
                    if (form != null)
                    {
                        request.Content = new FormUrlEncodedContent(form);
                    }
                    foreach (KeyValuePair<string, string> header in headers)
                    {
                        if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                        {
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                    using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token))
                    {
                        downloadHandler.data = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                        if (!response.IsSuccessStatusCode)
                        {
                            error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    isNetworkError = true;
                    error = "Request timeout";
                }
                catch (Exception e)
                {
                    isNetworkError = true;
                    error = e.GetBaseException().Message;
                }
            }
            operation.Complete();
        }

        /// <summary>
        /// Empty here; Unity's Dispose releases the request's native resources.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri, bool nonReadable)
        {
            // nonReadable is ignored; in Unity it decides whether the texture's pixels stay
            // readable from script.
            return new UnityWebRequest(uri, "GET", new DownloadHandlerTexture(), null);
        }
    }
}
