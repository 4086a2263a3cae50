/*
 * Each public method passes a command name, a QUERY or UPDATE type, an optional callback and
 * name/value string pairs to Send. Send builds a CloudPost carrying the player id, the game id
 * and, when logged in, the password hash as token. It then starts a coroutine on this component
 * that posts the JSON to serviceUrl and waits for the reply. A CloudRequest reads the reply's
 * error and text, failures are logged, and the callback, if any, receives the request. Calls made
 * without a callback, such as SubmitScore, leave the reply unread by the caller.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

public class CloudManager : MonoBehaviour
{
    public GameObject waitingIcon;
    public string serviceUrl = "https://logs.example/NoLimit/Cloud/cloud.aspx";

    /// <summary>
    /// Shared by both serializations: public fields are written as well as properties, enums are
    /// written as their names, and NaN or infinite floats become named literals instead of making
    /// serialization throw.
    /// </summary>
    private static JsonSerializerOptions postOptions = new JsonSerializerOptions { IncludeFields = true, NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals, Converters = { new JsonStringEnumConverter() } };

    public void GetLeaderboards(Action<CloudRequest> callback)
    {
        Send("GetLeaderboards", CloudPostType.QUERY, callback);
    }

    public void GetLeaderboardScores(string sortOrder, int leaderboardId, Action<CloudRequest> callback)
    {
        Send("GetLeaderboardScores", CloudPostType.QUERY, callback, "Ordering", sortOrder, "LeaderboardId", leaderboardId.ToString());
    }

    public void GetLeaderboardLeader(string ordering, int leaderboardId, Action<CloudRequest> callback)
    {
        Send("GetLeaderboardLeader", CloudPostType.QUERY, callback, "Ordering", ordering, "LeaderboardId", leaderboardId.ToString());
    }

    public void SubmitRun(Timeslip timeslip, int opponentPlayerId, int raceId, int raceType, bool isBracket, int distance, string combo, Action<CloudRequest> callback)
    {
        // The timeslip is serialized separately and travels as one string value, so its JSON sits
        // nested inside the post's JSON.
        Send("SubmitRun", CloudPostType.UPDATE, callback, "OpponentPlayerId", opponentPlayerId.ToString(), "RaceId", raceId.ToString(), "RaceType", raceType.ToString(), "IsBracket", isBracket.ToString(), "Distance", distance.ToString(), "Combo", combo, "Timeslip", JsonSerializer.Serialize(timeslip, postOptions));
    }

    public void SubmitScore(int leaderboardId, long runId, float score)
    {
        // Invariant formatting keeps the decimal point fixed, so 12.5 is sent as "12.5" even where
        // the device culture would write "12,5".
        Send("SubmitScore", CloudPostType.UPDATE, null, "LeaderboardId", leaderboardId.ToString(), "RunId", runId.ToString(), "Score", score.ToString(CultureInfo.InvariantCulture));
    }

    public void SubmitBalanceSnapshot()
    {
        // When the player is not logged in, no request is made at all.
        if (GameState.LoggedIn)
        {
            Send("SubmitBalanceSnapshot", CloudPostType.UPDATE, null, "Cash", GameState.Cash.ToString(), "Gold", GameState.Gold.ToString(), "Rep", GameState.Rep.ToString(), "IsMember", GameState.IsMember.ToString());
        }
    }

    public void UpdatePlayerInfo(string name, string team, Action<CloudRequest> callback)
    {
        Send("UpdatePlayerInfo", CloudPostType.UPDATE, callback, "Name", name, "Team", team);
    }

    public void EmailExists(string email, Action<CloudRequest> callback)
    {
        Send("EmailExists", CloudPostType.QUERY, callback, "Email", email);
    }

    public void CheckLogin(string email, string name, string passwordHash, Action<CloudRequest> callback)
    {
        Send("CheckLogin", CloudPostType.QUERY, callback, "Email", email, "Name", name, "PasswordHash", passwordHash);
    }

    public void RacerNameExists(string name, Action<CloudRequest> callback)
    {
        Send("RacerNameExists", CloudPostType.QUERY, callback, "Name", name);
    }

    public void CreateNewRacer(string email, string name, string passwordHash, string team, Action<CloudRequest> callback)
    {
        Send("CreateNewRacer", CloudPostType.UPDATE, callback, "Email", email, "Name", name, "PasswordHash", passwordHash, "Team", team);
    }

    public void SubmitInstallationId(int playerId, string installationId)
    {
        Send("SubmitInstallationId", CloudPostType.UPDATE, null, "PlayerId", playerId.ToString(), "InstallationId", installationId);
    }

    void Send(string command, CloudPostType type, Action<CloudRequest> callback, params string[] data)
    {
        CloudPost post = new CloudPost();
        post.User = GameState.PlayerId.ToString();
        post.GameId = GameState.GAME_ID;
        post.Command = command;
        // Logged-out posts carry a null token.
        post.Token = GameState.LoggedIn ? GameState.PasswordHash : null;
        post.Type = type;
        post.Data = new Dictionary<string, string>();

        // Arguments are read in pairs, key then value: an odd count makes data[i + 1] go out of
        // range, and a repeated key makes Dictionary.Add throw.
        for (int i = 0; i < data.Length; i += 2)
        {
            post.Data.Add(data[i], data[i + 1]);
        }

        StartCoroutine(WaitForRequest(post, callback));
    }

    IEnumerator WaitForRequest(CloudPost post, Action<CloudRequest> callback)
    {
        CloudRequest request = new CloudRequest(post.Data);
        WWW www = new WWW(serviceUrl, Encoding.UTF8.GetBytes(JsonSerializer.Serialize(post, postOptions)));
        // Suspends the coroutine until the download completes, whether it succeeds or fails.
        yield return www;

        request.Read(www.error, www.text);
        if (request.HadError)
        {
            Debug.Log(post.Command + " failed: " + request.Error);
        }

        // The callback runs even after an error, so callers must check HadError themselves.
        if (callback != null)
        {
            callback(request);
        }
    }
}
