/*
 * Preloads interstitial and rewarded ads unless AdsOff is set. It shows an interstitial on roughly
 * every first or second VideoView call.
 */
using UnityEngine;

public class Video : MonoBehaviour {

	public static bool isInitialize=true;
	string appKey;
	public static int videoLevel;

	void Start () {

		if (PlayerSave.GetInt ("AdsOff") == 0) {
			
			if(!ServerManager.instance.interstitial.IsLoaded()){
				ServerManager.instance.RequestInterstitial();
			}
			if(!ServerManager.instance.rewardBasedVideo.IsLoaded()){
				ServerManager.instance.RequestRewardBasedVideo();
			}
		}
	}

	public void VideoView(){
		
		// The counter is static, so it is shared by every instance and survives between them.
		videoLevel++;
		if (PlayerSave.GetInt ("AdsOff") == 0) {
			// Range(1, 3) yields 1 or 2. After a reset, the first call shows an ad half the time
			// and the second call always does.
			if (videoLevel >= Random.Range (1, 3)) {

				if (ServerManager.instance.interstitial.IsLoaded ()) {
					ServerManager.instance.interstitial.Show ();
				} else {
	                  ServerManager.instance.RequestInterstitial();
				}

				// Resets even when the ad was not loaded, which only starts a new request.
				videoLevel = 0;
			}

            if (!ServerManager.instance.rewardBasedVideo.IsLoaded()) {
            	ServerManager.instance.RequestRewardBasedVideo();
            }
		}
	}
}
