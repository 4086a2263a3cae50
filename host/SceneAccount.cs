// The Settings screen (the account form, its buttons and toggles) and the Leaderboards screen (the
// boards with their leaders, a board's scores), both served by CloudManager.
using UnityEngine;
using static Wiring;

public static partial class Scene
{
    /// <summary>
    /// Each reference below is a new child made by Child, Field or Button under the given screen
    /// object and named as shown, then stored in the screen component's field, so the two screens
    /// are complete before any other wiring sees them.
    /// </summary>
    static void BuildAccount(GameObject settings, GameObject leaderboards)
    {
        SettingsScreen form = settings.AddComponent<SettingsScreen>();
        form.racerName = Field(settings, "RacerName");
        form.email = Field(settings, "Email");
        form.password = Field(settings, "Password");
        form.passwordConfirm = Field(settings, "PasswordConfirm");
        form.teamName = Field(settings, "TeamName");
        // Field puts the UIInput on the label's own GameObject, so each input is read back from
        // that label object instead of from a separate child.
        form.emailInput = form.email.GetComponent<UIInput>();
        form.passwordInput = form.password.GetComponent<UIInput>();
        form.passwordConfirmInput = form.passwordConfirm.GetComponent<UIInput>();
        form.loginLabel = Child<UILabel>(settings, "Login");
        form.logout = Button(settings, "Logout", "Logout");
        // The three quality buttons sit under one Graphics child rather than directly under the
        // settings object.
        GameObject graphics = Child(settings, "Graphics");
        form.low = Button(graphics, "Low", "Low");
        form.medium = Button(graphics, "Medium", "Medium");
        form.high = Button(graphics, "High", "High");
        // Each name selects the public fields "enable" + name and "disable" + name by reflection.
        // For example, "Sound" stores the On and Off buttons of the Sound child in enableSound and
        // disableSound. Type.GetField returns null when no public field matches, so a name added
        // here needs both fields on SettingsScreen, or SetValue throws.
        foreach (string toggle in new[] { "Sound", "ErrorLogging", "GooglePlay", "VideoAds" })
        {
            GameObject group = Child(settings, toggle);
            typeof(SettingsScreen).GetField("enable" + toggle).SetValue(form, Button(group, "On", "On"));
            typeof(SettingsScreen).GetField("disable" + toggle).SetValue(form, Button(group, "Off", "Off"));
        }

        LeaderboardScreen boards = leaderboards.AddComponent<LeaderboardScreen>();
        boards.title = Child<UILabel>(leaderboards, "Title");
        boards.leaderboardsMain = Child(leaderboards, "Boards");
        boards.leaderboardsGrid = Child<UIGrid>(boards.leaderboardsMain, "Grid");
        boards.scoresMain = Child(leaderboards, "Scores");
        boards.scoresGrid = Child<UIGrid>(boards.scoresMain, "Grid");
        boards.backButton = Button(leaderboards, "Back", "Back").gameObject;
        // Board is created inactive with its LeaderboardSummary and two labels as children; the
        // Score object below is built the same way.
        boards.leaderboardSummary = Child(leaderboards, "Board", false);
        LeaderboardSummary summary = boards.leaderboardSummary.AddComponent<LeaderboardSummary>();
        summary.nameLabel = Child<UILabel>(boards.leaderboardSummary, "Name");
        summary.leaderLabel = Child<UILabel>(boards.leaderboardSummary, "Leader");
        boards.leaderboardScore = Child(leaderboards, "Score", false);
        LeaderboardScore score = boards.leaderboardScore.AddComponent<LeaderboardScore>();
        score.rankLabel = Child<UILabel>(boards.leaderboardScore, "Rank");
        score.racerNameLabel = Child<UILabel>(boards.leaderboardScore, "Racer");
        score.teamNameLabel = Child<UILabel>(boards.leaderboardScore, "Team");
        score.scoreLabel = Child<UILabel>(boards.leaderboardScore, "Score");
    }

    // A form field: the input and the label that shows what was typed.
    static UILabel Field(GameObject parent, string name)
    {
        UILabel label = Child<UILabel>(parent, name);
        // The UIInput goes on the same object as the label, and its label points back at it, so
        // typed text is shown by that label.
        label.gameObject.AddComponent<UIInput>().label = label;
        return label;
    }

    // A button whose text is its widget: the colour of its state shows on it.
    static UIButton Button(GameObject parent, string name, string text)
    {
        // The UIButton is added to the label's own GameObject, not to a child, so the button and
        // its text are one widget.
        return Label(parent, name, text).gameObject.AddComponent<UIButton>();
    }
}
