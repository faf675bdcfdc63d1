/*
 * Runs the menu screens and the life of a run. SelectType stores the chosen mode in the static
 * gameType and loads the scene "scene_" plus that mode; because gameType survives the load, Start
 * on the new scene goes through MapStart to GameController.SetGame instead of showing the start
 * panel. Game prepares a run, Lose and OpenLose stop time and price a continue, Countinue pays or
 * accepts a video, and Menu, ContinueOver and OpenSettings end the run, saving per-mode best and
 * daily distances and sending them to leaderboards. currentGame, lastCrystalContinue and
 * crystalContinue carry continue pricing between these calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to this component; other scripts reach the menu through it.
    /// </summary>
    public static MainMenu instance;

    /// <summary>
    /// Leaderboard name prefix chosen by SetNameLeaderboard and joined by OpenList to the suffix it
    /// is given.
    /// </summary>
    string nameTable;

    /// <summary>
    /// Static so it survives SceneManager.LoadScene; -1 means no mode has been chosen, which makes
    /// Start show the start panel instead of starting a run.
    /// </summary>
    public static int gameType = -1;
    /// <summary>
    /// Mode of the run in this scene, set by MapStart; when a run ends it picks the Distance,
    /// TodayDistance and NewRecord save keys and the leaderboard tables.
    /// </summary>
    [HideInInspector]
    public int typeGame;

    /// <summary>
    /// Crystal reward per difficulty, read by DificcultLeadeboard; an index past the end of the
    /// array throws.
    /// </summary>
    public int[] winCrystal;

    /// <summary>
    /// Attempt number within the current run: Game sets it to 1 and each Countinue adds one. It
    /// decides the continue price and whether a video continue is offered.
    /// </summary>
    int currentGame;

    /// <summary>
    /// Price of the previous continue, which CrystalContinueGame doubles for each later attempt.
    /// </summary>
    int lastCrystalContinue;

    /// <summary>
    /// Price shown on the lose panel and charged by Countinue when the player pays with crystals.
    /// </summary>
    int crystalContinue;

    public Mesh[] meshBall;

    public Color[] emmissionLight;

    /// <summary>
    /// Counts runs ended through ContinueOver while the Rate save value is 0. It is static, so it
    /// keeps counting across scene loads and starts again at 0 each time the app launches.
    /// </summary>
    public static int RateCounter;

    void Awake()
    {
        instance = this;
        
    }
    void Start()
    {
        // Player.instance must already be set when this runs, because its distance is shown at
        // once with the localized unit word.
        UIMenu.instance.lastDistance.text = Player.instance.distance.ToString() + " " + LocalizationManager.GetWord("m");

        // A mode left in gameType by SelectType starts straight away; otherwise the map is hidden
        // and the start panel appears after one second.
        if (gameType != -1)
        {
            MapStart(gameType);
        }
        else
        {
            StartCoroutine(Panel());
            GameController.instance.mapObj.SetActive(false);
        }
    }
    
    /// <summary>
    /// Waits one second of scaled time, so the swap from the loading panel to the start panel only
    /// happens while Time.timeScale is above 0.
    /// </summary>
    IEnumerator Panel()
    {
        yield return new WaitForSeconds(1);
        UIMenu.instance.panelStart.SetActive(true);
        UIMenu.instance.panelLoading.SetActive(false);
    }

    public void OpenType(bool _open)
    {
        UIMenu.instance.panelStart.SetActive(!_open);
        UIMenu.instance.panelLose.SetActive(false);
        UIMenu.instance.panelTypeGame.SetActive(_open);
        if (_open)
        {
            // Leaderboard buttons are shown only when NetworkCheck.network is true; otherwise a
            // plain message takes their place.
            if (!NetworkCheck.network)
            {
                for (int i = 0; i < UIMenu.instance.buttonLeaderboard.Length; i++)
                {
                    UIMenu.instance.buttonLeaderboard[i].SetActive(false);
                }
                UIMenu.instance.textNotConnection.text = "not connection";
            }
            else
            {
                for (int i = 0; i < UIMenu.instance.buttonLeaderboard.Length; i++)
                {
                    UIMenu.instance.buttonLeaderboard[i].SetActive(true);
                }
                UIMenu.instance.textNotConnection.text = string.Empty;
            }

                // Best distances come from the per-mode keys Distance0, Distance1 and Distance2,
                // which the run-ending methods update.
                UIMenu.instance.bestDistanceEasy.text = PlayerSave.GetInt("Distance0") + " " + LocalizationManager.GetWord("m");
            UIMenu.instance.bestDistanceHard.text = PlayerSave.GetInt("Distance1") + " " + LocalizationManager.GetWord("m");
            UIMenu.instance.bestDistanceHardcore.text = PlayerSave.GetInt("Distance2") + " " + LocalizationManager.GetWord("m");
        }

        // Hard unlocks once the Easy best (Distance0) reaches 100, and Hardcore once the Hard best
        // (Distance1) reaches 500. The button label and the play button use the same tests, so a
        // Distance0 of 99 keeps Hard locked and 100 opens it. These lines run whether the panel
        // opens or closes.
        UIMenu.instance.textHardButton.text = (PlayerSave.GetInt("Distance0") >= 100) ? LocalizationManager.GetWord("12") : LocalizationManager.GetWord("Hard");
        UIMenu.instance.textHardcoreButton.text = (PlayerSave.GetInt("Distance1") >= 500) ? LocalizationManager.GetWord("14") : LocalizationManager.GetWord("Hardcore");

        UIMenu.instance.buttonHardPlay.SetActive(PlayerSave.GetInt("Distance0") >= 100);
        UIMenu.instance.buttonHardcorePlay.SetActive(PlayerSave.GetInt("Distance1") >= 500);

        Sound.ButtonPlay();
        
    }

    public void SelectType(int type)
    {
        // Restores normal time in case a pause or lose panel left it at 0, so the delay in
        // LoadGameScene can elapse.
        Time.timeScale = 1;
        // Written before the scene load so that Start on the next scene picks up the mode.
        gameType = type;
        UIMenu.instance.panelLoading.SetActive(true);
        UIMenu.instance.panelTypeGame.SetActive(false);
        StartCoroutine(LoadGameScene(type));
        Sound.ButtonPlay();
        
    }

    /// <summary>
    /// Waits 0.1 s, unloads unused assets, then loads the scene named after the mode, for example
    /// scene_2 for type 2. A scene with that name must be in the build.
    /// </summary>
    IEnumerator LoadGameScene(int type)
    {
        Debug.Log("load game scene");
        yield return new WaitForSeconds(0.1f);
        Resources.UnloadUnusedAssets();
        SceneManager.LoadScene("scene_"+type);
    }

    /// <summary>
    /// Called from Start on the reloaded scene. It records the mode in typeGame, shows loading,
    /// hides the menu panels, and after 0.3 s hands the mode to GameController.
    /// </summary>
    void MapStart(int type)
    {
        typeGame = type;
        UIMenu.instance.panelLoading.SetActive(true);
        UIMenu.instance.panelTypeGame.SetActive(false);
        UIMenu.instance.panelStart.SetActive(false);
        StartCoroutine(LoadGame(type));
    }
    IEnumerator LoadGame(int type)
    {
        yield return new WaitForSeconds(0.3f);
        GameController.SetGame(type);
    }

    /// <summary>
    /// Sets up the UI, music, player material, record panel and colors for a run and starts the
    /// countdown. Setting currentGame to 1 resets continue pricing, so the first continue costs 90.
    /// </summary>
    public void Game(int type)
    {
        Sound.instance.MusicStop(false);
        Sound.instance.MusicPlay();


        // Tells MenuCamera to glide to the play view; when the camera arrives, its Update enables
        // the follow camera and starts the player.
        MenuCamera.SetStart(true);
        
        UIMenu.instance.panelGame.SetActive(true);
        currentGame = 1;

        MenuCamera.instance.SetBlur(true);
        UIMenu.GetGameCrystal();

        UIMenu.instance.panelWhite.SetAnim(false);

        UIMenu.instance.panelStartTimer.SetActive(true);

        Player.instance.SetMaterial();

        GameController.SetPanelRecord(type);

        UIMenu.instance.numberStart.Play();

        GameController.instance.RandomColor();

        UIMenu.instance.SetTimer();
    }

    /// <summary>
    /// Like OpenRate below, this swaps its own panel with the start panel and plays the button
    /// sound.
    /// </summary>
    public void OpenRemoveAds(bool _open)
    {
        UIMenu.instance.panelStart.SetActive(!_open);
        UIMenu.instance.panelRemoveAds.SetActive(_open);
        Sound.ButtonPlay();
    }

    public void OpenRate(bool _open)
    {
        UIMenu.instance.panelStart.SetActive(!_open);
        UIMenu.instance.panelRate.SetActive(_open);
        Sound.ButtonPlay();
    }

    /// <summary>
    /// Time.timeScale is 1 in the menu and 0 while the lose panel is up, so the shop takes the
    /// place of whichever of those two panels opened it.
    /// </summary>
    public void OpenShop(bool _open)
    {
        if(Time.timeScale == 1)
        {
            UIMenu.instance.panelStart.SetActive(!_open);
        }
        else
        {
            UIMenu.instance.panelLose.SetActive(!_open);
        }

        UIMenu.instance.panelShop.SetActive(_open);
        // Resets the view to the crystal tab before the Shop component on this object refreshes
        // itself.
        OpenShopBall(false);
        GetComponent<Shop>().OpenShop();
        Sound.ButtonPlay();
    }

    public void OpenNotNetwork(bool _open)
    {
        UIMenu.instance.panelNotNetwork.SetActive(_open);
    }

    public void OpenShopBall(bool _open)
    {
        UIMenu.instance.panelCrystal.SetActive(!_open);
        UIMenu.instance.panelShopBall.SetActive(_open);
        PurchaseBall.instance.Open();
        Sound.ButtonPlay();
    }

    /// <summary>
    /// Switches between mode selection and the leaderboard view, and asks ServerTime for its end
    /// time only when opening.
    /// </summary>
    public void OpenLeaderboard(bool _open)
    {
        UIMenu.instance.panelTypeGame.SetActive(!_open);
        UIMenu.instance.panelLeaderboard.SetActive(_open);
        UIMenu.instance.panelTime.SetActive(_open);
        UIMenu.instance.panelList.SetActive(!_open);
        if (_open)
        {
            ServerTime.instance.ToEndServer();
        }
        Sound.ButtonPlay();
    }

    /// <summary>
    /// Keeps the prefix for OpenList and asks for the winner of the table named prefix plus
    /// AwardDay.
    /// </summary>
    public void SetNameLeaderboard(string _name)
    {
        nameTable = _name;
        Leaderbord.GetWinner(_name+ "AwardDay");
    }

    public void DificcultLeadeboard(int i)
    {
        UIMenu.instance.winCrystalText.text = " " + winCrystal[i].ToString();
    }

    /// <summary>
    /// Uses the prefix saved by SetNameLeaderboard, so that call must come first. The table queried
    /// is prefix plus _nameTable, for the saved PlayerID.
    /// </summary>
    public void OpenList(string _nameTable)
    {
        UIMenu.instance.panelLeaderboard.SetActive(false);
        Leaderbord.Get(nameTable + _nameTable, PlayerSave.GetString("PlayerID"));
        Sound.ButtonPlay();

    }

    /// <summary>
    /// Closing credits the leaderboard winner's crystals, sets AwardOncePanel to 1 and saves.
    /// Opening does nothing unless the start panel is active.
    /// </summary>
    public void OpenAwardWin(bool _open)
    {
        if(_open == false)
        {
            UIMenu.instance.panelStart.SetActive(!_open);
            UIMenu.instance.panelAwardWin.SetActive(_open);
            PlayerSave.SetInt("Crystal", PlayerSave.GetInt("Crystal") + Leaderbord.instance.winnerCrystal);
            UIMenu.GetCrystal();
            Sound.ButtonPlay();   
            PlayerSave.SetInt("AwardOncePanel", 1);
            PlayerSaveFile.SaveFile();
        }
        else
        {
            if (UIMenu.instance.panelStart.activeSelf)
            {
                UIMenu.instance.panelStart.SetActive(!_open);
                UIMenu.instance.panelAwardWin.SetActive(_open);
            }
        }
    }

    /// <summary>
    /// Pausing stops time and hides the game panel; resuming does the reverse. The resume button is
    /// found by the child name ButtonResume under the pause panel and made visible every time. A
    /// countdown number that is still showing is hidden either way.
    /// </summary>
    public void Pause(bool _open)
    {
        UIMenu.instance.panelGame.SetActive(!_open);
        UIMenu.instance.panelPause.SetActive(_open);
        UIMenu.instance.textDistacePause.text = Player.instance.distance.ToString() + " " + LocalizationManager.GetWord("m");
        GameObject resumeButton = UIMenu.instance.panelPause.transform.Find("ButtonResume").gameObject;
        resumeButton.SetActive(true);
        Sound.ButtonPlay();
        Time.timeScale = _open ? 0 : 1;
        MenuCamera.instance.SetBlur(!_open);

        UIMenu.instance.panelWhite.SetAnim(_open);

        if (UIMenu.instance.numberStart.gameObject.activeSelf)
        {
            UIMenu.instance.numberStart.gameObject.SetActive(false);
        }

        // Paused means silent. Otherwise the volume is 1 when the Sound save value is 0 and 0 for
        // any other value.
        AudioListener.volume = _open ? 0 : (PlayerSave.GetInt("Sound") == 0) ? 1 : 0;
    }

    /// <summary>
    /// Leaves a run for the start panel: stops the follow camera, returns MenuCamera to menu mode,
    /// updates best distances and leaderboards, resets the player and map, and saves.
    /// </summary>
    public void Menu(bool _open)
    {
        Time.timeScale = 1;

        GameController.instance.mapObj.SetActive(false);
        Camera.main.GetComponent<FallowCamera>().Height();
        Camera.main.GetComponent<FallowCamera>().enabled = false;
        MenuCamera.instance.menu = true;
        MenuCamera.SetStart(false);
        UIMenu.instance.panelPause.SetActive(!_open);
        UIMenu.instance.panelStart.SetActive(_open);
        UIMenu.instance.panelLose.SetActive(false);

        // The run distance also sets how fast MenuCamera returns to the menu view.
        int newDistance = Player.instance.distance;
        MenuCamera.instance.distance = newDistance;
        UIMenu.instance.lastDistance.text = newDistance.ToString() + " " + LocalizationManager.GetWord("m");

        UIMenu.GetCrystal();
        CurvedControls.instance.SetStart();
        
        // A new best for this mode saves the distance and the player's position under NewRecord
        // plus the mode, then submits to that mode's all-time table. A typeGame outside 0 to 2 is
        // saved locally but not submitted. For example, with typeGame 1, a best of 300 and a run
        // of 320, Distance1 becomes 320 and 320 goes to HardAllTime.
        if (newDistance > PlayerSave.GetInt("Distance"+ typeGame))
        {
            PlayerSave.SetInt("Distance" + typeGame, newDistance);
            PlayerSave.SetPosition("NewRecord" + typeGame, Player.instance.gameObject.transform.position);
            switch(typeGame)
            {
                case 0:
                    Leaderbord.Set("EasyAllTime", PlayerSave.GetString("PlayerID"), PlayerSave.GetString("NamePlayer"), newDistance);
                    break;

                case 1:
                    Leaderbord.Set("HardAllTime", PlayerSave.GetString("PlayerID"), PlayerSave.GetString("NamePlayer"), newDistance);
                    break;

                case 2:
                    Leaderbord.Set("HardcoreAllTime", PlayerSave.GetString("PlayerID"), PlayerSave.GetString("NamePlayer"), newDistance);
                    break;
            }
        }

        // The daily best is checked separately, so a run can update the daily table without
        // beating the all-time best.
        if (newDistance > PlayerSave.GetInt("TodayDistance"+ typeGame))
        {
            PlayerSave.SetInt("TodayDistance" + typeGame, newDistance);
            switch(typeGame)
            {
                case 0:
                    Leaderbord.Set("EasyToday", PlayerSave.GetString("PlayerID"), PlayerSave.GetString("NamePlayer"), newDistance);
                    break;

                case 1:
                    Leaderbord.Set("HardToday", PlayerSave.GetString("PlayerID"), PlayerSave.GetString("NamePlayer"), newDistance);
                    break;

                case 2:
                    Leaderbord.Set("HardcoreToday", PlayerSave.GetString("PlayerID"), PlayerSave.GetString("NamePlayer"), newDistance);
                    break;
            }
        }

        Player.instance.SetStartPos();
        PlayerSaveFile.SaveFile();
        Sound.ButtonPlay();

        GameController.instance.DestroyMap();

        // Restores the listener volume from the Sound save value, since pausing had set it to 0.
        AudioListener.volume = (PlayerSave.GetInt("Sound") == 0) ? 1 : 0;

        Sound.instance.MusicStop(true);
        GetComponent<Video>().VideoView();
        GetComponent<Leaderbord>().Start();
    }

    /// <summary>
    /// Ends a run from the lose screen. It does the same distance, record, leaderboard and reset
    /// work as Menu, but leaves the pause and start panels and the listener volume as they are, and
    /// it counts the run toward the rating prompt.
    /// </summary>
    public void ContinueOver()
    {
        Time.timeScale = 1;

        GameController.instance.mapObj.SetActive(false);
        Camera.main.GetComponent<FallowCamera>().Height();
        Camera.main.GetComponent<FallowCamera>().enabled = false;
        MenuCamera.instance.menu = true;
        MenuCamera.SetStart(false);
        
        int newDistance = Player.instance.distance;
        MenuCamera.instance.distance = newDistance;
        UIMenu.instance.lastDistance.text = newDistance.ToString() + " " + LocalizationManager.GetWord("m");

        UIMenu.GetCrystal();
        CurvedControls.instance.SetStart();

        if (newDistance > PlayerSave.GetInt("Distance" + typeGame))
        {
            PlayerSave.SetInt("Distance" + typeGame, newDistance);
            PlayerSave.SetPosition("NewRecord" + typeGame, Player.instance.gameObject.transform.position);
            switch (typeGame)
            {
                case 0:
                    Leaderbord.Set("EasyAllTime", PlayerSave.GetString("PlayerID"), PlayerSave.GetString("NamePlayer"), newDistance);
                    break;

                case 1:
                    Leaderbord.Set("HardAllTime", PlayerSave.GetString("PlayerID"), PlayerSave.GetString("NamePlayer"), newDistance);
                    break;

                case 2:
                    Leaderbord.Set("HardcoreAllTime", PlayerSave.GetString("PlayerID"), PlayerSave.GetString("NamePlayer"), newDistance);
                    break;
            }
        }

        if (newDistance > PlayerSave.GetInt("TodayDistance" + typeGame))
        {
            PlayerSave.SetInt("TodayDistance" + typeGame, newDistance);
            switch (typeGame)
            {
                case 0:
                    Leaderbord.Set("EasyToday", PlayerSave.GetString("PlayerID"), PlayerSave.GetString("NamePlayer"), newDistance);
                    break;

                case 1:
                    Leaderbord.Set("HardToday", PlayerSave.GetString("PlayerID"), PlayerSave.GetString("NamePlayer"), newDistance);
                    break;

                case 2:
                    Leaderbord.Set("HardcoreToday", PlayerSave.GetString("PlayerID"), PlayerSave.GetString("NamePlayer"), newDistance);
                    break;
            }
        }

        Player.instance.SetStartPos();
        PlayerSaveFile.SaveFile();
        Sound.ButtonPlay();

        GameController.instance.DestroyMap();

        Sound.instance.MusicStop(true);
        GetComponent<Video>().VideoView();
        GetComponent<Leaderbord>().Start();

        //count rate
        if (PlayerSave.GetInt("Rate") == 0)
            RateCounter++;

        // While the Rate save value is 0, every fourth counted run closes the lose panel and opens
        // the rating panel; multiples of 5, 10 and 15 only log analytics events. At a count of 20,
        // Rate4, Rate5 and Rate10 all fire.
        if(PlayerSave.GetInt("Rate") == 0 && RateCounter % 4 == 0)
        {
            Analytics.CustomEvent("Rate4", new Dictionary<string, object>());
            UIMenu.instance.panelLose.SetActive(false);
            OpenRate(true);
        }

        if (PlayerSave.GetInt("Rate") == 0 && RateCounter % 5 == 0)
        {
            Analytics.CustomEvent("Rate5", new Dictionary<string, object>());
        }

        if (PlayerSave.GetInt("Rate") == 0 && RateCounter % 10 == 0)
        {
            Analytics.CustomEvent("Rate10", new Dictionary<string, object>());
        }

        if (PlayerSave.GetInt("Rate") == 0 && RateCounter % 15 == 0)
        {
            Analytics.CustomEvent("Rate15", new Dictionary<string, object>());
        }
    }

    /// <summary>
    /// Ends the run the same way Menu does, then opens the settings screen through
    /// Setting.instance.
    /// </summary>
    public void OpenSettings(bool _open)
    {
        Time.timeScale = 1;
        GameController.instance.mapObj.SetActive(false);
        Camera.main.GetComponent<FallowCamera>().Height();
        Camera.main.GetComponent<FallowCamera>().enabled = false;
        MenuCamera.instance.menu = true;
        MenuCamera.SetStart(false);
        UIMenu.instance.panelPause.SetActive(!_open);
        UIMenu.instance.panelStart.SetActive(_open);
        UIMenu.instance.panelLose.SetActive(false);

        int newDistance = Player.instance.distance;
        MenuCamera.instance.distance = newDistance;
        UIMenu.instance.lastDistance.text = newDistance.ToString() + " " + LocalizationManager.GetWord("m");

        UIMenu.GetCrystal();
        CurvedControls.instance.SetStart();

        if (newDistance > PlayerSave.GetInt("Distance" + typeGame))
        {
            PlayerSave.SetInt("Distance" + typeGame, newDistance);
            PlayerSave.SetPosition("NewRecord" + typeGame, Player.instance.gameObject.transform.position);
            switch (typeGame)
            {
                case 0:
                    Leaderbord.Set("EasyAllTime", PlayerSave.GetString("PlayerID"), PlayerSave.GetString("NamePlayer"), newDistance);
                    break;

                case 1:
                    Leaderbord.Set("HardAllTime", PlayerSave.GetString("PlayerID"), PlayerSave.GetString("NamePlayer"), newDistance);
                    break;

                case 2:
                    Leaderbord.Set("HardcoreAllTime", PlayerSave.GetString("PlayerID"), PlayerSave.GetString("NamePlayer"), newDistance);
                    break;
            }
        }

        if (newDistance > PlayerSave.GetInt("TodayDistance" + typeGame))
        {
            PlayerSave.SetInt("TodayDistance" + typeGame, newDistance);
            switch (typeGame)
            {
                case 0:
                    Leaderbord.Set("EasyToday", PlayerSave.GetString("PlayerID"), PlayerSave.GetString("NamePlayer"), newDistance);
                    break;

                case 1:
                    Leaderbord.Set("HardToday", PlayerSave.GetString("PlayerID"), PlayerSave.GetString("NamePlayer"), newDistance);
                    break;

                case 2:
                    Leaderbord.Set("HardcoreToday", PlayerSave.GetString("PlayerID"), PlayerSave.GetString("NamePlayer"), newDistance);
                    break;
            }
        }

        Player.instance.SetStartPos();
        PlayerSaveFile.SaveFile();
        Sound.ButtonPlay();

        GameController.instance.DestroyMap();

        AudioListener.volume = (PlayerSave.GetInt("Sound") == 0) ? 1 : 0;
        Sound.instance.MusicStop(true);
        GetComponent<Video>().VideoView();
        GetComponent<Leaderbord>().Start();
        Setting.instance.OpenSetting(true);
    }

    /// <summary>
    /// Opening waits until the white overlay image is fully transparent (alpha 0 or less); a call
    /// made while it still shows is dropped, not queued. Closing always goes through.
    /// </summary>
    public void Lose(bool _open)
    {
        if(_open)
        {
            if (UIMenu.instance.panelWhite.gameObject.GetComponent<Image>().color.a <= 0)
            {
                OpenLose(_open);
            }
        }
        else
        {
            OpenLose(_open);
        }
    }

    /// <summary>
    /// Stops time while the lose panel is up. On the first attempt it loads a continue video, and
    /// on later attempts it hides the video button, so a video continue is offered once per run.
    /// </summary>
    void OpenLose(bool _open)
    {
        UIMenu.instance.panelGame.SetActive(!_open);
        UIMenu.instance.panelLose.SetActive(_open);
        UIMenu.instance.textDistaceLose.text = Player.instance.distance.ToString() + " " + LocalizationManager.GetWord("m");
        Time.timeScale = _open ? 0 : 1;
        UIMenu.instance.loseTime.Play("New State");

        if (_open)
        {
            if(currentGame == 1)
            {
                GetComponent<VideoContinue>().LoadVideo();
            }
            else
            {
                UIMenu.instance.buttonVideoGame.SetActive(false);
            }

            // For attempt 2 and above, this doubles lastCrystalContinue on every call, so opening
            // the panel again without a continue in between raises the price again.
            crystalContinue = CrystalContinueGame(currentGame);
            UIMenu.instance.continueCrystalText.text = " " + crystalContinue.ToString();
            UIMenu.instance.buttonCrystalContinue.SetActive(true);

            UIMenu.instance.loseTime.SetBool("Play", _open);
        }
        else
        {
            Sound.ButtonPlay();
        }
        MenuCamera.instance.SetBlur(!_open);
        UIMenu.instance.panelWhite.SetAnim(_open);

        Sound.instance.MusicPause(_open);
    }

    /// <summary>
    /// _byVideo 0 charges crystalContinue, or sends the player to the shop if the balance is too
    /// low; any other value skips payment. The method then restores the player, raises the attempt
    /// count, closes the lose panel, clears the steering flags, saves and restarts the timer.
    /// </summary>
    public void Countinue(int _byVideo)
    {
        if (_byVideo == 0)
        {
            if (PlayerSave.GetInt("Crystal") < crystalContinue)
            {
                UIMenu.instance.panelLose.SetActive(false);
                OpenShop(true);
                return;
            }
            PlayerSave.SetInt("Crystal", PlayerSave.GetInt("Crystal") - crystalContinue);
            Sound.ButtonPlay();
        }
        Player.instance.SetCountinue();
        currentGame++;
        Lose(false);
        UIMenu.GetGameCrystal();
        PlayerSaveFile.SaveFile();
        Player.instance.left = false;
        Player.instance.right = false;
        UIMenu.instance.SetTimer();
        // Reads the static gameType rather than typeGame; both hold the same mode after a load
        // through SelectType.
        if (gameType != 0)
            GameController.GetClock(6);
    }

    /// <summary>
    /// Price for attempt currentGame: 90 for the first, then double the previous price, so attempts
    /// 1, 2 and 3 cost 90, 180 and 360, and 0 or less gives 0. The result is kept in
    /// lastCrystalContinue for the next doubling.
    /// </summary>
    int CrystalContinueGame(int currentGame)
    {
        int crystalCount = 0;
        if(currentGame == 1)
        {
            crystalCount = currentGame * 90;
        }
        else if(currentGame >= 2)
        {
            crystalCount = 2 * lastCrystalContinue;
        }

        lastCrystalContinue = crystalCount;
        return crystalCount;
    }

    public void Exit(bool _open)
    {
        UIMenu.instance.panelStart.SetActive(!_open);
        UIMenu.instance.panelExit.SetActive(_open);
    }

    public void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Escape (also the Android back button) opens the exit panel only from the start panel; other
    /// screens ignore it.
    /// </summary>
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(UIMenu.instance.panelStart.activeSelf)
            {
                Exit(true);
            }
        }
    }
}
