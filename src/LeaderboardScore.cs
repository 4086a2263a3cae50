/*
 * Fills one leaderboard row: Populate writes name, score, rank and team to the labels and lights
 * at most one rank marker.
 */
using UnityEngine;

public class LeaderboardScore : MonoBehaviour
{
    public UILabel racerNameLabel;
    public UILabel scoreLabel;
    public UILabel rankLabel;
    public UILabel teamNameLabel;

    public GameObject firstPlace;
    public GameObject secondPlace;
    public GameObject thirdPlace;
    public GameObject defaultPlace;

    private int rank;
    private string scoreFormat;
    private string racerName;
    private string score;
    private string teamName;

    public void Populate(int rank, string scoreFormat, string racerName, string teamName, string score)
    {
        this.rank = rank;
        this.scoreFormat = scoreFormat;
        this.racerName = racerName;
        this.score = score;
        this.teamName = teamName;

        firstPlace.SetActive(false);
        secondPlace.SetActive(false);
        thirdPlace.SetActive(false);
        defaultPlace.SetActive(false);

        float value = 0;

        // A score that parses as a float is passed through Utility.Round to three places; other
        // text is shown as given.
        if (float.TryParse(score, out value))
        {
            score = Utility.Round(value, 3).ToString();
        }

        racerNameLabel.text = racerName;
        scoreLabel.text = score;
        rankLabel.text = rank.ToString() + ")";

        if (teamName != null && teamName != string.Empty)
        {
            teamNameLabel.text = teamName;
        }
        else
        {
            // A null or empty team name shows as "None".
            teamNameLabel.text = "None";
        }

        // Ranks 1 to 3 each get their own marker and 4 to 10 the default one. Ranks above 10 show
        // none, since all four markers were hidden above.
        if (rank == 1)
        {
            firstPlace.SetActive(true);
        }
        else if (rank == 2)
        {
            secondPlace.SetActive(true);
        }
        else if (rank == 3)
        {
            thirdPlace.SetActive(true);
        }
        else if (rank <= 10)
        {
            defaultPlace.SetActive(true);
        }
    }
}
