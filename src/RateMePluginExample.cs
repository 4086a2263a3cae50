using UnityEngine;
using System;

public class RateMePluginExample : MonoBehaviour 
{
	
	private static string APP_ID = "YOUR_APP_ID";
	
	// Use this for initialization
	void Start () 
	{
		RateMeListener.OnRateClickedEvent += OnRateClicked; // register a listener event if the RATE event was fired
		RateMeListener.OnRemindMeClickedEvent += OnRemindMeClicked; // register a listener event if the Remind Me was clicked
		RateMeListener.OnCancelClickedEvent += OnCancelClicked; // register a listener event if the Cancel Button was clicked
		
		RateMe.setRemindMeDelay(new TimeSpan(0,24,0,0)); //reset the dialog after 24 hours
	}
	
	/// <summary>
	/// Removes the handlers from the static events so a destroyed object is no longer called.
	/// </summary>
	void OnDestroy () 
	{
		RateMeListener.OnRateClickedEvent -= OnRateClicked;
		RateMeListener.OnRemindMeClickedEvent -= OnRemindMeClicked;
		RateMeListener.OnCancelClickedEvent -= OnCancelClicked;
	}
	
	void OnGUI() 
	{
	}
	
	/// <summary>
	/// Rate and Cancel both store 1; only Remind Me stores 0.
	/// </summary>
	private void OnRateClicked()
	{
		DataStore.SetInt("Rated",1);
	}
	
	private void OnRemindMeClicked()
	{
		DataStore.SetInt("Rated",0);
	}
	
	private void OnCancelClicked()
	{
		DataStore.SetInt("Rated",1);
	}
}
