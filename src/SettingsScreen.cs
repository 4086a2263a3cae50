/*
 * Runs the account and settings form. Submit validates the fields, then updates name and team for
 * a logged-in player or, for a guest, chains cloud callbacks: email lookup, then login if the
 * email exists, or racer-name checks and account creation if not, both ending in SaveFormToMemory,
 * which stores the account in GameState and redraws the form. The revert flag and the stripped
 * email and name carry state between these steps, and the waiting icon shown before a request is
 * hidden at each branch's end. Toggle and quality buttons store a setting and repaint through
 * LoadSettings.
 */
using UnityEngine;

public class SettingsScreen : MonoBehaviour {

    public UIButton low;
    public UIButton medium;
    public UIButton high;
    
    public UILabel racerName;
    public UILabel password;
    public UILabel passwordConfirm;
    public UILabel email;
    public UILabel teamName;

    public UIButton enableGooglePlay;
    public UIButton disableGooglePlay;
    public UIButton enableSound;
    public UIButton disableSound;
    public UIButton enableErrorLogging;
    public UIButton disableErrorLogging;
    public UIButton enableVideoAds;
    public UIButton disableVideoAds;
    public UIButton logout;

    public UIInput emailInput;
    public UIInput passwordInput;
    public UIInput passwordConfirmInput;

    public UILabel loginLabel;

    public CloudManager cloudManager;
    public Collider inputCollider;

    public GameObject googlePlay;

    /// <summary>
    /// Set by RacerNameChanged when the chosen name fails a local rule or is taken; while set, the
    /// callbacks stop the chain instead of creating an account.
    /// </summary>
    private bool revert = false;
    private bool revertEmail = false;
    /// <summary>
    /// True once CheckLogin succeeds, so SaveFormToMemory shows the login message instead of the
    /// account-created one; reset after each save.
    /// </summary>
    private bool accountExisted = false;
    private string previousName = "Guest";
    private string racerNameTemp = string.Empty;
    private string emailTemp = string.Empty;
    private string previousEmail = "[enter your email]";

    void Start ()
    {
        string name = GameState.RacerName;

        googlePlay.SetActive(false);
        inputCollider.enabled = true;
	}

    /// <summary>
    /// Branches on PlayerId: nonzero means logged in, so the form loads stored values and greys out
    /// and disables the email and password inputs, leaving name and team editable; zero resets the
    /// fields to guest placeholders.
    /// </summary>
    public void InitiateForm()
    {
        if(GameState.PlayerId != 0)
        {
            loginLabel.text = "Save";
            logout.gameObject.SetActive(true);
            LoadSettings();
            passwordInput.UpdateLabel();
            passwordConfirmInput.UpdateLabel();
            emailInput.label.color = new Color(0.5f, 0.5f, 0.5f);
            passwordInput.label.color = new Color(0.5f, 0.5f, 0.5f);
            passwordConfirmInput.label.color = new Color(0.5f, 0.5f, 0.5f);
            emailInput.enabled = false;
            passwordInput.enabled = false;
            passwordConfirmInput.enabled = false;
        }
        else
        {
            emailInput.enabled = true;
            passwordInput.enabled = true;
            passwordConfirmInput.enabled = true;

            loginLabel.text = "Login";
            logout.gameObject.SetActive(false);
            emailInput.label.color = new Color(1f, 1f, 1f);
            passwordInput.label.color = new Color(1f, 1f, 1f);
            passwordConfirmInput.label.color = new Color(1f, 1f, 1f);
            email.text = "[enter your email]";
            password.text = string.Empty;
            passwordConfirm.text = string.Empty;
            racerName.text = "Guest";
        }
    }

    void OnEnable()
    {
        InitiateForm();
    }

    public void Logout ()
    {
        // Zeroing PlayerId makes the InitiateForm call below take the guest branch.
        GameState.PlayerId = 0;
        GameState.Email = null;
        GameState.Password = null;

        InitiateForm();

        UIController.Instance.PopMessage("You're now logged out. Remember, you must be logged in to be on the leaderboards, and you can't have a custom racer name while logged out!");
    }

    public void SubmitForm()
    {
        // Both flags are cleared so a rejection from an earlier attempt doesn't stop this one.
        revert = false;
        revertEmail = false;
        ValidateForm();
    }

