/*
 * Shortens the trail a little each frame. Once it runs out, it hides the parent, restores the
 * original length and turns itself off.
 */
using UnityEngine;

public class TrailEnd : MonoBehaviour {

	TrailRenderer trail;
	float timeTrail;

	void Start () {
	
		trail = GetComponent<TrailRenderer> ();
		timeTrail = trail.time;
	}

	void Update () {
	
		trail.time -= Time.deltaTime * .3f;
		if (trail.time < 0) {
			transform.parent.gameObject.SetActive(false); 
			trail.time = timeTrail;
			enabled = false;
		}
	}
}
