// Stand-in for Proyecto26 RestClient (a Unity-only package): real HTTP through HttpClient (file:// read from disk);
// the promise settles on the host's frame loop, as Unity completes web requests on its main thread.
using System.Net.Http.Headers;
using RSG;
using UnityEngine;
using UnityEngine.Networking;

namespace Proyecto26
{
    public class RequestHelper
    {
        public string Uri { get; set; }
        public string Method { get; set; } = "GET";
        public int? Timeout { get; set; }
        public int Retries { get; set; }
        public Dictionary<string, string> Headers { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> SimpleForm { get; set; }
        public string BodyString { get; set; }
        public string ContentType { get; set; } = "application/json";
        public DownloadHandler DownloadHandler { get; set; }
    }

    public class ResponseHelper
    {
        public UnityWebRequest Request { get; internal set; }
        public long StatusCode => Request.responseCode;
        public byte[] Data => Request.downloadHandler.data;
        public string Text => Request.downloadHandler.text;
    }

    public class RequestException : Exception
    {
        public RequestException(string message, long statusCode, bool isNetworkError, string response = null) : base(message)
        {
            StatusCode = statusCode;
            Response = response;
        }

        public long StatusCode { get; }
        public string Response { get; }
    }

    public static class RestClient
    {
        private static readonly HttpClient http = new HttpClient();

        public static IPromise<ResponseHelper> Get(RequestHelper options)
        {
            options.Method = "GET";
            return Request(options);
        }

        public static IPromise<ResponseHelper> Post(RequestHelper options)
        {
            options.Method = "POST";
            return Request(options);
        }

        public static IPromise<ResponseHelper> Request(RequestHelper options)
        {
            var promise = new Promise<ResponseHelper>();
            Task.Run(async () =>
            {
                var request = new UnityWebRequest { url = options.Uri, method = options.Method, downloadHandler = options.DownloadHandler ?? new DownloadHandler() };
                Exception failure = null;
                for (int attempt = 0; attempt <= options.Retries; attempt++)
                {
                    try
                    {
                        byte[] body = await Send(options, request);
                        request.downloadHandler.ReceiveData(body);
                        failure = request.responseCode >= 400
                            ? new RequestException($"HTTP/1.1 {request.responseCode}", request.responseCode, false, request.downloadHandler.text)
                            : null;
                        if (failure == null || request.responseCode < 500) break;
                    }
                    catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is IOException)
                    {
                        failure = new RequestException(e.Message, 0, true);
                    }
                }
                var response = new ResponseHelper { Request = request };
                EngineLoop.Post(() =>
                {
                    if (failure != null) promise.Reject(failure); else promise.Resolve(response);
                });
            });
            return promise;
        }

        private static async Task<byte[]> Send(RequestHelper options, UnityWebRequest request)
        {
            var uri = new Uri(options.Uri);
            if (uri.IsFile)
            {
                request.responseCode = File.Exists(uri.LocalPath) ? 200 : 404;
                return request.responseCode == 200 ? await File.ReadAllBytesAsync(uri.LocalPath) : Array.Empty<byte>();
            }
            using var message = new HttpRequestMessage(new HttpMethod(options.Method), uri);
            foreach (var header in options.Headers ?? new Dictionary<string, string>()) message.Headers.TryAddWithoutValidation(header.Key, header.Value);
            if (options.SimpleForm != null) message.Content = new FormUrlEncodedContent(options.SimpleForm);
            else if (options.BodyString != null)
            {
                message.Content = new StringContent(options.BodyString);
                message.Content.Headers.ContentType = new MediaTypeHeaderValue(options.ContentType);
            }
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(options.Timeout ?? 100));
            using HttpResponseMessage response = await http.SendAsync(message, timeout.Token);
            request.responseCode = (long)response.StatusCode;
            return await response.Content.ReadAsByteArrayAsync(timeout.Token);
        }
    }
}