    /// <summary>
    /// Checks run in order and the first failure shows its message and returns, so one problem is
    /// reported per submit; a logged-in player passes the password checks because LoadSettings
    /// filled both fields from the stored password.
    /// </summary>
    public void ValidateForm ()
    {
        email.text = email.text.Trim();
        password.text = password.text.Trim();
        passwordConfirm.text = passwordConfirm.text.Trim();
        racerName.text = racerName.text.Trim();
        teamName.text = teamName.text.Trim();

        if (!PasswordsMatch())
        {
            UIController.Instance.PopMessage("Passwords do not match.");
            return;
        }

        if (password.text.Length < 5)
        {
            UIController.Instance.PopMessage("Passwords must be at least 5 characters long.");
            return;
        }

        if(racerName.text.Length < 4)
        {
            UIController.Instance.PopMessage("Racer name must be at least 4 characters long.");
            return;
        }

        if(!Utility.IsValidEmail(email.text))
        {
            UIController.Instance.PopMessage("Email is invalid.");
            return;
        }

        if(racerName.text.ToUpper() == "GUEST")
        {
            UIController.Instance.PopMessage("Please choose a unique Racer Name");
            return;
        }

        // A team name of exactly 10 characters is accepted; 11 or more is rejected.
        if (teamName.text.Length > 10)
        {
            UIController.Instance.PopMessage("Team name must be less than 10 characters long.");
            return;
        }

        if (Utility.HasBadWords(racerName.text))
        {
            UIController.Instance.PopMessage("Racer Name cannot contain bad words.");
            return;
        }

        // Logged-in players only push name and team; guests go through the email lookup to log in
        // or sign up.
        if(GameState.PlayerId != 0)
        {
            cloudManager.waitingIcon.SetActive(true);
            cloudManager.UpdatePlayerInfo(racerName.text, teamName.text, UpdatedPlayerInfo);
        }
        else
        {
            emailTemp = email.text.Replace("|", "");
            cloudManager.waitingIcon.SetActive(true);
            cloudManager.EmailExists(emailTemp, EmailExistsResult);
        }
    }

    public void UpdatedPlayerInfo(CloudRequest response)
    {
        // Name and team reach GameState only after the server accepted them, so a failed update
        // leaves local values unchanged.
        if(!response.HadError)
        {
            UIController.Instance.PopMessage("Information updated.");

            // Save racer name locally if it saved on the server
            SaveRacerAndTeamName();
        }
        else
        {
            UIController.Instance.PopMessage("Error saving information.");
            Debug.Log(response.Error);
        }

        cloudManager.waitingIcon.SetActive(false);
    }

    /// <summary>
    /// Stores the stripped email and flags revertEmail when it fails validation.
    /// </summary>
    public void EmailChanged()
    {
        revertEmail = false;
        emailTemp = email.text.Replace("|", "");
        previousName = GameState.RacerName;
        if (!Utility.IsValidEmail(emailTemp))
        {
            UIController.Instance.PopMessage("Email is invalid.");
            revertEmail = true;
        }
    }

    public void EmailExistsResult(CloudRequest response)
    {
        // An existing email means a login attempt, so the typed name and the MD5 of the password
        // are checked against it; otherwise the name is validated and checked for sign-up.
        if (!revert && response.HasData)
        {
            cloudManager.CheckLogin(email.text, racerName.text, Utility.MD5(password.text), LoginResponse);
        }
        else if(!revert)
        {
            // Check if name is good
            RacerNameChanged();
        }
        else
        {
            email.text = previousEmail;
            cloudManager.waitingIcon.SetActive(false);
        }
    }

    public void LoginResponse(CloudRequest response)
    {
        // Any data back counts as a correct login; no data means the email belongs to an account
        // with other credentials.
        if(response.HasData) // success
        {
            accountExisted = true; // for displaying proper login message on login
            SaveFormToMemory(response);
        }
        else
        {
            accountExisted = false;
            UIController.Instance.PopMessage("Email already exists! Pick another, or enter the correct password and Racer Name for it.");
            cloudManager.waitingIcon.SetActive(false);
        }
    }

    public void PasswordChanged()
    {
        if (!PasswordsMatch())
        {
            UIController.Instance.PopMessage("Passwords do not match.");
        }
    }

    public bool PasswordsMatch()
    {
        return password.text == passwordConfirm.text;
    }

    /// <summary>
    /// Even when a local rule fails the server is still queried, but revert is set so
    /// RacerNameExistsResult won't create the account; e.g. "Bob" has 3 characters, fails the
    /// length rule, and the chain ends by hiding the waiting icon.
    /// </summary>
    public void RacerNameChanged()
    {
        revert = false;
        racerNameTemp = racerName.text.Replace("|", "");
        previousName = GameState.RacerName;
        if (Utility.HasBadWords(racerNameTemp))
        {
            UIController.Instance.PopMessage("Name must not contain bad words.");
            revert = true;
        }
        else if(racerNameTemp.Length < 4)
        {
            UIController.Instance.PopMessage("Name must be more than 4 characters long.");
            revert = true;
        }
        else if(racerNameTemp.Length > 20)
        {
            UIController.Instance.PopMessage("Name must be less than 20 characters long.");
            revert = true;
        } else if(racerNameTemp.ToUpper()=="GUEST")
        {
            UIController.Instance.PopMessage("Please pick a unique Racer Name.");
            revert = true;
        }

        cloudManager.RacerNameExists(racerNameTemp, RacerNameExistsResult);
    }

