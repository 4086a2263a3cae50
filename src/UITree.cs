/*
 * Drives a start light tree display from RaceTiming events subscribed in Start. Each light exists
 * as a pair of objects, an off version and an on version, and ToggleLight hides the first one
 * passed and shows the second. Lane 0 uses the left arrays and any other lane uses the right ones.
 * Staged arrays use indexes 0 to 3, and the main light arrays use 0 to 3 plus 4 for red.
 */
using UnityEngine;

public class UITree : MonoBehaviour {
	
	public GameObject[] leftStagedLights;
	public GameObject[] rightStagedLights;
	public GameObject[] leftLights;
	public GameObject[] rightLights;
	public GameObject fullTreeLabel;
	public GameObject proTreeLabel;

	public GameObject[] leftStagedLightsOn;
	public GameObject[] rightStagedLightsOn;
	public GameObject[] leftLightsOn;
	public GameObject[] rightLightsOn;
	
	public Texture greenOn;
	public Texture greenOff;
	public Texture yellowOn;
	public Texture yellowOff;
	public Texture redOn;
	public Texture redOff;
	
	public RaceTiming timing;
	
	// Use this for initialization
	void Start () {
		timing.RedLight+= new RedLightHandler(HandleRedLight);
		timing.GreenLight+= new GreenLightHandler(HandleGreenLight); ;
		timing.YellowLight+=new YellowLightHandler(HandleYellowLight);
		timing.Staged+= new StagedHandler(HandleStaged);
		timing.Reset+= new ResetHandler(HandleReset);
	}

	/// <summary>
	/// Puts every light of both lanes back to its off object, staged and red included; AllOff
	/// covers only indexes 0 to 3, so red at index 4 is toggled separately.
	/// </summary>
	void HandleReset () 
	{
		AllOff(0);
		AllOff(1);
		ToggleLight(leftStagedLightsOn[0],leftStagedLights[0]);
		ToggleLight(leftStagedLightsOn[1],leftStagedLights[1]);
		ToggleLight(leftStagedLightsOn[2],leftStagedLights[2]);
		ToggleLight(leftStagedLightsOn[3],leftStagedLights[3]);
		
		ToggleLight(rightStagedLightsOn[0],rightStagedLights[0]);
		ToggleLight(rightStagedLightsOn[1],rightStagedLights[1]);
		ToggleLight(rightStagedLightsOn[2],rightStagedLights[2]);
		ToggleLight(rightStagedLightsOn[3],rightStagedLights[3]);
		
		ToggleLight(leftLightsOn[4], leftLights[4]);
		ToggleLight(rightLightsOn[4], rightLights[4]);
	}
	
	/// <summary>
	/// Turns on a lane's first two staged lights, and the other two as well when fully staged;
	/// lanes other than 0 and 1 are ignored.
	/// </summary>
	void HandleStaged (int laneIndex, bool fullyStaged) 
	{
		if (laneIndex == 0) 
		{
			ToggleLight(leftStagedLights[0],leftStagedLightsOn[0]);
			ToggleLight(leftStagedLights[1], leftStagedLightsOn[1]);
			if (fullyStaged) 
			{
				ToggleLight(leftStagedLights[2],leftStagedLightsOn[2]);
				ToggleLight(leftStagedLights[3], leftStagedLightsOn[3]);
			}
		}
		else if (laneIndex == 1) 
		{
			ToggleLight(rightStagedLights[0],rightStagedLightsOn[0]);
			ToggleLight(rightStagedLights[1], rightStagedLightsOn[1]);
			if (fullyStaged) 
			{
				ToggleLight(rightStagedLights[2],rightStagedLightsOn[2]);
				ToggleLight(rightStagedLights[3], rightStagedLightsOn[3]);
			}
		}
	}
	
	/// <summary>
	/// On a pro tree lightIndex must be at least 3. For example, lightIndex 3 turns on indexes 2, 1
	/// and 0 on both lanes at once. On other trees the lane is cleared and only lightIndex-1 is
	/// turned on for that lane.
	/// </summary>
	void HandleYellowLight (int laneIndex, int lightIndex)
	{
		if (GameState.currentRace.treeType != TreeType.PRO)
		{
			AllOff(laneIndex);
		}
		else
		{
			ToggleLight(leftLights[lightIndex-1],leftLightsOn[lightIndex-1]);
			ToggleLight(leftLights[lightIndex-2],leftLightsOn[lightIndex-2]);
			ToggleLight(leftLights[lightIndex-3],leftLightsOn[lightIndex-3]);
			
			ToggleLight(rightLights[lightIndex-1],rightLightsOn[lightIndex-1]);
			ToggleLight(rightLights[lightIndex-2],rightLightsOn[lightIndex-2]);
			ToggleLight(rightLights[lightIndex-3],rightLightsOn[lightIndex-3]);
		}
		
		if (laneIndex == 0)
		{
			ToggleLight(leftLights[lightIndex-1], leftLightsOn[lightIndex-1]);
		}
		else
		{
			ToggleLight(rightLights[lightIndex-1], rightLightsOn[lightIndex-1]);
		}
	}	
	
	void HandleRedLight (int laneIndex)
	{
		if (laneIndex == 0)
		{
			ToggleLight(leftLights[4],leftLightsOn[4]);
		}
		else
		{
			ToggleLight(rightLights[4],rightLightsOn[4]);
		}
	}
	
	/// <summary>
	/// Clears the lane's lights at indexes 0 to 3 and then shows its index 3 light.
	/// </summary>
	void HandleGreenLight (int laneIndex)
	{
		AllOff(laneIndex);
		if (laneIndex == 0)
		{
			ToggleLight(leftLights[3], leftLightsOn[3]);
		}
		else
		{
			ToggleLight(rightLights[3], rightLightsOn[3]);
		}
	}
	
	void ToggleLight (GameObject lightHide, GameObject lightShow)
	{
		lightHide.SetActive(false);
		lightShow.SetActive(true);
	}
	
	/// <summary>
	/// Swaps the on objects for the off objects at indexes 0 to 3 only; the red light at index 4 is
	/// left as it is.
	/// </summary>
	public void AllOff (int laneIndex)
	{		
		if (laneIndex == 0)
		{
			ToggleLight(leftLightsOn[0], leftLights[0]);
			ToggleLight(leftLightsOn[1], leftLights[1]);
			ToggleLight(leftLightsOn[2], leftLights[2]);
			ToggleLight(leftLightsOn[3], leftLights[3]);
		}
		else
		{
			ToggleLight(rightLightsOn[0], rightLights[0]);
			ToggleLight(rightLightsOn[1], rightLights[1]);
			ToggleLight(rightLightsOn[2], rightLights[2]);
			ToggleLight(rightLightsOn[3], rightLights[3]);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
