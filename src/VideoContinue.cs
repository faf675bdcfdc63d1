/*
 * Handles the rewarded video that lets a lost run continue. The button appears only when a video
 * is loaded, and FinishVideo resumes play.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections;

public class VideoContinue : MonoBehaviour {

	public void LoadVideo(){
	
		// Hides the continue-by-video button whenever no rewarded video is ready.
		UIMenu.instance.buttonVideoGame.SetActive (ServerManager.instance.rewardBasedVideo.IsLoaded());
	}

	public void ViewVideo(){

		UIMenu.instance.panelLose.SetActive (false);
		Analytics.CustomEvent ("View ads continue", new System.Collections.Generic.Dictionary<string, object>());
		
		if (ServerManager.instance.rewardBasedVideo.IsLoaded()) {	
			ServerManager.instance.rewardBasedVideo.Show();
		} 

		Sound.ButtonPlay ();
	}

	public void FinishVideo(){

		// Continues the run through MainMenu, passing 1.
		MainMenu.instance.Countinue (1);
	}

	IEnumerator fin(){
		// Real-time wait, so it still finishes when Time.timeScale is 0.
		yield return new WaitForSecondsRealtime (.3f);
		FinishVideo ();
	}
}
