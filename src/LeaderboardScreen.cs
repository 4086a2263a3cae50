/*
 * Shows leaderboards fetched through UIController's cloudManager, then the scores of a chosen
 * board. OnEnable hides both panels and calls LoadLeaderboards, which fetches the list only if it
 * was never loaded or is over 60 s old; otherwise it shows the rows already built.
 * LeaderboardsLoaded stores the result and rebuilds the summary rows, each of which is given this
 * screen. ShowScores then either fetches a board's scores or reuses scoreCache, and ShowScoresList
 * rebuilds the score rows.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class LeaderboardScreen : MonoBehaviour
{
    public GameObject leaderboardSummary;
    public GameObject leaderboardScore;
    public GameObject leaderboardsMain;
    public GameObject scoresMain;
    public GameObject waitingIcon;
    public UIGrid leaderboardsGrid;
    public UIGrid scoresGrid;

    public UILabel title;

    public GameObject backButton;

    /// <summary>
    /// Time.time of the last successful list load. 0 means never loaded, and the value also dates
    /// the score cache.
    /// </summary>
    private float leaderboardsLoadedTime = 0;

    private Dictionary<string, object>[] leaderboards = new Dictionary <string, object>[0];
    /// <summary>
    /// Scores keyed by leaderboard id as a string; HandleScoresResult adds each board once.
    /// </summary>
    private Dictionary<string, Dictionary<string, object>[]> scoreCache = new Dictionary<string,Dictionary<string, object>[]>();
    private Dictionary<int, GameObject> leaderboardEntries = new Dictionary<int,GameObject>();
    private Dictionary<int, GameObject> scoreEntries = new Dictionary<int, GameObject>();

    void OnEnable()
    {
        leaderboardsMain.SetActive(false);
        scoresMain.SetActive(false);
        backButton.SetActive(false);

        LoadLeaderboards();

        title.text = "Leaderboards";
    }

    void LoadLeaderboards()
    {
        if (Time.time - leaderboardsLoadedTime > 60 || leaderboardsLoadedTime == 0)
        {
            waitingIcon.SetActive(true);
            UIController.Instance.cloudManager.GetLeaderboards(LeaderboardsLoaded);
        }
        else
        {
            ShowLeaderboards(false);
            Debug.Log("Not time to load leaderboards yet");
        }
    }

    void LeaderboardsLoaded(CloudRequest response)
    {
        waitingIcon.SetActive(false);        

        if (!response.HadError)
        {
            // Stamped only on success, so after an error the next enable fetches again.
            leaderboardsLoadedTime = Time.time;

            if (response.HasData)
            {
                Debug.Log("Got leaderboards: " + response.Response.Count());
                leaderboards = response.Response;

                ShowLeaderboards(true);
            }
        }
        else
        {
            Debug.Log("Error loading leaderboards: " + response.Error);
        }
    }

    public void ShowLeaderboards()
    {
        ShowLeaderboards(false);
    }

    public void ShowLeaderboards(bool refresh)
    {
        title.text = "Leaderboards";

        if (refresh)
        {
            foreach (Transform entry in leaderboardsGrid.transform)
            {
                Destroy(entry.gameObject);
            }

            for (int i = 1; i <= leaderboards.Count(); i++)
            {
                     var leaderboardData = leaderboards[i - 1];

                     // A board is shown only when its ListOrder equals its 1-based position in the
                     // response, so the second entry needs ListOrder 2; any other entry is
                     // skipped.
                     if (int.Parse(leaderboardData["ListOrder"].ToString()) == i)
                     {
                         GameObject leaderboardEntry = (GameObject)Instantiate(leaderboardSummary);
                         leaderboardEntry.transform.parent = leaderboardsGrid.transform;
                         leaderboardEntry.transform.localScale = new Vector3(1, 1, 1);
                         leaderboardEntry.transform.localPosition = Vector3.zero;
                         leaderboardEntry.SetActive(true);
                         LeaderboardSummary currentSummary = leaderboardEntry.GetComponent<LeaderboardSummary>();
                         currentSummary.Populate(leaderboardData["Name"].ToString(), int.Parse(leaderboardData["LeaderboardId"].ToString()), leaderboardData["Ordering"].ToString(), leaderboardData["ScoreField"].ToString(), leaderboardData["ScoreFormat"].ToString(), this);
                     }
            }
        }

        leaderboardsGrid.repositionNow = true;

        leaderboardsMain.SetActive(true);
        scoresMain.SetActive(false);
        backButton.SetActive(false);
    }

    public void ShowScores(int leaderboardId, string sortOrder, string leaderboardName)
    {
        Debug.Log("Showing scores for: " + leaderboardId);
        title.text = leaderboardName;
        leaderboardsMain.SetActive(false);

        // Cached scores are reused only while the board list is under 60 s old; the cache entry's
        // own age is not tracked.
        if (Time.time - leaderboardsLoadedTime > 60 || leaderboardsLoadedTime == 0 || !scoreCache.ContainsKey(leaderboardId.ToString()))
        {
            waitingIcon.SetActive(true);
            UIController.Instance.cloudManager.GetLeaderboardScores(sortOrder, leaderboardId, HandleScoresResult);
        }
        else
        {
            ShowScoresList(scoreCache[leaderboardId.ToString()]);
        }
    }

    public void ShowScoresList(Dictionary<string, object>[] scores)
    {
        foreach (Transform entry in scoresGrid.transform)
        {
            Destroy(entry.gameObject);
        }

        for (int i = 1; i <= scores.Count(); i++)
        {
            var scoreData = scores[i - 1];

            GameObject leaderboardEntry = (GameObject)Instantiate(leaderboardScore);
            leaderboardEntry.transform.parent = scoresGrid.transform;
            leaderboardEntry.transform.localScale = new Vector3(1, 1, 1);
            leaderboardEntry.transform.localPosition = Vector3.zero;

            leaderboardEntry.SetActive(true);
            LeaderboardScore currentScore = leaderboardEntry.GetComponent<LeaderboardScore>();
            // Rank comes from position in the response, so scores must arrive already sorted; the
            // third entry shows as rank 3.
            currentScore.Populate(i, "0.000", scoreData["DisplayName"].ToString(), scoreData["TeamName"].ToString(), scoreData["Score"].ToString());
        }

        scoresGrid.repositionNow = true;

        scoresMain.SetActive(true);
            backButton.SetActive(true);

            waitingIcon.SetActive(false);
    }

    public void HandleScoresResult(CloudRequest request)
    {
        if (!request.HadError)
        {
            ShowScoresList(request.Response);

            // RequestData[1] has to hold the leaderboard id so that the key matches
            // leaderboardId.ToString() in ShowScores. An existing entry is not replaced, so a
            // refetch displays the new scores but leaves the older ones cached.
            if (!scoreCache.ContainsKey(request.RequestData[1].Value.ToString()))
            {
                scoreCache.Add(request.RequestData[1].Value.ToString(), request.Response);
            }
        }
        else if (request.HadError)
        {
            Debug.Log("Couldn't get scores: " + request.Error);
            // On failure the back button is still shown so the player can return to the board
            // list.
            backButton.SetActive(true);
            waitingIcon.SetActive(false);
        }
        else
        {
            Debug.Log("Couldn't get scores - No data");
        }
    }
}
