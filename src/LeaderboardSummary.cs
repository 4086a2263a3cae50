/*
 * Shows one leaderboard's name and its current leader. Populate stores the board's settings, sets
 * the name label and asks the cloud manager for the leader, passing PopulateLeader as the
 * callback. That callback fills the leader label from the first response row. ShowScores later
 * hands the stored id, ordering and name back to the owning screen, so Populate must run first.
 */
using UnityEngine;

public class LeaderboardSummary : MonoBehaviour 
{
    private string name;
    private int id;
    private string ordering;
    private string scoreField;
    private string scoreFormat;
    private LeaderboardScreen mainScreen;
    public UILabel nameLabel;
    public UILabel leaderLabel;

    public void Populate(string name, int id, string ordering, string scoreField, string scoreFormat, LeaderboardScreen mainScreen) {
        this.name = name;
        this.id = id;
        this.ordering = ordering;
        this.scoreField = scoreField;
        this.scoreFormat = scoreFormat;
        this.mainScreen = mainScreen;
        
        nameLabel.text = this.name;
     
        UIController.Instance.cloudManager.GetLeaderboardLeader(ordering, id, PopulateLeader);
     
    }

    /// <summary>
    /// Reads only row 0 of the response. An error or a response with no data blanks the leader
    /// label.
    /// </summary>
    public void PopulateLeader(CloudRequest request) {
        if (!request.HadError) {
            if (request.HasData) {
                string leaderText = "Leader: " + request.Response[0]["DisplayName"].ToString();
                // If the player is on a Team
                if (request.Response[0]["TeamName"].ToString() != string.Empty) {
                    leaderText += " (" + request.Response[0]["TeamName"].ToString() + ") ";
                }

                string score = request.Response[0]["Score"].ToString();
                float convScore = 0;
                // A numeric score passes through Utility.Round with 3 before display. A score that
                // does not parse as a float is shown unchanged.
                if(float.TryParse(score, out convScore)) {
                    score = Utility.Round(convScore, 3).ToString();
                }
                leaderText += " @ " + score;
                leaderLabel.text = leaderText;
            } else {
                leaderLabel.text = string.Empty;
            }
        } else {
            leaderLabel.text = string.Empty;
        }
    }
    
    public void ShowScores() {
        mainScreen.ShowScores(id, ordering, name);
    }
}
