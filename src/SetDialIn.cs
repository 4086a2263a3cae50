/*
 * Keypad for a dial-in time: Entry appends characters to the label under length and value limits,
 * Backspace and Clear edit it, and Done parses, clamps and sends the value to the multiplayer
 * manager or UIController depending on the current race type.
 */
using System.Globalization;
using UnityEngine;

public class SetDialIn : MonoBehaviour
{

    public UILabel current;


    public void OnEnable()
    {
        // Formatted with the invariant culture so the decimal separator is a period, matching the
        // invariant parsing below.
        current.text = GameState.CurrentVehicle.dialIn.ToString(CultureInfo.InvariantCulture);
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
        current.text = "0";
    }

    public void Entry(string character)
    {
        if (current.text.Length == 6)
        {
            return;
        }

        // A lone "0" acts as a placeholder and is replaced by the first key press rather than
        // prefixed.
        if (current.text == "0")
        {
            current.text = string.Empty;
        }

        if(current.text.Contains(".") && character == ".")
        {
            return;
        }

        // Rejects keys that would push the value above 20; text that can't parse yet, such as a
        // bare ".", throws, is caught and is still appended.
        try
        {
            float fval = float.Parse(current.text + character, CultureInfo.InvariantCulture);

            if (fval > 20)
            {
                return;
            }

        }
        catch
        {

        }

        current.text = current.text + character;
    }

    public void Done()
    {

        Debug.Log("Done entering dial in");
        try
        {
            float val = float.Parse(current.text, CultureInfo.InvariantCulture);

            // Zero, from Clear or an untouched placeholder, falls back to 15; unparseable text,
            // such as empty after Backspace, reaches the catch and also sends 15.
            if(val == 0)
            {
                val = 15;
            }

            if(val == 1337)
            {
                GameState.AddCash(50000);
            }

            if (val == 13370)
            {
                GameState.CareerProgress = 120;
            }

            // The special values above are tested before this clamp; after it, 2.5 becomes 3 and
            // 18 becomes 15.
            val = Mathf.Clamp(val, 3, 15);

            if (GameState.currentRace.type == RaceType.MULTIPLAYER)
            {
                MultiplayerManager.Instance.DialInComplete(val);
            }
            else
            {
                UIController.Instance.SetDialIn(val);
            }
        }
        catch
        {
            Debug.Log("Invalid dial in");
            if (GameState.currentRace.type == RaceType.MULTIPLAYER)
            {
                MultiplayerManager.Instance.DialInComplete(15);
            }
            else
            {
                UIController.Instance.SetDialIn(15);
            }
        }
    }

    public void Entry1()
    {
        Entry("1");
    }

    public void Entry2()
    {
        Entry("2");
    }

    public void Entry3()
    {
        Entry("3");
    }

    public void Entry4()
    {
        Entry("4");
    }

    public void Entry5()
    {
        Entry("5");
    }

    public void Entry6()
    {
        Entry("6");
    }

    public void Entry7()
    {
        Entry("7");
    }

    public void Entry8()
    {
        Entry("8");
    }

    public void Entry9()
    {
        Entry("9");
    }

    public void Entry0()
    {
        Entry("0");
    }

    public void EntryPoint()
    {
        Entry(".");
    }

}
