/*
 * Exposes one inspector-editable URL string for the ad provider configuration.
 */
using UnityEngine;

public class AdConfiguration : MonoBehaviour 
{
	public string configUrl = "http://logs.example/NoLimit/Ads/provider.txt";
	
}
