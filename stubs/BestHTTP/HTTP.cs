// Replacement for the BestHTTP asset, NOT the real BestHTTP. Only what the game's scripts use.
//
// HTTPRequest hands the request to System.Net.Http; the callback runs on the main thread
// (see BestHTTPUpdater), with a null response on a transport error.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public enum HTTPMethods { Get, Head, Post, Put, Delete, Patch }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public sealed class HTTPRequest
    {
        private static readonly HttpClient Client = new HttpClient();

        private readonly Uri uri;
        private readonly HTTPMethods method;
        private readonly OnRequestFinishedDelegate callback;
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public HTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback)
        {
            this.uri = uri ?? throw new ArgumentNullException(nameof(uri));
            this.method = method;
            this.callback = callback;
        }

        /// <summary>Adds a form field; the fields are sent as application/x-www-form-urlencoded.</summary>
        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        /// <summary>Starts the request and returns at once; call from the main thread.</summary>
        public HTTPRequest Send()
        {
            BestHTTPUpdater.EnsureCreated();
            var message = new HttpRequestMessage(ToHttpMethod(method), uri);
            if (fields.Count > 0)
                message.Content = new FormUrlEncodedContent(fields.ToArray());
            Task.Run(() => RunAsync(message));
            return this;
        }

        private async Task RunAsync(HttpRequestMessage message)
        {
            HTTPResponse response = null;
            try
            {
                using (message)
                using (HttpResponseMessage reply = await Client.SendAsync(message).ConfigureAwait(false))
                    response = new HTTPResponse(await reply.Content.ReadAsStringAsync().ConfigureAwait(false));
            }
            catch (Exception e)
            {
                string text = "HTTPRequest " + method + " " + uri + " failed: " + e.Message;
                BestHTTPUpdater.Enqueue(() => Debug.Log(text));
            }
            BestHTTPUpdater.Enqueue(() => callback?.Invoke(this, response));
        }

        private static HttpMethod ToHttpMethod(HTTPMethods m)
        {
            switch (m)
            {
                case HTTPMethods.Head: return HttpMethod.Head;
                case HTTPMethods.Post: return HttpMethod.Post;
                case HTTPMethods.Put: return HttpMethod.Put;
                case HTTPMethods.Delete: return HttpMethod.Delete;
                case HTTPMethods.Patch: return HttpMethod.Patch;
                default: return HttpMethod.Get;
            }
        }
    }

    public sealed class HTTPResponse
    {
        internal HTTPResponse(string dataAsText) { DataAsText = dataAsText; }

        /// <summary>The response body as text (whatever the status code).</summary>
        public string DataAsText { get; }
    }
}

namespace BestHTTP.Authentication
{
    /// <summary>Placeholder only, so that `using BestHTTP.Authentication;` compiles. Not used.</summary>
    public sealed class AuthenticationPlaceholder
    {
        private AuthenticationPlaceholder() { }
    }
}
