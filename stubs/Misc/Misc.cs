// Stand-ins for small outside plugins: the RateMe rate prompt (RateMe, RateMeListener), Google
// Analytics (GoogleAnalytics), the Unity UI colour picker (ColorPickerUnityUI) and Unity UI's event
// system (UnityEngine.EventSystems.EventSystem).
using System;
using UnityEngine;

public static class RateMeListener
{
    public static event Action OnRateClickedEvent;
    public static event Action OnRemindMeClickedEvent;
    public static event Action OnCancelClickedEvent;

    internal static void Fire(string choice)
    {
        Action handler = choice == "rate" ? OnRateClickedEvent : choice == "remind" ? OnRemindMeClickedEvent : OnCancelClickedEvent;
        if (handler != null) handler();
    }
}

// The device's rate dialog: a question stays pending until the player answers it (host: answer CHOICE).
public static class RateMe
{
    static TimeSpan remindMeDelay;
    static DateTime askAgainAfter = DateTime.MinValue;

    public static string Question { get; private set; }

    public static void setRemindMeDelay(TimeSpan delay)
    {
        remindMeDelay = delay;
    }

    public static void askToRate(string appId, string title, string message, string rate, string remind, string cancel)
    {
        if (Question != null || DateTime.Now < askAgainAfter) return;
        Question = title + " " + message + " [rate: " + rate + "] [remind: " + remind + "] [cancel: " + cancel + "]";
        Console.WriteLine("Device asks: " + Question);
    }

    // choice: rate, remind or cancel. Does nothing when no question is pending.
    public static void Answer(string choice)
    {
        if (Question == null) return;
        if (choice != "rate" && choice != "remind" && choice != "cancel") throw new ArgumentException("Answer rate, remind or cancel", "choice");
        Question = null;
        if (choice == "remind") askAgainAfter = DateTime.Now + remindMeDelay;
        RateMeListener.Fire(choice);
    }
}

public class GoogleAnalytics
{
    public static GoogleAnalytics instance = new GoogleAnalytics();

    // No analytics service is reachable here; the screen view goes nowhere.
    public void LogScreen(string title)
    {
    }
}

public class ColorPickerUnityUI : MonoBehaviour
{
    public bool colorUpdated;
    [SerializeField] Color color = Color.white;

    // Setting the colour (the player picking one, or the game showing one) tells the game it changed.
    public Color value
    {
        get { return color; }
        set
        {
            color = value;
            colorUpdated = true;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        /// <summary>
        /// The last one enabled becomes current here, and disabling it leaves null; Unity keeps the
        /// first enabled one current and falls back to another enabled one.
        /// </summary>
        void OnEnable()
        {
            current = this;
        }

        void OnDisable()
        {
            if (current == this) current = null;
        }

        // The game's screens are NGUI widgets, which this event system does not raycast: the pointer is
        // over one of its objects only when one is under it, and the scene holds none.
        public bool IsPointerOverGameObject()
        {
            return false;
        }
    }
}
