// Stand-in for the Android Native plugin's Google Play Games services: sign-in, scores, achievements, UIs, saved games.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayConnectionResult
{
    readonly bool success;
    public GooglePlayConnectionResult(bool success) { this.success = success; }
    public bool IsSuccess { get { return success; } }
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
    // Sent once each sign-in attempt ends.
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

    internal static bool connected;
    internal static bool signInSucceeds = true;

    public bool IsConnected { get { return connected; } }

    // Signs in at once with the result the host set (Host.GoogleSignInSucceeds) and reports it; the game shows UIs right after.
    public void Connect()
    {
        if (connected) return;
        connected = signInSucceeds;
        Action<GooglePlayConnectionResult> handler = ActionConnectionResultReceived;
        if (handler != null) handler(new GooglePlayConnectionResult(connected));
    }

    // The plugin's older lower-case name of Connect.
    public void connect() { Connect(); }

    internal static void HostReset() { ActionConnectionResultReceived = null; connected = false; signInSucceeds = true; }
}

// Calls made while not signed in are dropped, as the Play services drop them.
public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
    internal static readonly List<KeyValuePair<string, long>> scores = new List<KeyValuePair<string, long>>();
    internal static readonly List<string> unlocked = new List<string>();
    internal static readonly Dictionary<string, int> steps = new Dictionary<string, int>();
    internal static readonly List<string> shownUIs = new List<string>();

    static bool SignedIn { get { return GooglePlayConnection.connected; } }

    public void SubmitScoreById(string leaderboardId, long score)
    {
        if (SignedIn) scores.Add(new KeyValuePair<string, long>(leaderboardId, score));
    }

    public void UnlockAchievementById(string achievementId)
    {
        if (SignedIn) unlocked.Add(achievementId);
    }

    public void IncrementAchievementById(string achievementId, int numsteps)
    {
        if (!SignedIn) return;
        int had;
        steps.TryGetValue(achievementId, out had);
        steps[achievementId] = had + numsteps;
    }

    public void ShowAchievementsUI()
    {
        if (SignedIn) shownUIs.Add("Achievements");
    }

    public void ShowLeaderBoardsUI()
    {
        if (SignedIn) shownUIs.Add("LeaderBoards");
    }

    public void ShowLeaderBoardById(string leaderboardId)
    {
        if (SignedIn) shownUIs.Add("LeaderBoard:" + leaderboardId);
    }

    internal static void HostReset() { scores.Clear(); unlocked.Clear(); steps.Clear(); shownUIs.Clear(); }
}

public class GP_SpanshotLoadResult
{
}

public class GooglePlaySavedGamesManager : SA_Singleton<GooglePlaySavedGamesManager>
{
    // Sent when a snapshot save ends; the game never saves to the cloud, so nothing sends it here.
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;

    internal static void HostReset() { ActionGameSaveResult = null; }
}

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Whether a Google Play sign-in succeeds (default true).</summary>
        public static bool GoogleSignInSucceeds { get { return GooglePlayConnection.signInSucceeds; } set { GooglePlayConnection.signInSucceeds = value; } }
        /// <summary>Scores submitted while signed in, as (leaderboard id, score), in order.</summary>
        public static IReadOnlyList<KeyValuePair<string, long>> GooglePlayScores { get { return GooglePlayManager.scores; } }
        /// <summary>Every achievement unlock made while signed in, in order (repeats included).</summary>
        public static IReadOnlyList<string> GooglePlayUnlockedAchievements { get { return GooglePlayManager.unlocked; } }
        /// <summary>Steps added to incremental achievements while signed in, by achievement id.</summary>
        public static IReadOnlyDictionary<string, int> GooglePlayAchievementSteps { get { return GooglePlayManager.steps; } }
        /// <summary>Google Play UIs shown: "Achievements", "LeaderBoards" or "LeaderBoard:" + id.</summary>
        public static IReadOnlyList<string> GooglePlayShownUIs { get { return GooglePlayManager.shownUIs; } }
    }
}
