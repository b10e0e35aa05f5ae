// Stands in for the Facebook SDK for Unity 7.x (Facebook.Unity): a plain sign-in service with one local stand-in user.
// The sign-in answers on the next frame, as the SDK does; every other callback runs at once, before the call returns.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public interface IResult
    {
        IDictionary<string, object> ResultDictionary { get; }
        bool Cancelled { get; }
        string Error { get; }
        string RawResult { get; }
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    public interface IAppInviteResult : IResult
    {
    }

    internal class Result : IGraphResult, ILoginResult, IShareResult, IAppInviteResult
    {
        public Result(Dictionary<string, object> resultDictionary, string error = null, Texture2D texture = null)
        {
            ResultDictionary = resultDictionary;
            RawResult = JsonSerializer.Serialize(resultDictionary);
            Error = error;
            Texture = texture;
        }

        public IDictionary<string, object> ResultDictionary { get; private set; }
        /// <summary>
        /// Always false here, since no login dialog is shown; in the SDK a login the user cancels
        /// gives a result whose Cancelled is true.
        /// </summary>
        public bool Cancelled { get { return false; } }
        public string Error { get; private set; }
        public string RawResult { get; private set; }
        public Texture2D Texture { get; private set; }
    }

    public class AccessToken
    {
        internal AccessToken(string tokenString)
        {
            TokenString = tokenString;
        }

        /// <summary>
        /// Null while nobody is logged in.
        /// </summary>
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }
    }

    public sealed class FB
    {
        // The local stand-in user; its token is derived from its id, so every login gives the same token.
        private const string UserId = "100000000000001";
        private const string UserName = "Local Player";

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            // The permissions are ignored and no dialog appears, unlike the SDK, which asks the
            // user to grant them; here the login always succeeds.
            PlayerLoop.Later(() =>
            {
                AccessToken.CurrentAccessToken = new AccessToken("local-fb-token-" + UserId);
                if (callback != null)
                {
                    callback(new Result(new Dictionary<string, object> { { "user_id", UserId } }));
                }
            });
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// Graph queries about the logged-in user: a path with "picture" answers a blank texture,
        /// "/me" answers the user's id and name, anything else an empty data list.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            if (callback == null)
            {
                return;
            }

            // The method and formData are ignored and no request is made, whereas the SDK sends
            // the query to the Graph API.
            string path = query.Split('?')[0];
            if (!IsLoggedIn)
            {
                callback(new Result(new Dictionary<string, object>(), "An active access token must be used to query information about the current user."));
            }
            else if (path.Contains("picture"))
            {
                callback(new Result(new Dictionary<string, object>(), null, new Texture2D()));
            }
            else if (path == "/me")
            {
                callback(new Result(new Dictionary<string, object> { { "id", UserId }, { "name", UserName } }));
            }
            else
            {
                callback(new Result(new Dictionary<string, object> { { "data", new object[0] } }));
            }
        }

        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
        {
            // No share dialog opens and every argument is ignored, unlike the SDK, which shows the
            // feed dialog first.
            if (callback != null)
            {
                callback(new Result(new Dictionary<string, object> { { "id", UserId + "_1" } }));
            }
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                // The SDK shows an invite dialog; here nothing is shown and the result always
                // reports completion.
                if (callback != null)
                {
                    callback(new Result(new Dictionary<string, object> { { "didComplete", true } }));
                }
            }
        }
    }
}
