/*
 * Shows a sequence of tutorial messages, each after a short delay. Race events call the step
 * methods, which set the text at once and schedule the panel, and Update opens the panel when the
 * time comes. Initialize must run before the static Instance can be used, and the final step also
 * records completion in DataStore.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {

	public static Tutorial Instance;

	public GameObject panel;
	public UILabel stepText;
	public float showDelay = 0.5f;

	public string[] steps = new string[] {
		"Hold the Burnout button to heat up your tires. Let go when the tire temperature gauge reaches the middle.",
		"Nice burnout! Your car will now roll up to the starting line.",
		"You are pre-staged. Tap Stage to roll forward into the stage beam.",
		"You are staged! Hold Launch Control, and let go the moment the light turns green.",
		"Go! Tap Shift to change gear each time the shift light comes on."
	};

	int step;
	/// <summary>
	/// Negative means nothing is scheduled; Update sets it back after showing the panel.
	/// </summary>
	float showTime = -1f;

	public void Initialize() {
		Instance = this;
		Reset();
	}

	public void Reset() {
		step = 0;
		showTime = -1f;
		panel.SetActive(false);
	}

	void Update() {
		if (showTime >= 0 && Time.time >= showTime) {
			showTime = -1f;
			panel.SetActive(true);
		}
	}

	public void Show() {
		showTime = Time.time + showDelay;
	}

	public void Hide() {
		panel.SetActive(false);
	}

	public void ShowStep() {
		stepText.text = steps[step];
	}

	void GoToStep(int newStep) {
		step = newStep;
		ShowStep();
		Show();
	}

	public void BurnoutComplete() {
		GoToStep(1);
	}

	public void PreStaged() {
		GoToStep(2);
	}

	public void Staged() {
		GoToStep(3);
	}

	public void Launched() {
		GoToStep(4);
		DataStore.SetInt("TutorialComplete", 1);
	}
}
