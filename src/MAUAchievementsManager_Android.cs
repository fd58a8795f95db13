/*
 * Connects an Android build's achievement unlocks to Google Play Games. PlatformDependentInit must
 * run first: it configures and activates the Play Games platform, then starts sign-in through
 * Unity's Social API, whose result is only logged. Each later unlock request arrives as a
 * game-side achievement name, is converted by TranslateID to the Google Play Games ID, and is sent
 * to PlayGamesPlatform.Instance. The outcome of each call is only logged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-------------------------------------------------------------------------------------------------
public class MAUAchievementsManager_Android : MAUAchievementsManager {
    private static Dictionary<string, int> achievementsDictionary;
    private static System.Action<bool> callback;

//--------------------------------------------------------------------------------
// Private methods
//--------------------------------------------------------------------------------
    public MAUAchievementsManager_Android() {
    }

//--------------------------------------------------------------------------------
    public override void PlatformDependentInit () {
        // The client config registers the two empty delegates for invitations and matches, asks
        // for no server auth code, and requests an ID token.
        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config =
            new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
                .WithInvitationDelegate(invitationDelegate)
                .WithMatchDelegate(matchDelegate)
                .RequestServerAuthCode(false)
                .RequestIdToken()
                .Build();
        // InitializeInstance has to receive the config before Activate is called, or the platform
        // starts without these settings.
        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        // Activate makes PlayGamesPlatform the active Social implementation, so the
        // Social.localUser call below goes through Google Play Games.
        GooglePlayGames.PlayGamesPlatform.Activate();
        // Authentication runs asynchronously and reports its result later through
        // ProcessAuthentication, so this method returns before sign-in is done.
        UnityEngine.Social.localUser.Authenticate(ProcessAuthentication);
    }

//--------------------------------------------------------------------------------
    private void ProcessAuthentication(bool success) {
        // The result is only logged and not stored, and _OnAchievementUnlocked does not check it
        // before calling UnlockAchievement.
        Debug.LogError("[MAUAchievementManager_Android] GameCenter authentication Success: " + success);
        
    }

//--------------------------------------------------------------------------------
    private void invitationDelegate(GooglePlayGames.BasicApi.Multiplayer.Invitation invitation, bool shouldAutoAccept) {}

//--------------------------------------------------------------------------------
    private void matchDelegate(GooglePlayGames.BasicApi.Multiplayer.TurnBasedMatch match, bool shouldAutoLaunch) {}

//--------------------------------------------------------------------------------
    //! Traduce los achievement IDs a los de Google Play Games
    private string TranslateID(string id) {
        // Each case maps one game-side name to one Google Play Games ID. The number in the name
        // matches the number in the returned string, so "Achievement7" returns the seventh entry.
        // Matching is exact and case-sensitive.
        switch (id) {
            case "Achievement1":
                return "YOUR_ACHIEVEMENT_ID_1";
            case "Achievement2":
                return "YOUR_ACHIEVEMENT_ID_2";
            case "Achievement3":
                return "YOUR_ACHIEVEMENT_ID_3";
            case "Achievement4":
                return "YOUR_ACHIEVEMENT_ID_4";
            case "Achievement5":
                return "YOUR_ACHIEVEMENT_ID_5";
            case "Achievement6":
                return "YOUR_ACHIEVEMENT_ID_6";
            case "Achievement7":
                return "YOUR_ACHIEVEMENT_ID_7";
            case "Achievement8":
                return "YOUR_ACHIEVEMENT_ID_8";
            case "Achievement9":
                return "YOUR_ACHIEVEMENT_ID_9";
            case "Achievement10":
                return "YOUR_ACHIEVEMENT_ID_10";
            case "Achievement11":
                return "YOUR_ACHIEVEMENT_ID_11";
            case "Achievement12":
                return "YOUR_ACHIEVEMENT_ID_12";
            case "Achievement13":
                return "YOUR_ACHIEVEMENT_ID_13";
            case "Achievement14":
                return "YOUR_ACHIEVEMENT_ID_14";
            case "Achievement15":
                return "YOUR_ACHIEVEMENT_ID_15";
            case "Achievement16":
                return "YOUR_ACHIEVEMENT_ID_16";
            case "Achievement17":
                return "YOUR_ACHIEVEMENT_ID_17";
            case "Achievement18":
                return "YOUR_ACHIEVEMENT_ID_18";
            case "Achievement19":
                return "YOUR_ACHIEVEMENT_ID_19";
            case "Achievement20":
                return "YOUR_ACHIEVEMENT_ID_20";
            case "Achievement21":
                return "YOUR_ACHIEVEMENT_ID_21";
            case "Achievement22":
                return "YOUR_ACHIEVEMENT_ID_22";
            case "Achievement23":
                return "YOUR_ACHIEVEMENT_ID_23";
            case "Achievement24":
                return "YOUR_ACHIEVEMENT_ID_24";
            case "Achievement25":
                return "YOUR_ACHIEVEMENT_ID_25";
            case "Achievement26":
                return "YOUR_ACHIEVEMENT_ID_26";
            case "Achievement27":
                return "YOUR_ACHIEVEMENT_ID_27";
            case "Achievement28":
                return "YOUR_ACHIEVEMENT_ID_28";
            case "Achievement29":
                return "YOUR_ACHIEVEMENT_ID_29";
            case "Achievement30":
                return "YOUR_ACHIEVEMENT_ID_30";
            case "Achievement31":
                return "YOUR_ACHIEVEMENT_ID_31";
            case "Achievement32":
                return "YOUR_ACHIEVEMENT_ID_32";
            case "Achievement33":
                return "YOUR_ACHIEVEMENT_ID_33";
            case "Achievement34":
                return "YOUR_ACHIEVEMENT_ID_34";
            case "Achievement35":
                return "YOUR_ACHIEVEMENT_ID_35";
            case "Achievement36":
                return "YOUR_ACHIEVEMENT_ID_36";
        }
        // Any name not listed above ends up here, and so does a null id, since a string switch on
        // null matches no case. The method logs the name and does not throw.
        Debug.LogError("[MAUAchievementManager_Android] ID de achievement '" + id + "' no encontrado");
        // The caller still passes this empty result on to UnlockAchievement.
        return string.Empty;
    }

//--------------------------------------------------------------------------------
    internal override void _OnAchievementUnlocked(string id) {
        // This log line records the game-side name before translation.
        Debug.LogError("[MAUAchievementManager_Android] Achievement Unlocked: " + id);
        // The id needs to be translated from our index to the actual ID used when creating the achievement in Google Play Games
        GooglePlayGames.PlayGamesPlatform.Instance.UnlockAchievement(TranslateID(id),
                                    delegate(bool success) {
                                        // The platform calls this once per unlock request with its
                                        // success flag. A failure is only logged and the unlock is
                                        // not retried.
                                        Debug.LogError("[MAUAchievementManager_Android] Achievement Unlocked :: Success = " + success);
                            } );
    }

//--------------------------------------------------------------------------------
}
