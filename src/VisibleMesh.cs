/*
 * Shows its platform when a camera sees this renderer. It hides the platform on losing visibility
 * unless _lod is set.
 */
using UnityEngine;

public class VisibleMesh : MonoBehaviour {

	public Platfotm _platform;
	public bool _lod;
	bool visible;

	void OnBecameVisible(){
		
		_platform.Visible (true);
		visible = true;
	}

	void OnBecameInvisible(){
		
		if (!_lod) {
			_platform.Visible (false);
		}
	}

}
