// Stands in for the Google Play Games plugin for Unity 0.9.x (GooglePlayGames, GooglePlayGames.BasicApi): a plain
// sign-in service with one local stand-in player, answering through UnityEngine.Social once activated. The sign-in
// answers on the next frame, as the plugin does; other callbacks run at once, before the call returns.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder RequireGooglePlus()
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        // The local stand-in player; its token is derived from its id, so every sign-in gives the same token.
        internal const string PlayerId = "g01234567890123456789";
        internal const string PlayerName = "Local Player";

        private static PlayGamesPlatform _instance;

        private readonly PlayGamesLocalUser _localUser;
        private bool _authenticated;
        private Texture2D _image;

        private PlayGamesPlatform()
        {
            _localUser = new PlayGamesLocalUser(this);
        }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PlayGamesPlatform();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Only the first call makes the instance; later ones keep it and its sign-in.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (_instance == null)
            {
                _instance = new PlayGamesPlatform();
            }
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return _localUser; }
        }

        internal bool IsAuthenticated
        {
            get { return _authenticated; }
        }

        internal Texture2D Image
        {
            get { return _image; }
        }

        internal void Authenticate(Action<bool> callback)
        {
            PlayerLoop.Later(() =>
            {
                _authenticated = true;
                _image = new Texture2D();
                callback(true);
            });
        }

        /// <summary>
        /// Null until the player has signed in.
        /// </summary>
        public string GetAccessToken()
        {
            return _authenticated ? "local-gpg-token-" + PlayerId : null;
        }

        public void SignOut()
        {
            _authenticated = false;
            _image = null;
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("PlayGames ReportProgress " + achievementID + " " + progress);
            callback(_authenticated);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("PlayGames ShowAchievementsUI");
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("PlayGames ShowLeaderboardUI");
        }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        private readonly PlayGamesPlatform _platform;

        /// <summary>
        /// Every local user of a platform shows that platform's sign-in.
        /// </summary>
        public PlayGamesLocalUser(PlayGamesPlatform plaf)
        {
            _platform = plaf;
        }

        public void Authenticate(Action<bool> callback)
        {
            _platform.Authenticate(callback);
        }

        public bool authenticated
        {
            get { return _platform.IsAuthenticated; }
        }

        public string id
        {
            get { return authenticated ? PlayGamesPlatform.PlayerId : string.Empty; }
        }

        public string userName
        {
            get { return authenticated ? PlayGamesPlatform.PlayerName : string.Empty; }
        }

        public Texture2D image
        {
            get { return _platform.Image; }
        }
    }
}
