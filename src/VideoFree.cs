/*
 * Shows a rewarded video for free crystals when one is loaded. The button is hidden when this
 * starts.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class VideoFree : MonoBehaviour {

	float timer;
	bool show;
	public void FreeVideo(){

		Analytics.CustomEvent ("View ads free crystal", new System.Collections.Generic.Dictionary<string, object>());
		// If no video is loaded, only the analytics event and the button sound happen.
		if (ServerManager.instance.rewardBasedVideo.IsLoaded()) {
			ServerManager.instance.rewardBasedVideo.Show();
		} 

		Sound.ButtonPlay ();
	}

	void Start () {
	
		UIMenu.instance.buttonVideo.SetActive (false);
	}
}
