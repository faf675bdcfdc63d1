/*
 * Runs the ball shop. Select highlights one ball and stores its index; Price uses that index to
 * set the cost, which is 0 if the ball is already owned ("PlayerBall"+index nonzero), and to show
 * or hide the buy button. BuyBall then charges that cost, marks the ball owned and current, and
 * saves.
 */
using UnityEngine;

public class PurchaseBall : MonoBehaviour
{
    public static PurchaseBall instance;

    public GameObject[] imgSelectable;

    private int selectBall;

    private int price;

    public GameObject buttonBuy;

    void Start ()
    {
        // Set in Start rather than Awake, so other scripts see null during their own Awake.
        instance = this;
	}

    public void Open()
    {
        for(int i=0;i<imgSelectable.Length;i++)
        {
            imgSelectable[i].SetActive(false);
        }

        buttonBuy.SetActive(false);
        UIMenu.instance.notEngouhCrystal.enabled = false;

        UIMenu.instance.priceBall.text = string.Empty;
    }

    public void Select(int ball)
    {
        selectBall = ball;
        for (int i = 0; i < imgSelectable.Length; i++)
        {
            imgSelectable[i].SetActive(false);
        }
        // ball must be a valid index into imgSelectable.
        imgSelectable[ball].SetActive(true);
        Sound.ButtonPlay();
    }

    public void Price(int _price)
    {
        if (PlayerSave.GetInt("PlayerBall" + selectBall) == 0)
        {
            price = _price;
        }
        else
            price = 0;


        if (PlayerSave.GetInt("Crystal") >= price)
        {
            buttonBuy.SetActive(true);
        }
        else
        {
            buttonBuy.SetActive(false);
        }
        UIMenu.instance.priceBall.text = " " + price.ToString();
        UIMenu.instance.notEngouhCrystal.enabled = !buttonBuy.activeSelf;
    }

    public void BuyBall()
    {
        PlayerSave.SetInt("Ball", selectBall);
        PlayerSave.SetInt("PlayerBall" + selectBall, 1);
        // Charges the price stored by the most recent Price call, which is 0 for an owned ball.
        PlayerSave.SetInt("Crystal", PlayerSave.GetInt("Crystal") - price);
        UIMenu.GetCrystal();
        UIMenu.instance.priceBall.text = " " + 0;
        PlayerSaveFile.SaveFile();
        UIMenu.instance.panelBuyOk.SetActive(true);
        Sound.ButtonPlay();
        // Refreshes the player's crash prefab to match the new ball.
        Player.instance.SetBall();
    }
}
