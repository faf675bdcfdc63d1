using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UnityEngine.Analytics;

public class Shop : MonoBehaviour
{
    public GameObject timePanel;
    public Text timeShop;
    public Text timeStartPanel;

    private DateTime endTime;
    private int discount;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.2f);
        // The first run records the day that the discount cycle counts from. Days are counted
        // from DateTime.MinValue, so they keep growing across months and years.
        int today = (DateTime.Now - DateTime.MinValue).Days;
        if (PlayerSave.GetInt("ActionStart") == 0)
        {
            PlayerSave.SetInt("ActionTime", today);
            PlayerSave.SetInt("ActionStart", 1);
            PlayerSave.SetInt("DateActionDay", 1);
            SetTimeRate();
        }

        // The offer appears once the day reaches ActionTime + 7 + TimesDiscount. It ends when the
        // day reaches DateActionDay, which is set to tomorrow here.
        if (today >= PlayerSave.GetInt("ActionTime") + 7 + PlayerSave.GetInt("TimesDiscount") && PlayerSave.GetInt("ShopPanel2") == 0)
        {
            UIMenu.instance.panelDiscount.SetActive(true);
            PlayerSave.SetInt("ShopPanel2", 1);
            PlayerSave.SetInt("DateActionDay", today + 1);
            print("action");
        }

        UIMenu.instance.panelTimeDiscount.SetActive(false);

        // The start of day DateActionDay is the midnight that ends the offer.
        endTime = DateTime.MinValue.AddDays(PlayerSave.GetInt("DateActionDay"));

        if (PlayerSave.GetInt("DateActionDay") <= today && PlayerSave.GetInt("ShopPanel2") == 1)
        {

            PlayerSave.SetInt("ShopPanel2", 0);
            PlayerSave.SetInt("ActionStart", 0);
            // Pushes the next offer 7 more days out.
            PlayerSave.SetInt("TimesDiscount", PlayerSave.GetInt("TimesDiscount") + 7);
            print("end action");
        }
        if (PlayerSave.GetInt("ShopPanel2") == 1)
        {
            UIMenu.instance.panelTimeDiscount.SetActive(true);
            Analytics.CustomEvent("Discount", new Dictionary<string, object>());
        }
        else
        {
            UIMenu.instance.panelTimeDiscount.SetActive(false);
        }
        // Caches the flag for OpenShop and Update. It is only refreshed here.
        discount = PlayerSave.GetInt("ShopPanel2");
        PlayerSaveFile.SaveFile();
    }

    public void Ok()
    {
        UIMenu.instance.panelDiscount.SetActive(false);
        MainMenu.instance.OpenShop(true);
        OpenShop();
        Analytics.CustomEvent("Ok open discount ", new Dictionary<string, object>());
        Sound.ButtonPlay();
    }

    public void No()
    {
        UIMenu.instance.panelDiscount.GetComponent<Animator>().SetBool("rev", true);
        Analytics.CustomEvent("No open discount ", new Dictionary<string, object>());
        Sound.ButtonPlay();
    }

    public void OpenShop()
    {
        for (int i = 0; i < UIMenu.instance.panelShopDis.Length; i++)
        {
            if(discount==0)
            {
                UIMenu.instance.panelShopDis[i].SetActive(false);
                timePanel.SetActive(false);
            }
            else
            {
                UIMenu.instance.panelShopDis[i].SetActive(true);
                timePanel.SetActive(true);
            }
        }
    }

    public void SetTimeRate()
    {
        // Stores tomorrow's day of year.
        PlayerSave.SetInt("TimeRate", DateTime.Now.DayOfYear + 1);
    }

    private void Update()
    {
        if (discount == 1)
        {
            TimeSpan t = endTime.Subtract(DateTime.Now);
            string countDown = string.Format("{0}"+ LocalizationManager.GetWord("h")+" : {1}"+ LocalizationManager.GetWord("m"), t.Hours, t.Minutes);
            if (UIMenu.instance.panelShop.activeSelf)
            {
                timeShop.text = countDown;
            }

            timeStartPanel.text = countDown;
            // Past midnight the saved flags are cleared, but discount stays 1, so the countdown
            // keeps running until Start runs again.
            if (t.TotalHours < 0)
            {
                PlayerSave.SetInt("ShopPanel2", 0);
                PlayerSave.SetInt("ActionStart", 0);
            }
        }
    }

}
