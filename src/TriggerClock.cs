/*
 * When the Player touches it, it reports a clock pickup, swaps the clock for its particle, and
 * disables the collider so it cannot trigger again.
 */
using UnityEngine;

public class TriggerClock : MonoBehaviour {

	public GameObject particle;
	public GameObject clock;

	void OnTriggerEnter(Collider other) {
	
		if (other.gameObject.CompareTag("Player")) {
			
			GameController.GetClock ();
			clock.SetActive (false);
			particle.SetActive (true);

			GetComponent<BoxCollider>().enabled=false;
		}
	}
}
