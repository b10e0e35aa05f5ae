// Stand-in for part of the Unity engine: WWW and WWWForm as synchronous HTTP requests over
// HttpClient (through the proxy named by http_proxy, when set), and the Caching / AssetBundle
// types, which only need to compile: the game never starts its asset-bundle path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        internal static HttpClient client;
        private static string clientProxy;

        public WWW(string url) : this(url, null)
        {
        }

        // The request completes before the constructor returns.
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (form != null)
                    request.Content = new FormUrlEncodedContent(form.fields);
                HttpResponseMessage response = Client.Send(request);
                text = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
                if (!response.IsSuccessStatusCode)
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                text = "";
                error = e.GetBaseException().Message;
            }
        }

        private static HttpClient Client
        {
            get
            {
                string proxy = Environment.GetEnvironmentVariable("http_proxy");
                if (client != null && proxy == clientProxy)
                    return client;
                clientProxy = proxy;
                HttpClientHandler handler = new HttpClientHandler { UseProxy = !string.IsNullOrEmpty(proxy) };
                if (handler.UseProxy)
                    handler.Proxy = new WebProxy(proxy.Contains("://") ? proxy : "http://" + proxy);
                return client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) };
            }
        }

        public string url { get; }
        public string text { get; }
        public string error { get; }

        public bool isDone
        {
            get { return true; }
        }

        public float progress
        {
            get { return 1; }
        }

        /// <summary>
        /// Each read gives a new, empty Texture2D named after the url, where Unity decodes the
        /// downloaded image.
        /// </summary>
        public Texture2D texture
        {
            get { return new Texture2D { name = url }; }
        }

        public AssetBundle assetBundle
        {
            get { return null; }
        }

        /// <summary>
        /// Neither overload caches or looks at the version or hash: each call downloads anew,
        /// unlike Unity, which reuses a cached copy.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash)
        {
            return new WWW(url);
        }

        public void Dispose()
        {
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    public struct Hash128
    {
    }

    public static class Caching
    {
        public static long maximumAvailableDiskSpace { get; set; }

        /// <summary>
        /// Always false here, so no version ever counts as cached; Unity looks the version up in
        /// its cache.
        /// </summary>
        public static bool IsVersionCached(string url, int version)
        {
            return false;
        }
    }

    public class AssetBundle : Object
    {
        public Object LoadAsset(string name)
        {
            return null;
        }

        public Object LoadAsset(string name, Type type)
        {
            return null;
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            return new AssetBundleRequest();
        }

        public Object[] LoadAllAssets()
        {
            return new Object[0];
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
    }

    public class AssetBundleManifest : Object
    {
        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            return new Hash128();
        }

        public string[] GetAllDependencies(string assetBundleName)
        {
            return new string[0];
        }
    }
}