    /// <summary>
    /// A taken name sets revert, which then routes into the else branch; only a free name with no
    /// earlier failure creates the racer, with SaveFormToMemory as its callback.
    /// </summary>
    public void RacerNameExistsResult(CloudRequest response)
    {
        if (!revert && response.HasData)
        {
            revert = true;
            UIController.Instance.PopMessage("Racer name already exists! Pick another, or enter the correct password and email for it.");
            cloudManager.waitingIcon.SetActive(false);
        }
        if(!revert)
        {
            cloudManager.CreateNewRacer(emailTemp, racerNameTemp, Utility.MD5(password.text), teamName.text, SaveFormToMemory);
        }
        else
        {
            cloudManager.waitingIcon.SetActive(false);
        }
        
    }

    public void SaveRacerAndTeamName()
    {
        GameState.RacerName = racerName.text;
        GameState.TeamName = teamName.text;
    }

    /// <summary>
    /// Shared end of login and sign-up; success needs data whose first row has a PlayerId, parsed
    /// from its string form. Afterwards InitiateForm sees the nonzero id and switches the form to
    /// its logged-in layout.
    /// </summary>
    public void SaveFormToMemory(CloudRequest response)
    {
        if (response.HasData && response.Response[0].ContainsKey("PlayerId"))
        {
            GameState.PlayerId = int.Parse(response.Response[0]["PlayerId"].ToString());
            GameState.Email = emailTemp;
            GameState.RacerName = racerName.text;
            GameState.Password = password.text;
            GameState.TeamName = teamName.text;

            if (accountExisted)
            {
                UIController.Instance.PopMessage("You're now logged in! Have fun racing!");
                cloudManager.SubmitInstallationId(GameState.PlayerId, GameState.InstallationId);
            }
            else
            {
                UIController.Instance.PopMessage("Account created! Have fun racing!");
                cloudManager.SubmitInstallationId(GameState.PlayerId, GameState.InstallationId);
            }

            accountExisted = false;
            InitiateForm();
        }
        else{
            UIController.Instance.PopMessage("Had an error saving user data");
            Debug.Log(response.Error);
        }

        cloudManager.waitingIcon.SetActive(false);
    }

    /// <summary>
    /// Each toggle writes its setting and then LoadSettings repaints every button pair from
    /// GameState, so the pair shows the stored value.
    /// </summary>
    public void EnableErrorLogging()
    {
        GameState.EnableErrorLogging = true;
        LoadSettings();
    }

    public void DisableErrorLogging()
    {
        GameState.EnableErrorLogging = false;
        LoadSettings();
    }
    

    public void EnableSound()
    {
        GameState.EnableSound = true;
        LoadSettings();
    }

    public void DisableSound()
    {
        GameState.EnableSound = false;
        LoadSettings();
    }

    public void EnableVideoAds()
    {
        LoadSettings();
    }

    public void DisableVideoAds()
    {
        LoadSettings();
    }

    public void EnableGooglePlay()
    {
        GameState.EnableGooglePlay = true;
        LoadSettings();
    }

    public void DisableGooglePlay()
    {
        GameState.EnableGooglePlay = false;
        LoadSettings();
    }

    /// <summary>
    /// Quality is stored under GraphicsQuality as 1 low, 2 medium, 3 high.
    /// </summary>
    public void ChooseLow()
    {
        DataStore.SetInt("GraphicsQuality", 1);
        LoadSettings();
    }

    public void ChooseMedium()
    {
        DataStore.SetInt("GraphicsQuality", 2);
        LoadSettings();
    }

    public void ChooseHigh()
    {
        DataStore.SetInt("GraphicsQuality", 3);
        LoadSettings();
    }

    /// <summary>
    /// Rebuilds every control from stored state: clears all three quality buttons, then lights the
    /// one matching the stored level, defaulting to 2; a stored value outside 1 to 3 leaves all
    /// three off.
    /// </summary>
    void LoadSettings()
    {
        UIUtility.SetState(low, false);
        UIUtility.SetState(medium, false);
        UIUtility.SetState(high, false);

        racerName.text = GameState.RacerName;
        teamName.text = GameState.TeamName;
        if(GameState.Email != string.Empty)
        {
            email.text = GameState.Email;
        }
        
        // Copying the password into both fields keeps PasswordsMatch true for a logged-in
        // resubmit.
        if(GameState.Password != null)
        {
            password.text = GameState.Password;
            passwordConfirm.text = GameState.Password;
        }

        UIUtility.SetState(enableGooglePlay, GameState.EnableGooglePlay);
        UIUtility.SetState(disableGooglePlay, !GameState.EnableGooglePlay);
        UIUtility.SetState(enableSound, GameState.EnableSound);
        UIUtility.SetState(disableSound, !GameState.EnableSound);
        UIUtility.SetState(enableErrorLogging, GameState.EnableErrorLogging);
        UIUtility.SetState(disableErrorLogging, !GameState.EnableErrorLogging);
        UIUtility.SetState(enableVideoAds, GameState.EnableVideoAds);
        UIUtility.SetState(disableVideoAds, !GameState.EnableVideoAds);

        switch (DataStore.GetInt("GraphicsQuality", 2))
        {
            case 1:
                UIUtility.SetState(low, true);
                break;
            case 2:
                UIUtility.SetState(medium, true);
                break;
            case 3:
                UIUtility.SetState(high, true);
                break;
        }

        
    }

	void Update () {
	
	}
}
