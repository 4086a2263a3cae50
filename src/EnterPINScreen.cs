/*
 * Drives a keypad screen whose typed text is used either as an unlock code or as a race PIN.
 * isRemote picks the mode when Done is pressed. GameLocked sets a lock that keeps Cancel from
 * closing the screen until a valid code is entered in remote mode. Entry, Backspace and Clear edit
 * the label text directly, and that text is the only stored input.
 */
using UnityEngine;

public class EnterPINScreen : MonoBehaviour
{
    public static EnterPINScreen Instance;

    public UILabel current;
    public UILabel message;
    public bool isRemote;

    /// <summary>
    /// Set by GameLocked and cleared only by a valid code in remote mode; while true, Cancel does
    /// nothing.
    /// </summary>
    bool locked;

    void Awake()
    {
        Instance = this;
    }

    public void OnEnable()
    {
        current.text = string.Empty;
        message.text = string.Empty;
    }

    public void GameLocked()
    {
        locked = true;
        UIController.Instance.enterCode.SetActive(true);
        message.text = "Enter your unlock code";
    }

    public void Backspace()
    {
        if (current.text.Length > 0)
        {
            current.text = current.text.Substring(0, current.text.Length - 1);
        }
    }

    public void Clear()
    {
        current.text = string.Empty;
    }

    public void Entry(string character)
    {
        // Caps input at ten characters; further taps are dropped.
        if (current.text.Length == 10)
        {
            return;
        }

        current.text = current.text + character;
    }

    public void Done()
    {
        if (current.text == string.Empty)
        {
            return;
        }

        if (isRemote)
        {
            if (LicenceCheck.IsValid(current.text))
            {
                DataStore.SetInt("BUL", 1);
                locked = false;
                isRemote = false;
                UIController.Instance.enterCode.SetActive(false);
            }
            else
            {
                current.text = string.Empty;
                message.text = "That code is not valid";
            }
            return;
        }

        MultiplayerManager.Instance.raceToJoinPIN = current.text;
        if (MultiplayerManager.Instance.JoinRaceByPIN())
        {
            UIController.Instance.enterCode.SetActive(false);
        }
        else
        {
            current.text = string.Empty;
            message.text = "No race found with that PIN";
        }
    }

    public void Cancel()
    {
        if (!locked)
        {
            isRemote = false;
            UIController.Instance.enterCode.SetActive(false);
        }
    }
}
