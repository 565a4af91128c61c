using UnityEngine;

public class Rotator : MonoBehaviour {
	
	private float speed = 2.0f;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Turns by speed degrees about the local Y axis each frame, so the turn rate follows the
		// frame rate.
		transform.Rotate(Vector3.up * speed);
	}
}
