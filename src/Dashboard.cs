/*
 * Fills the HUD tachometer, gear, speed and shift light from the drivetrain each frame, but only
 * for the human-driven car this client controls.
 */
using UnityEngine;

public class Dashboard : MonoBehaviour {

    public AxisCarController carController;
    public Drivetrain drivetrain;
    public MobileCarControllerProxy controllerProxy;
    public bool activate;
    bool neverUpdate;
    

    public float shiftLightRPM = 7000f;

	// Use this for initialization
	void Start () {


        
        

    }

	// Update is called once per frame
	void Update () {

        // The neverUpdate flag latches, so a car found ineligible once, including when no race is
        // set yet, is never updated again.
        if (GameState.currentRace == null || neverUpdate || controllerProxy.isAI || ((!controllerProxy.IsMine) && GameState.currentRace.type == RaceType.MULTIPLAYER))
        {
            neverUpdate = true;
            return;
        }

        UIController.Instance.tachometer.SetValue(drivetrain.rpm);
        // A gear index of 2 is shown as "1".
        UIController.Instance.gear.text = (drivetrain.gear-1).ToString();
        // Rigidbody speed in metres per second times 2.23 gives roughly miles per hour, so 20 m/s
        // shows 45.
        UIController.Instance.speed.text = Mathf.RoundToInt(drivetrain.gameObject.GetComponent<Rigidbody>().velocity.magnitude * 2.23f).ToString();
	    if (drivetrain.rpm > shiftLightRPM) {
                UIController.Instance.ShowShiftLight(true);
            }
            else
            {
                UIController.Instance.ShowShiftLight(false);
            }
	}
}
