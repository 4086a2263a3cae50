/*
 * Base for panel switchers; ShowScreen only logs unless a subclass overrides it.
 */
using UnityEngine;

public class ScreenController : MonoBehaviour
{
    public ScreenController()
    {
    }

    public virtual void ShowScreen(string screenName)
    {
        Debug.Log("Not implemented");
    }
}
