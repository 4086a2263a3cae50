/*
 * Sends error and exception log messages to a remote error log through a web request while the
 * component is enabled. It hooks Unity's log callback in OnEnable and clears it in OnDisable.
 */
using System;
using UnityEngine;

public class GlobalLogging : MonoBehaviour 
{ 
	public string output = string.Empty;
	public string stack = string.Empty;
	
	/// <summary>
	/// Static, so every instance shares the cap of 50 reports for the whole run.
	/// </summary>
	public static int totalCount = 0;
    void OnEnable () 
	{
		try
		{
        	Application.RegisterLogCallback(HandleLog);	
		}
		catch
		{
			Debug.Log("Could not register global handler!");
		}
    }     
 
    void OnDisable () 
	{		
		Application.RegisterLogCallback(null);
    } 
     
	void HandleLog(string logString, string stackTrace, LogType type) 
	{
		
		try
		{
			//don't log more than 50 errors per run, and don't log warnings, don't log shader errors
			if (totalCount < 50 && UIController.Instance != null && GameState.EnableErrorLogging)
			{
				if (type == LogType.Error || type == LogType.Exception)
				{
					// Shader-related messages are skipped, matched case-insensitively in the
					// message or the stack trace; any exception inside HandleLog is swallowed.
					if (!logString.ToLower().Contains("vprog") && !logString.ToLower().Contains("shader") && !stackTrace.ToLower().Contains("shader"))
					{
						totalCount ++;
						StartCoroutine(Web.Instance.MakeWebRequest("http://logs.example/NoLimit/Errors/errorlog.aspx?data=" + WWW.EscapeURL(logString + ": " + stackTrace) + "&ver=D"));
					}
				}
			}
		}
		catch
		{
			
		}
    }
} 
