/*
 * A lazily created singleton whose MakeWebRequest coroutine requests a URL and waits for it to
 * finish, ignoring the response.
 */
using UnityEngine;
using System.Collections;

public class Web : MonoBehaviour
{
	Web() {}
	
	public static Web Instance
	{
		get
		{
			if (_instance == null) 
			{
				_instance = new Web();	
			}
			return Web._instance;
		}
	}
	
	static Web _instance;
	
	public IEnumerator MakeWebRequest(string url)
	{
		Debug.Log("Making request");
		WWW www = new WWW(url);
		yield return www;
	}
}
