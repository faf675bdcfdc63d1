/*
 * Each frame, zeroes the x and y rotation and keeps only z.
 */
using UnityEngine;

public class TrailPos : MonoBehaviour {

	Transform target;

	void Start () {
		
		target = transform.parent;
	}

	void Update () {
	
		transform.rotation=Quaternion.Euler(0,0,transform.eulerAngles.z);
	}
}
