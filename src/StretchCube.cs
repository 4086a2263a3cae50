/*
 * Spawns one prefab instance at Start, placed at the midpoint between startPoint and endPoint,
 * with its up axis along the gap and its Y scale equal to the distance.
 */
using UnityEngine;

public class StretchCube : MonoBehaviour {
	
	public GameObject cylinderPrefab;
	public Transform startPoint;
	public Transform endPoint;
	public Transform parent;
	
	public Vector2 wantedScale;
	
	// Use this for initialization
	void Start () {
		
		CreateCylinderBetweenPoints(startPoint.position,endPoint.position);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	void CreateCylinderBetweenPoints(Vector3 start, Vector3 end){
		
		var offset = end - start;
		// For example, start (0,0,0) and end (0,4,0) give an offset length of 4, a scale of
		// (wantedScale.x, 4, wantedScale.y) and a position of (0,2,0).
		var scale = new Vector3(wantedScale.x, offset.magnitude, wantedScale.y );
		var position = start + (offset/ 2.0f);
		
		GameObject cylinder = (GameObject)GameObject.Instantiate(cylinderPrefab,position, Quaternion.identity);
		cylinder.transform.up = offset;
		cylinder.transform.localScale = scale;
		cylinder.transform.parent = parent;
	}
}
