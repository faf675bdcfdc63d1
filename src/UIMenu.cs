/*
 * Holds the menu and game UI references behind a static instance. Awake loads the save file and
 * shows the loading panel. Start optionally checks connectivity and fetches the server date to
 * reset daily values. During play, Update runs the lose-panel countdown and switches to the second
 * lose panel once it expires. Replay restores the panels and reselects the game type from the
 * current scene name.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

public class UIMenu : MonoBehaviour {

	/// <summary>
	/// Set in Awake and read by the static crystal refresh methods and by other scripts.
	/// </summary>
	public static UIMenu instance;

	public GameObject panelStart;
	public GameObject panelTypeGame;
	public GameObject panelRemoveAds;
	public GameObject panelSetting;
	public GameObject panelRate;
	public GameObject panelShop;
	public GameObject panelNotNetwork;
	public GameObject panelShopBall;
	public GameObject panelCrystal;
	public GameObject panelLoading; 
	public GameObject panelExit;
	public GameObject buttonRate;
	public GameObject buttonFacebook;
	public GameObject buttonVideo;
	public GameObject buttonRemove;
	public GameObject buttonHardPlay;
	public GameObject buttonHardcorePlay;

	public Text crystal;
	public Text lastDistance;
	public Text bestDistanceEasy;
	public Text bestDistanceHard;
	public Text bestDistanceHardcore;
	public Text textHardButton;
	public Text textHardcoreButton;
	public AnimationHandle panelWhite;

	[Header("Settings")]
	public InputField namePlayer;
	public Toggle sound;
	public Toggle music;
	public Toggle controll;
	public Text controllText;
	public Text idPlayer;
	public GameObject panelCredits;
	public GameObject panelMoreGames;
	public GameObject panelLang;
	public Slider sensivity;

	[Header ("Shop")]
	public GameObject imgExc;
	public Text priceBall;
	public Text notEngouhCrystal;
	public GameObject panelBuyOk;
	public Text[] price;
	public Text[] priceDiscount;

	[Header ("Leaderboard")]
	public GameObject panelLeaderboard;
	public GameObject panelTime;
	public GameObject panelList;
	public GameObject panelAwardWin;
	public Text winCrystalText;
	public Text playerWinner;
	public Text  winAwardCrystal;
	public Text textNotConnection;
	public Text timerServer;
	public GameObject[] buttonLeaderboard;

	[Header ("Game")]
	public GameObject panelPause;  
	public GameObject panelGame;
	public GameObject panelLose;
	public GameObject buttonVideoGame;
	public GameObject buttonCrystalContinue;
	public GameObject panelButton;
	public GameObject panelTimeGame;
	public GameObject panelStartTimer;
	public GameObject panelNewRecord;
	public Text textDistance;
	public Text textDistacePause;
	public Text textDistaceLose;
	public Text continueCrystalText;
	public Text crystalGame;
	public Text textTut_1;
	public Animator loseTime;
	public Image imgTime;
	public Image imgGoMenu;
	public Animation numberStart;

	/// <summary>
	/// Seconds left on the lose-panel countdown. SetTimer() sets it to 3.5 and Update lowers it.
	/// </summary>
	[HideInInspector] public float timer;

	public GameObject panelTut_1;
	public GameObject imgBut;
	public GameObject imgAccel;

	[Header ("Discount")]
	public GameObject panelTimeDiscount;
	public GameObject panelDiscount;
	public GameObject[] panelShopDis;

	[Header ("PanelLooses")]
	public GameObject PanelLoose1;
	public GameObject PanelLoose2;
	public GameObject ButtonRateLoosePanel;

	void Awake () {

		instance=this;

		// Loads the save before any Start method reads PlayerSave values.
		PlayerSaveFile.LoadFile ();
		panelStart.SetActive (false);
        panelLoading.SetActive(true);
		panelLoading.GetComponent<Animator> ().enabled = false;

    }

	/// <summary>
	/// Does work only while NetworkCheck.networkCheck is set, and clears that flag at the end. The
	/// time request runs whether or not the first check succeeded.
	/// </summary>
	IEnumerator Start () {

		GetCrystal();

		if (NetworkCheck.networkCheck) {
      
			WWW www = new WWW ("https://google.com");
			yield return www;
			// A null error means the request completed, so the network counts as reachable.
			if (www.error == null) {
	
				NetworkCheck.network = true;
			} else {
		
				NetworkCheck.network=false;
			}

			MainMenu.instance.OpenNotNetwork(!NetworkCheck.network);

			var timeWWW = new WWW ("http://time-service.example/Slope/requestTime.php");
			yield return timeWWW;

			// An empty reply, or one that is not a date, skips the daily reset.
			DateTime dateTime;
			if (DateTime.TryParse(timeWWW.text, out dateTime)) {

				// Only the day of the year is compared. For example, a saved 45 and a server date
				// on day 46 clears the award flag and the three daily distances, then saves.
				int day=dateTime.DayOfYear;

				if (day!=PlayerSave.GetInt("DayOfYear")) {

					PlayerSave.SetInt("AwardOncePanel",0);
					PlayerSave.SetInt("DayOfYear",day);
					PlayerSave.SetInt("TodayDistance0",0);
					PlayerSave.SetInt("TodayDistance1",0);
					PlayerSave.SetInt("TodayDistance2",0);
					PlayerSaveFile.SaveFile();
				}
			}
		
			NetworkCheck.networkCheck = false;
		}
		
	}

	public static void GetCrystal(){
		instance.crystal.text = PlayerSave.GetInt ("Crystal").ToString ();
	}

	public static void GetGameCrystal(){
		instance.crystalGame.text = PlayerSave.GetInt ("Crystal").ToString ();
	}

	void Update () {
		
		// Uses unscaled time so the countdown still runs when Time.timeScale has been changed. The
		// bar width is timer times 74.37, which is about 260.3 at 3.5 seconds and shrinks toward
		// 0.
		if (panelLose.activeSelf) {

			if (timer>0) {
				timer-=Time.unscaledDeltaTime;
				float size=timer*74.37f;
				imgGoMenu.rectTransform.sizeDelta=new Vector2(size,11);
			} else {
				// PanelLoose1 is hidden right after this call, so ContinueOver runs only on the
				// first frame after expiry.
				if(PanelLoose1.activeSelf){
					MainMenu.instance.ContinueOver();
				}
				PanelLoose1.SetActive(false);
				PanelLoose2.SetActive(true);
			}
		}
	}

	/// <summary>
	/// The bar width grows linearly with the time, so 30 gives 99.9 units at a fixed height of 8.4.
	/// </summary>
	public void SetTimer(float _time){
		float size=_time*3.33f;
		imgTime.rectTransform.sizeDelta=new Vector2(size,8.4f);
	}

	public void SetTimer(){
		timer = 3.5f;
	}

	public void Replay(){

		Time.timeScale = 1;
		PanelLoose1.SetActive(true);
		PanelLoose2.SetActive(false);
		panelLose.SetActive (false);
		// Parses the last character of the scene name as the game type, so a name ending in 2
		// selects type 2. A non-digit ending throws a FormatException.
		MainMenu.instance.SelectType (int.Parse (Application.loadedLevelName.Substring (Application.loadedLevelName.Length - 1)));
	}
}
