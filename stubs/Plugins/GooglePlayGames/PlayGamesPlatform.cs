// Stand-in of the Google Play Games plug-in, a sign-in service: it signs in to nothing and every
// achievement unlock reports failure.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform s_instance;

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get { return s_instance ?? (s_instance = new PlayGamesPlatform()); }
        }

        /// <summary>
        /// The configuration is ignored here, whereas the plug-in sets its client up from it.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            s_instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        /// <summary>
        /// This fails every time here, whereas the plug-in unlocks the achievement for a signed-in
        /// player.
        /// </summary>
        public void UnlockAchievement(string achievementId, Action<bool> callback)
        {
            Debug.Log("[PlayGamesPlatform] not signed in: unlock of '" + achievementId + "' fails");
            if (callback != null)
            {
                callback(false);
            }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public delegate void InvitationReceivedDelegate(Multiplayer.Invitation invitation, bool shouldAutoAccept);

    public delegate void MatchDelegate(Multiplayer.TurnBasedMatch match, bool shouldAutoLaunch);

    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder WithInvitationDelegate(InvitationReceivedDelegate invitationDelegate) { return this; }
            public Builder WithMatchDelegate(MatchDelegate matchDelegate) { return this; }
            public Builder RequestServerAuthCode(bool forceRefresh) { return this; }
            public Builder RequestIdToken() { return this; }
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
    }

    public class TurnBasedMatch
    {
    }
}
