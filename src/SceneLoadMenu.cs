/*
 * Runs the loading scene. Awake loads the save file, and Start localises the labels and calls
 * GetLoad after 1 s. A player with no stored ID gets a random one and sees the name panel 2 s
 * later; a returning player goes to "Scene_0" after 2 s. Ok plays the panel's closing animation,
 * then loads the same scene 2 s later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;

public class SceneLoadMenu : MonoBehaviour
{
    public GameObject panelName;

    public InputField inputName;

    public Text[] lang;

    public Animator _anim;

    void Awake()
    {
        PlayerSaveFile.LoadFile();

    }

    void Start()
    {
        Invoke("GetLoad", 1);
        for(int i=0;i<lang.Length;i++)
        {
            lang[i].text = LocalizationManager.GetWord("Load" + i);
        }
    }

    void GetLoad()
    {
        if (PlayerSave.GetString("PlayerID") == string.Empty)
        {
            // Random.Range with ints excludes the maximum, so the suffix runs from 0 to 99999998.
            PlayerSave.SetString("PlayerID", "twb" + UnityEngine.Random.Range(0, 99999999));
            Invoke("NamePl", 2);
        }
        else 
        Invoke("Load", 2);
    }

    IEnumerator Finish()
    {
        yield return new WaitForSeconds(2);
        SceneManager.LoadScene("Scene");
    }

    public void SetName()
    {
        if(inputName.text== string.Empty)
        {
            // An empty name becomes "Player" plus 0 to 9998.
            inputName.text = "Player" + UnityEngine.Random.Range(0, 9999);
        }
        PlayerSave.SetString("NamePlayer", inputName.text);
       print("ID " + PlayerSave.GetString("PlayerID"));
        PlayerSaveFile.SaveFile();
    }

    public void NamePl()
    {
        panelName.SetActive(true);
    }

    public void Ok()
    {
        _anim.SetBool("rev",true);
        Invoke("Load", 2);
    }

    void Load()
    {
        SceneManager.LoadScene("Scene_0");
    }
}
