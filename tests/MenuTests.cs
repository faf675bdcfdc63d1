/*
 * Drives the game's menus end to end through the Game harness. Each test builds a Game from a save
 * string: Returning with semicolon-joined overrides appended, the default save, or null for none.
 * It then starts or runs the game for a number of frames, acts through command strings such as
 * "click Class.Method arg", "set Path value" or "key Name", and checks panels, texts and
 * PlayerSave values. PlayerSave, the UI references, Application.quitting and the Gizmos fields are
 * static, so every assert reads whatever the last frames left there. Calling
 * PlayerSaveFile.LoadFile before an assert proves that a value reached the save file and not only
 * memory.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

public class MenuTests
{
	/// <summary>Days since DateTime.MinValue, as the shop counts them.</summary>
	static readonly int Today = (DateTime.Now - DateTime.MinValue).Days;

	[Fact]
	public void NewPlayer()
	{
		using var game = new Game(save: null).Start("Loading", 1);
		Assert.Equal("Loading...", Find("lang").GetComponent<Text>().text);
		// With no save, 185 more frames must produce a player ID of the form twb followed by
		// digits and bring up the name panel.
		game.Frames(185);
		Assert.Matches("^twb[0-9]+$", PlayerSave.GetString("PlayerID"));
		Assert.True(Find("panelName").activeSelf);
		// After SetName and Ok the saved name must be Player followed by digits, and it must
		// survive the load of Scene_0 125 frames later.
		game.Do("click SceneLoadMenu.SetName", "click SceneLoadMenu.Ok");
		string name = PlayerSave.GetString("NamePlayer");
		Assert.Matches("^Player[0-9]+$", name);
		game.Frames(125);
		Assert.Equal("Scene_0", Application.loadedLevelName);
		Assert.Equal(name, PlayerSave.GetString("NamePlayer"));
	}

	[Fact]
	public void ReturningPlayer()
	{
		// A returning save is still in Loading at frame 175 and must reach Scene_0 within 10 more
		// frames while keeping its stored ID twb7.
		using var game = new Game().Start("Loading", 175);
		Assert.Equal("Loading", Application.loadedLevelName);
		game.Frames(10);
		Assert.Equal("Scene_0", Application.loadedLevelName);
		Assert.Equal("twb7", PlayerSave.GetString("PlayerID"));
	}

	[Fact]
	public void MenuStart()
	{
		// The stored version 0.9 differs from Application.version, 1.0 in the stub, so Rate must
		// be reset to 0 and the rate button shown again. FacebookGroup=1 hides the Facebook
		// button, and with no AdsOff the remove-ads button stays.
		using var game = new Game(Returning + ";Crystal=50;VersionGame=0.9;Rate=1;FacebookGroup=1").Start(frames: 1);
		Assert.Equal("50", UI.crystal.text);
		Assert.Equal(1, PlayerSave.GetInt("Controll"));
		Assert.Equal(1, PlayerSave.GetFloat("Sensivity"));
		Assert.Equal(0.7f, PlayerSave.GetFloat("SensivityButton"));
		Assert.Equal(0, PlayerSave.GetInt("Rate"));
		Assert.Equal(Application.version, PlayerSave.GetString("VersionGame"));
		Assert.True(UI.buttonRate.activeSelf);
		Assert.False(UI.buttonFacebook.activeSelf);
		Assert.True(UI.buttonRemove.activeSelf);
		Assert.True(UI.panelLoading.activeSelf);
		// The loading panel is up after one frame and gives way to the start panel within 60 more,
		// showing a last distance of 0 m.
		game.Frames(60);
		Assert.True(UI.panelStart.activeSelf);
		Assert.False(UI.panelLoading.activeSelf);
		Assert.Equal("0 m", UI.lastDistance.text);
	}

	[Fact]
	public void SameVersionKeepsRateAndAdsOffHidesRemoveAds()
	{
		// Unlike MenuStart, the stored version equals Application.version here, so Rate=1 is kept
		// and the rate button stays hidden. AdsOff=1 hides remove-ads, and the saved Controll=0
		// and Sensivity=2 are kept.
		using var game = new Game(Returning + ";VersionGame=1.0;Rate=1;AdsOff=1;Sensivity=2;Controll=0").Start(frames: 1);
		Assert.False(UI.buttonRate.activeSelf);
		Assert.False(UI.buttonRemove.activeSelf);
		Assert.Equal(0, PlayerSave.GetInt("Controll"));
		Assert.Equal(2, PlayerSave.GetFloat("Sensivity"));
	}

	/// <summary>
	/// Each row sits just on either side of the thresholds: Hard opens at 100 m in Easy, Hardcore
	/// at 500 m in Hard, both inclusive. The second row shows that Hardcore opens even while Hard
	/// is still locked (99 m in Easy).
	/// </summary>
	[Theory]
	[InlineData(100, 499, true, false)]
	[InlineData(99, 500, false, true)]
	public void ModeSelect(int easy, int hard, bool hardOpen, bool hardcoreOpen)
	{
		using var game = new Game(Returning + ";Distance0=" + easy + ";Distance1=" + hard).Start();
		game.Do("click MainMenu.OpenType true");
		Assert.True(UI.panelTypeGame.activeSelf);
		Assert.Equal(easy + " m", UI.bestDistanceEasy.text);
		Assert.Equal(hard + " m", UI.bestDistanceHard.text);
		Assert.Equal(hardOpen, UI.buttonHardPlay.activeSelf);
		Assert.Equal(hardOpen ? "Hard" : "Hard: 100 m in Easy", UI.textHardButton.text);
		Assert.Equal(hardcoreOpen, UI.buttonHardcorePlay.activeSelf);
		Assert.Equal(hardcoreOpen ? "Hardcore" : "Hardcore: 500 m in Hard", UI.textHardcoreButton.text);
		Assert.All(UI.buttonLeaderboard, b => Assert.True(b.activeSelf));
		Assert.Equal("", UI.textNotConnection.text);
	}

	[Fact]
	public void RecordsOnTheWayBack()
	{
		// An Easy best of 40 m and a daily best of 500 m dated today set up a run that beats the
		// all-time record but not today's.
		using var game = new Game(Returning + ";Distance0=40;TodayDistance0=500;DayOfYear=" + DateTime.Now.DayOfYear).Run();
		// The game is paused once the ball is past 50 m, so the distance and position read next
		// are the ones the run ends with.
		game.Until(() => Ball.distance > 50).Do("click MainMenu.Pause true");
		int reached = Ball.distance;
		Vector3 at = Ball.transform.position;
		game.Do("click MainMenu.Menu true").Frames(300);
		Assert.Equal(reached + " m", UI.lastDistance.text);
		// The pause position becomes the Easy record marker, and TodayDistance0 stays 500 because
		// a little over 50 m does not beat it.
		Assert.Equal(at, PlayerSave.GetPosition("NewRecord0"));
		Assert.Equal(500, PlayerSave.GetInt("TodayDistance0"));
		// The scores file must hold exactly one line (board, ID, name, distance, each followed by
		// a tab), so only the all-time Easy board gets the score.
		Assert.Equal("EasyAllTime\ttwb7\tAnn\t" + reached + "\t", File.ReadAllText(game.scores).Trim('\n'));
		// Reloading from the file proves that the new best replaced 40 on disk, not just in
		// memory.
		PlayerSaveFile.LoadFile();
		Assert.Equal(reached, PlayerSave.GetInt("Distance0"));
		Assert.InRange(Vector3.Distance(Camera.main.transform.position, Find("targetMenu").transform.position), 0, 0.1f);
		game.Do("click MainMenu.OpenType true", "click MainMenu.SelectType 0").Frames(30);
		// With mode 0 chosen, the record panel stands at x 0, 12 units above the record point; for
		// example, a record at (0.3, 5, 80) puts it at (0, 17, 80).
		Assert.Equal(new Vector3(0, at.y + 12, at.z), Find("panelRecord").transform.position);
	}

	[Theory]
	[InlineData(0, true)]
	[InlineData(1, false)]
	public void RatePromptEveryFourthGameOver(int rate, bool prompt)
	{
		using var game = new Game(Returning + ";VersionGame=1.0;Rate=" + rate).Run();
		// With RateCounter starting at 2, the first game over must not prompt. The second must
		// show the rate panel, but only while Rate is 0; with Rate=1 the lose panel shows instead.
		MainMenu.RateCounter = 2;
		game.Crash().Frames(220);
		Assert.False(UI.panelRate.activeSelf);
		game.Do("click UIMenu.Replay").Frames(160).Crash().Frames(220);
		Assert.Equal(prompt, UI.panelRate.activeSelf);
		Assert.Equal(!prompt, UI.panelLose.activeSelf);
	}

	[Fact]
	public void Settings()
	{
		using var game = new Game(Returning + ";Sound=1;Controll=1;Sensivity=1;SensivityButton=0.7").Start();
		game.Do("click Setting.OpenSetting true");
		// Stored Sound=1 shows the sound toggle off while music is on: the saved numbers run
		// opposite to the toggles, as the final Sound 0 and Music 1 confirm.
		Assert.False(UI.sound.isOn);
		Assert.True(UI.music.isOn);
		Assert.Equal("Buttons", UI.controllText.text);
		// With Controll=1, labelled Buttons, the slider shows SensivityButton (0.7), not
		// Sensivity.
		Assert.Equal(0.7f, UI.sensivity.value);
		Assert.Equal("Ann", UI.namePlayer.text);
		Assert.Equal("Your ID: twb7", UI.idPlayer.text);
		game.Do("set UIMenu.sound.isOn true", "click Setting.SetSound", "set UIMenu.music.isOn false", "click Setting.SetMusic");
		Assert.Equal(1, AudioListener.volume);
		// Switching the toggle on selects Tilt (Controll 0). The slider then writes 1.5 to
		// Sensivity, while SensivityButton keeps 0.7.
		game.Do("set UIMenu.controll.isOn true", "click Setting.SetControll", "set UIMenu.sensivity.value 1.5", "click Setting.SetSensivity");
		Assert.Equal("Tilt", UI.controllText.text);
		game.Do("set UIMenu.namePlayer.text Bob", "click Setting.SetName");
		// An empty name is not taken: both the field and the reloaded save still hold Bob.
		game.Do("set UIMenu.namePlayer.text", "click Setting.SetName", "click Setting.OpenSetting false");
		Assert.Equal("Bob", UI.namePlayer.text);
		PlayerSaveFile.LoadFile();
		Assert.Equal("0 1 0 1.5 0.7 Bob", string.Join(" ", PlayerSave.GetInt("Sound"), PlayerSave.GetInt("Music"), PlayerSave.GetInt("Controll"),
			PlayerSave.GetFloat("Sensivity"), PlayerSave.GetFloat("SensivityButton"), PlayerSave.GetString("NamePlayer")));
	}

	[Fact]
	public void SettingsLinks()
	{
		using var game = new Game().Start();
		game.Do("click Setting.OpenSetting true", "click Setting.OpenCredits true");
		Assert.True(UI.panelCredits.activeSelf);
		game.Do("click Setting.OpenCredits false", "click Setting.OpenMoreGames true");
		Assert.True(UI.panelMoreGames.activeSelf);
		Assert.False(UI.panelSetting.activeSelf);
		game.Do("click Setting.OpenMoreGames false", "click Setting.WriteToUs");
		// The stubbed OpenURL only prints, so the links are checked in the printed output.
		Assert.Contains("OpenURL mailto:support@gamestudio.example?subject=Slope&body=Devices_info__devicesModel_", game.Printed);
		// After two Rate clicks the balance must be 500. Subscribe must then raise it to 1000 and
		// hide the Facebook button, and the reload shows that the 1000 was saved.
		game.Do("click Setting.Rate", "click Setting.Rate");
		Assert.Equal(500, Crystals);
		Assert.Contains("OpenURL market://details?id=" + Application.identifier, game.Printed);
		game.Do("click Setting.Subscribe");
		Assert.Equal("1000", UI.crystal.text);
		Assert.False(UI.buttonFacebook.activeSelf);
		PlayerSaveFile.LoadFile();
		Assert.Equal(1000, Crystals);
	}

	[Fact]
	public void CrystalShopAndDiscount()
	{
		// A discount that started seven days before Today is still running; eight days before, as
		// in DiscountFirstDayAndEnd, ends it.
		using var game = new Game(Returning + ";ActionStart=1;ActionTime=" + (Today - 7)).Start(frames: 20);
		Assert.True(UI.panelDiscount.activeSelf);
		Assert.True(UI.panelTimeDiscount.activeSelf);
		TimeSpan left = DateTime.Today.AddDays(1) - DateTime.Now;
		// The countdown starts with the whole hours left until midnight; at 21:30, for example,
		// left is 2 h 30 min, so the text starts with "2h : ".
		Assert.StartsWith(left.Hours + "h : ", Find("timeStartPanel").GetComponent<Text>().text);
		// No only sets the panel's rev animator flag. Ok opens the shop with its discount panels
		// after one frame and hides the start panel.
		game.Do("click Shop.No");
		Assert.True(UI.panelDiscount.GetComponent<Animator>().GetBool("rev"));
		game.Do("click Shop.Ok").Frames(1);
		Assert.True(UI.panelShop.activeSelf);
		Assert.False(UI.panelStart.activeSelf);
		Assert.All(UI.panelShopDis, p => Assert.True(p.activeSelf));
		Assert.StartsWith(left.Hours + "h : ", Find("timeShop").GetComponent<Text>().text);
		game.Do("click MainMenu.OpenShop false");
		Assert.True(UI.panelStart.activeSelf);
	}

	[Fact]
	public void DiscountFirstDayAndEnd()
	{
		// A first start records Today as ActionTime and shows no discount, in the popup or in the
		// shop.
		using var first = new Game().Start(frames: 20);
		Assert.Equal(Today, PlayerSave.GetInt("ActionTime"));
		Assert.False(UI.panelDiscount.activeSelf);
		first.Do("click MainMenu.OpenShop true");
		Assert.All(UI.panelShopDis, p => Assert.False(p.activeSelf));
		// This second Game is built while the first is still undisposed, so the asserts below read
		// the shared static save for this one only. Eight days after the start the discount ends:
		// ShopPanel2 is cleared, TimesDiscount is 7 and the time panel hides.
		using var end = new Game(Returning + ";ActionStart=1;ShopPanel2=1;ActionTime=" + (Today - 8) + ";DateActionDay=" + Today).Start(frames: 20);
		Assert.Equal(0, PlayerSave.GetInt("ShopPanel2"));
		Assert.Equal(7, PlayerSave.GetInt("TimesDiscount"));
		Assert.False(UI.panelTimeDiscount.activeSelf);
	}

	[Fact]
	public void BallShop()
	{
		using var game = new Game(Returning + ";Crystal=250").Start();
		// Selecting ball 1 at 300 with 250 crystals must show the selection mark, hide the buy
		// button and enable the not-enough-crystals text.
		game.Do("click MainMenu.OpenShop true", "click MainMenu.OpenShopBall true", "click PurchaseBall.Select 1", "click PurchaseBall.Price 300");
		Assert.True(PurchaseBall.instance.imgSelectable[1].activeSelf);
		Assert.False(PurchaseBall.instance.buttonBuy.activeSelf);
		Assert.True(UI.notEngouhCrystal.enabled);
		// At 200 the buy button appears and the price reads with a leading space.
		game.Do("click PurchaseBall.Price 200");
		Assert.True(PurchaseBall.instance.buttonBuy.activeSelf);
		Assert.Equal(" 200", UI.priceBall.text);
		// Buying takes 250 to 50, and clicking the same price again shows " 0".
		game.Do("click PurchaseBall.BuyBall", "click PurchaseBall.Price 200");
		Assert.Equal("50", UI.crystal.text);
		Assert.Equal(" 0", UI.priceBall.text);
		Assert.True(UI.panelBuyOk.activeSelf);
		// In the next run the bought ball must be in use: the ball's material is Ball_1 and a
		// ball_1 clone exists.
		game.Run().Crash();
		Assert.Equal("Ball_1", Ball.GetComponent<Renderer>().material.name);
		Assert.Contains(Engine.Objects, o => o.name == "ball_1(Clone)");
	}

	[Fact]
	public void OtherPanels()
	{
		using var game = new Game().Start();
		game.Do("click MainMenu.OpenRemoveAds true");
		Assert.True(UI.panelRemoveAds.activeSelf);
		game.Do("click MainMenu.OpenRemoveAds false", "click MainMenu.OpenRate true");
		Assert.True(UI.panelRate.activeSelf);
		game.Do("click MainMenu.OpenRate false", "click MainMenu.OpenNotNetwork true");
		Assert.True(UI.panelNotNetwork.activeSelf);
		// Escape while the mode panel is open must not open the exit panel; with no panel open it
		// must, and it hides the start panel.
		game.Do("click MainMenu.OpenNotNetwork false", "click MainMenu.OpenType true", "key Escape").Frames(1);
		Assert.False(UI.panelExit.activeSelf);
		game.Do("click MainMenu.OpenType false", "key Escape").Frames(1);
		Assert.True(UI.panelExit.activeSelf);
		Assert.False(UI.panelStart.activeSelf);
		// Each q press flips the Canvas, first off, then back on.
		game.Do("key q").Frames(1);
		Assert.False(Find("Canvas").activeSelf);
		game.Do("key q").Frames(1);
		Assert.True(Find("Canvas").activeSelf);
		bool quit = false;
		Application.quitting += () => quit = true;
		game.Do("click MainMenu.Quit");
		Assert.True(quit);
	}

	[Fact]
	public void SaveFileKeepsValues()
	{
		var culture = System.Globalization.CultureInfo.CurrentCulture;
		// A German culture writes decimal commas, so the round trip below shows that the save file
		// keeps floats and vectors independent of culture.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		using var game = new Game(save: null);
		PlayerSaveFile.LoadFile();
		// A missing save reads as 0, 0, an empty name (hence the double space) and a zero vector,
		// printed in invariant form.
		Assert.Equal("0 0  (0.00, 0.00, 0.00)", PlayerSave.GetInt("Crystal") + " " + PlayerSave.GetFloat("Sensivity") + " " + PlayerSave.GetString("NamePlayer") + " " + PlayerSave.GetPosition("NewRecord0"));
		PlayerSave.SetInt("Crystal", 12);
		PlayerSave.SetFloat("Sensivity", 0.35f);
		PlayerSave.SetString("NamePlayer", "Zoë B");
		PlayerSave.SetPosition("NewRecord0", new Vector3(1.5f, -2, 300.25f));
		PlayerSaveFile.SaveFile();
		// Clearing the in-memory values first makes the asserts below read only what came back
		// from the file, including the non-ASCII name with a space.
		PlayerSave.values.Clear();
		PlayerSaveFile.LoadFile();
		Assert.Equal(12, Crystals);
		Assert.Equal(0.35f, PlayerSave.GetFloat("Sensivity"));
		Assert.Equal("Zoë B", PlayerSave.GetString("NamePlayer"));
		Assert.Equal(new Vector3(1.5f, -2, 300.25f), PlayerSave.GetPosition("NewRecord0"));
		System.Globalization.CultureInfo.CurrentCulture = culture;
	}

	[Fact]
	public void Words()
	{
		using var game = new Game().Start();
		// Switching to Russian changes the settings texts and the ID label at once. In play, the
		// distance unit and the tutorial text change as well.
		game.Do("click Setting.OpenSetting true", "click Setting.SetLang ru");
		Assert.Equal("Кнопки", UI.controllText.text);
		Assert.Equal("Ваш ID: twb7", UI.idPlayer.text);
		game.Run();
		Assert.Equal(Ball.distance + " м", UI.textDistance.text);
		Assert.Equal("Нажимайте влево и вправо для поворота", UI.textTut_1.text);
	}

	[Fact]
	public void EditorHelpers()
	{
		using var game = new Game().Start(frames: 1);
		Transform crash = Find("Crash").transform;
		// One frame in, the gizmo fields hold the Crash object's draw: white, its own position,
		// rotation and scale as the matrix, and a cube at the local origin the size of its box.
		Assert.Equal(Color.white, Gizmos.color);
		Assert.Equal(Matrix4x4.TRS(crash.position, crash.rotation, crash.lossyScale), Gizmos.matrix);
		Assert.Equal(Vector3.zero, Gizmos.wireCubeCenter);
		Assert.Equal(crash.GetComponent<BoxCollider>().size, Gizmos.wireCubeSize);
		// The first child list of GameController must target Near then Far, in that order.
		Assert.Equal(new[] { Find("Near").transform, Find("Far").transform }, GameController.instance.listChild[0].target);
	}
}
