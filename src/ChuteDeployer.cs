/*
 * Animates a parachute deployment. Deploy activates the object and sets a flag. From then on, each
 * physics step in FixedUpdate eases both chutes' local scale and position toward finalScale and
 * finalPosition. It also eases each anchor's z rotation toward its own target angle. After a
 * randomly chosen number of steps, each anchor gets a new target within about 80 degrees of its
 * current angle, which keeps the chutes swaying.
 */
using System.Collections; using System;
using UnityEngine;

public class ChuteDeployer : MonoBehaviour {
    public GameObject chute1;
    public GameObject chute2;
    public GameObject chuteAnchor1;
    public GameObject chuteAnchor2;

    public Vector3 finalScale = new Vector3(16f, 16f, 3f);
    public Vector3 finalPosition = new Vector3(0f,0f,8f);

    public int randomStepMin = 10;
    public int randomStepMax = 60;
    /// <summary>
    /// Steps to wait before the next retarget. Each retarget redraws it from randomStepMin up to,
    /// but not including, randomStepMax, because the int overload of Random.Range excludes its
    /// upper bound.
    /// </summary>
    private int randomStep = 30;

    private int randomStepIndex;
    /// <summary>
    /// Both targets start at 0, so the anchors ease toward z = 0 until the first retarget. That
    /// first retarget happens once randomStepIndex passes the initial randomStep of 30, which is
    /// after 31 steps.
    /// </summary>
    private float rotationTarget;
    private float rotationTarget2;
    private float currentRotation;
    public float speed = 1f;
    public float speedRotate = 5f;

    /// <summary>
    /// Set only by Deploy. Until it is true, FixedUpdate changes nothing.
    /// </summary>
    private bool shouldDeploy;

    void Start () {
	
    }

    public void Deploy(){
        gameObject.SetActive(true);
        shouldDeploy = true;
    }
	
    void FixedUpdate(){
        if (shouldDeploy) {
            // Each step moves a fraction Time.deltaTime * speed of the remaining distance, which
            // gives exponential easing. Inside FixedUpdate, Unity's deltaTime is the fixed step,
            // for example 0.02, so with speed 1 each step closes 2% of the gap.
            chute1.transform.localScale = Vector3.Lerp(chute1.transform.localScale, finalScale, Time.deltaTime * speed);
            chute1.transform.localPosition = Vector3.Lerp(chute1.transform.localPosition, finalPosition, Time.deltaTime * speed);

            chute2.transform.localScale = Vector3.Lerp(chute2.transform.localScale, finalScale, Time.deltaTime * speed);
            chute2.transform.localPosition = Vector3.Lerp(chute2.transform.localPosition, finalPosition, Time.deltaTime * speed);

            // Only z is eased, while x and y are kept. LerpAngle takes the shorter way around the
            // 360-degree wrap, so a target of 350 seen from 10 moves through 0 rather than through
            // 180.
            chuteAnchor1.transform.rotation = Quaternion.Euler(chuteAnchor1.transform.rotation.eulerAngles.x, chuteAnchor1.transform.rotation.eulerAngles.y, Mathf.LerpAngle(chuteAnchor1.transform.rotation.eulerAngles.z, rotationTarget, Time.deltaTime * speedRotate));
            chuteAnchor2.transform.rotation = Quaternion.Euler(chuteAnchor2.transform.rotation.eulerAngles.x, chuteAnchor2.transform.rotation.eulerAngles.y, Mathf.LerpAngle(chuteAnchor2.transform.rotation.eulerAngles.z, rotationTarget2, Time.deltaTime * speedRotate));
        
            if (randomStepIndex > randomStep) {
                // The int Random.Range overload gives an offset from -80 to 79. It is added to the
                // anchor's current z, not to the previous target.
                rotationTarget = chuteAnchor1.transform.rotation.eulerAngles.z + UnityEngine.Random.Range(-80,80);
                rotationTarget2 = chuteAnchor2.transform.rotation.eulerAngles.z + UnityEngine.Random.Range(-80,80);
                randomStep = UnityEngine.Random.Range(randomStepMin,randomStepMax);
                randomStepIndex = 0;
            }

            randomStepIndex++;
        }
    }
}
