/*
 * Backs the settings menu and the store actions next to it. Awake sets the frame-rate target and
 * the master volume from the saved "Sound" flag. Start seeds default control values, re-arms the
 * rate prompt when the app version changes and shows or hides the rate, group and remove-ads
 * buttons. The toggles store 0 for on and 1 for off. Opening the settings panel fills its widgets,
 * and closing it saves the file. Rating and joining the group each add 500 crystals.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class Setting : MonoBehaviour
{
    public static Setting instance;

    public string urlAndroidSite;
    public string urlIosSite;

    public Canvas _canvas;

    void Awake()
    {
        instance = this;
        Application.targetFrameRate = 60;
        // A saved 0 means sound on, giving full volume.
        AudioListener.volume = (PlayerSave.GetInt("Sound") == 0) ? 1 : 0;
    }

    void Start()
    {
        // A sensitivity of 0 counts as unset, so on first run this picks buttons, sensitivity 1
        // and button sensitivity 0.7. A saved value of exactly 0 is also replaced here.
        if (PlayerSave.GetFloat("Sensivity")==0)
        {
            PlayerSave.SetInt("Controll", 1);
            PlayerSave.SetFloat("Sensivity", 1f);
            PlayerSave.SetFloat("SensivityButton", 0.7f);
        }

        // A new app version sets Rate back to 0, which shows the rate button again and lets Rate
        // pay its 500 again.
        if(Application.version!= PlayerSave.GetString("VersionGame"))
        {
            PlayerSave.SetInt("Rate", 0);
            PlayerSave.SetString("VersionGame", Application.version);
        }

        UIMenu.instance.buttonRate.SetActive(PlayerSave.GetInt("Rate") == 0);
        UIMenu.instance.buttonFacebook.SetActive(PlayerSave.GetInt("FacebookGroup") == 0);
        UIMenu.instance.buttonRemove.SetActive(PlayerSave.GetInt("AdsOff") == 0);

    }

    public void OpenSetting(bool _open)
    {
        UIMenu.instance.panelLose.SetActive(false);
        UIMenu.instance.panelStart.SetActive(!_open);
        UIMenu.instance.panelSetting.SetActive(_open);

        if (_open)
        {
            UIMenu.instance.sound.isOn = PlayerSave.GetInt("Sound") == 0;
            UIMenu.instance.music.isOn = PlayerSave.GetInt("Music") == 0;
            // Toggle on means accelerometer, stored as 0; Player treats 1 as buttons.
            UIMenu.instance.controll.isOn= PlayerSave.GetInt("Controll") == 0;
            // Runs after the toggle is set because Controll reads the toggle, not the saved value.
            Controll();
            UIMenu.instance.namePlayer.placeholder.GetComponent<Text>().text = PlayerSave.GetString("NamePlayer");
            UIMenu.instance.namePlayer.text = PlayerSave.GetString("NamePlayer");

            UIMenu.instance.idPlayer.text = LocalizationManager.GetWord("YourID") + " " + PlayerSave.GetString("PlayerID");
        }
        else
        {
            PlayerSaveFile.SaveFile();
        }
        Sound.ButtonPlay();
    }

    public void WriteToUs()
    {
        string email = "support@gamestudio.example";
        string subject = WWW.EscapeURL("Slope");
        string body = WWW.EscapeURL("Devices_info" + "__devicesModel_" + SystemInfo.deviceModel + "__devicesName_" + SystemInfo.deviceName + "__devicesType_" + SystemInfo.deviceType + "__memorySize_" + SystemInfo.systemMemorySize + "__devicesSystem_" + SystemInfo.operatingSystem + "__processorCount_" + SystemInfo.processorCount);
        // Opens a mail draft whose body is the URL-escaped device model, name, type, memory, OS
        // and CPU count.
        Application.OpenURL(string.Format("mailto:{0}?subject={1}&body={2}", email, subject, body));
        Sound.ButtonPlay();
    }

    public void OpenCredits(bool _open)
    {
        UIMenu.instance.panelSetting.SetActive(!_open);
        UIMenu.instance.panelCredits.SetActive(_open);
        Sound.ButtonPlay();
    }

    public void OpenMoreGames(bool _open)
    {
        UIMenu.instance.panelSetting.SetActive(!_open);
        UIMenu.instance.panelMoreGames.SetActive(_open);
        Sound.ButtonPlay();
    }

    public void SetSound()
    {
        PlayerSave.SetInt("Sound", UIMenu.instance.sound.isOn ? 0 : 1);
        AudioListener.volume = (PlayerSave.GetInt("Sound") == 0) ? 1 : 0;

        Sound.ButtonPlay();
    }

    public void SetMusic()
    {
        PlayerSave.SetInt("Music", UIMenu.instance.music.isOn ? 0 : 1);
        Sound.instance.MusicStop(true);
        Sound.ButtonPlay();
    }

    public void SetControll()
    {
        // Toggle on stores 0, which selects accelerometer steering in Player.FixedUpdate.
        PlayerSave.SetInt("Controll", UIMenu.instance.controll.isOn ? 0 : 1);
        Controll();
        Sound.ButtonPlay();
    }

    /// <summary>
    /// Points the label and the slider at the sensitivity the current mode uses; SetSensivity
    /// writes the slider back to that same key.
    /// </summary>
    void Controll()
    {
        UIMenu.instance.controllText.text = UIMenu.instance.controll.isOn ? LocalizationManager.GetWord("Accelerometr") : LocalizationManager.GetWord("Buttons"); 
        UIMenu.instance.sensivity.gameObject.SetActive(true); 
        UIMenu.instance.sensivity.value = UIMenu.instance.controll.isOn ? PlayerSave.GetFloat("Sensivity") : PlayerSave.GetFloat("SensivityButton"); 
    }

    public void SetSensivity()
    {
        if (UIMenu.instance.controll.isOn)
        {
            PlayerSave.SetFloat("Sensivity", UIMenu.instance.sensivity.value);
        }
        else
        {
            PlayerSave.SetFloat("SensivityButton", UIMenu.instance.sensivity.value);
        }
    }

    public void SetName()
    {
        // An empty field keeps the previously stored name.
        if(UIMenu.instance.namePlayer.text==string.Empty)
        {
            UIMenu.instance.namePlayer.text = PlayerSave.GetString("NamePlayer");
        }

        PlayerSave.SetString("NamePlayer", UIMenu.instance.namePlayer.text);
        Sound.ButtonPlay();
    }

    public void Rate()
    {
        // The 500 crystals are paid only while Rate is not 1, and Rate is set to 1 right after.
        if (PlayerSave.GetInt("Rate") != 1)
        {
            PlayerSave.SetInt("Crystal", PlayerSave.GetInt("Crystal") + 500);
        }
        PlayerSave.SetInt("Rate",1);
        PlayerSaveFile.SaveFile();
        UIMenu.GetCrystal();
        // The field only gates opening the page; the store link is built from
        // Application.identifier.
        if(urlAndroidSite!= string.Empty)
        Application.OpenURL("market://details?id=" + Application.identifier);
        MainMenu.instance.OpenRate(false);
        Analytics.CustomEvent("Rate1", new Dictionary<string, object>());
        Sound.ButtonPlay();
    }

    /// <summary>
    /// Matches Rate except that it leaves the rate panel alone and logs a different event.
    /// </summary>
    public void RateLoosePanel()
    {
        if (PlayerSave.GetInt("Rate") != 1)
        {
            PlayerSave.SetInt("Crystal", PlayerSave.GetInt("Crystal") + 500);
        }
        PlayerSave.SetInt("Rate",1);
        PlayerSaveFile.SaveFile();
        UIMenu.GetCrystal();

        if (urlAndroidSite != string.Empty)
            Application.OpenURL("market://details?id=" + Application.identifier);
        Analytics.CustomEvent("Rate2", new Dictionary<string, object>());
        Sound.ButtonPlay();
    }

    public void OpenLang(bool _open)
    {
        UIMenu.instance.panelSetting.SetActive(!_open);
        UIMenu.instance.panelLang.SetActive(_open);
        Sound.ButtonPlay();
    }

    public void SetLang(string _lang)
    {
        LocalizationManager.SetLangKey(_lang);
        PlayerSaveFile.SaveFile();
        Controll();
        // The ID line is built in code, so it is rebuilt in the new language here.
        UIMenu.instance.idPlayer.text = LocalizationManager.GetWord("YourID") + " " + PlayerSave.GetString("PlayerID");
        Sound.ButtonPlay();
    }

    public void Subscribe()
    {
        // No flag guards this grant; FacebookGroup only hides the button, here and in Start.
        PlayerSave.SetInt("Crystal", PlayerSave.GetInt("Crystal") + 500);
        Application.OpenURL("https://www.facebook.com/groups/example-game-group/");
        PlayerSave.SetInt("FacebookGroup",1);
        UIMenu.GetCrystal();
        UIMenu.instance.buttonFacebook.SetActive(false);
        PlayerSaveFile.SaveFile();
        Sound.ButtonPlay();
    }

    public void GetGameAndroid(string url)
    {
        Application.OpenURL(url);
    }

    public void GetGameIos(string url)
    {
       
    }
   
}
