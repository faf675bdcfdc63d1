/*
 * When the Player touches it, it shows the particle, adds one saved crystal and refreshes the
 * in-game crystal text.
 */
using UnityEngine;

public class TriggerCrystal : MonoBehaviour {

	public GameObject particle;

	void OnTriggerEnter(Collider other) {

		if (other.gameObject.CompareTag("Player")) {
				
			particle.SetActive(true);

			PlayerSave.SetInt("Crystal",PlayerSave.GetInt("Crystal")+1);
			UIMenu.GetGameCrystal();

			// Moves the particle to this object's parent so it can stay active after this object
			// is deactivated.
			particle.transform.parent=transform.parent;
			gameObject.SetActive(false);
		}
	}
}
