/*
 * Checks the start-up behaviour that depends on the network and the server: the daily reset, the
 * offline screen, leaderboards and their countdown, the daily award, and the rewarded and
 * interstitial ads. A session gets its server score table as a second string, one row per line,
 * with tab-separated board, player ID, name, distance and date. PlayerSaveFile.LoadFile rereads
 * the save file so the tests can confirm that values were written out.
 */
using System;
using System.Threading;
using Xunit;
using static Game;

public class ServerTests
{
	/// <summary>
	/// Rows dated the day before stand for yesterday's results, which is what the daily award looks
	/// at.
	/// </summary>
	static readonly string yesterday = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");

	[Fact]
	public void OnlineNewDayClearsDailyValues()
	{
		// DayOfYear=400 can never equal a real day of the year, so start-up treats it as a new day
		// and clears the daily distances and AwardOncePanel. The second session, seeded with
		// today, keeps them.
		using var game = new Game(Returning + ";DayOfYear=400;TodayDistance0=50;TodayDistance1=60;TodayDistance2=70;AwardOncePanel=1").Start(frames: 5);
		Assert.True(NetworkCheck.network);
		Assert.False(UI.panelNotNetwork.activeSelf);
		PlayerSaveFile.LoadFile();
		Assert.Equal(DateTime.Now.DayOfYear, PlayerSave.GetInt("DayOfYear"));
		Assert.Equal("0 0 0 0", string.Join(" ", PlayerSave.GetInt("TodayDistance0"), PlayerSave.GetInt("TodayDistance1"),
			PlayerSave.GetInt("TodayDistance2"), PlayerSave.GetInt("AwardOncePanel")));
		using var sameDay = new Game(Returning + ";TodayDistance0=50;DayOfYear=" + DateTime.Now.DayOfYear).Start(frames: 5);
		Assert.Equal(50, PlayerSave.GetInt("TodayDistance0"));
	}

	[Fact]
	public void Offline()
	{
		using var game = new Game(offline: true).Start(frames: 5);
		Assert.False(NetworkCheck.network);
		Assert.True(UI.panelNotNetwork.activeSelf);
		game.Do("click MainMenu.OpenType true");
		// Opening the type menu while offline shows the connection message, and all leaderboard
		// buttons are hidden.
		Assert.Equal("not connection", UI.textNotConnection.text);
		Assert.All(UI.buttonLeaderboard, b => Assert.False(b.activeSelf));
	}

	[Fact]
	public void Leaderboard()
	{
		using var game = new Game(Returning, "EasyAllTime\ttwb1\tBea\t500\t\n").Run();
		// The countdown shows a full 24 hours before it is refreshed. Once the leaderboard opens,
		// it shows the real time left until midnight.
		Assert.Equal("24h 0m 0s", UI.timerServer.text);
		game.Until(() => Ball.distance > 50).Do("click MainMenu.Pause true");
		int reached = Ball.distance;
		game.Do("click MainMenu.Menu true", "click MainMenu.OpenType true", "click MainMenu.OpenLeaderboard true").Frames(70);
		Assert.True(UI.panelTime.activeSelf);
		TimeSpan left = DateTime.Today.AddDays(1) - DateTime.Now;
		Assert.Matches("^" + left.Hours + "h [0-9]+m [0-9]+s$", UI.timerServer.text);
		string shown = UI.timerServer.text;
		// The real clock is allowed to move past one second before more frames run, so the
		// countdown text must change.
		Thread.Sleep(1100);
		game.Frames(65);
		Assert.NotEqual(shown, UI.timerServer.text);
		game.Do("click MainMenu.SetNameLeaderboard Easy", "click MainMenu.DificcultLeadeboard 0", "click MainMenu.OpenList AllTime").Frames(2);
		Assert.Equal(" 300", UI.winCrystalText.text);
		Assert.True(UI.panelList.activeSelf);
		// The returning player, Ann, is ranked with the distance just reached: second behind the
		// seeded 500 m on AllTime, and first on Today, where nobody else has an entry.
		Assert.Equal("1. Bea 500 m\n2. Ann " + reached + " m\n", Leaderbord.instance.textList.text);
		Assert.Equal("2. Ann " + reached + " m", Leaderbord.instance.textPlace.text);
		game.Do("click MainMenu.OpenList Today").Frames(2);
		Assert.Equal("1. Ann " + reached + " m", Leaderbord.instance.textPlace.text);
	}

	[Fact]
	public void DailyAward()
	{
		// Ann is first on yesterday's EasyToday board, and Bea wins HardToday.
		string scores = "EasyToday\ttwb7\tAnn\t900\t" + yesterday + "\nEasyToday\ttwb1\tBea\t800\t" + yesterday + "\nHardToday\ttwb1\tBea\t700\t" + yesterday + "\n";
		using var game = new Game(Returning + ";Crystal=10;DayOfYear=" + DateTime.Now.DayOfYear, scores).Start();
		Assert.True(UI.panelAwardWin.activeSelf);
		// The award is 300, so 10 crystals become 310 after it is taken. It does not come back on
		// a later visit to the menu.
		Assert.Equal(" 300", UI.winAwardCrystal.text);
		game.Do("click MainMenu.OpenAwardWin false");
		Assert.Equal(310, Crystals);
		Assert.True(UI.panelStart.activeSelf);
		game.Do("click MainMenu.OpenType true", "click MainMenu.SetNameLeaderboard Hard").Frames(2);
		Assert.Equal("Bea 700 m", UI.playerWinner.text);
		game.Do("click MainMenu.SelectType 0").Frames(200).Do("click MainMenu.Pause true", "click MainMenu.Menu true").Frames(5);
		Assert.False(UI.panelAwardWin.activeSelf);
		// Bea's 700 is moved onto the Easy board, where it stays behind Ann's 900, so no award is
		// shown.
		using var other = new Game("PlayerID=twb1;NamePlayer=Bea;DayOfYear=" + DateTime.Now.DayOfYear, scores.Replace("Hard", "Easy")).Start();
		Assert.False(UI.panelAwardWin.activeSelf);
	}

	[Fact]
	public void Ads()
	{
		using var game = new Game(Returning + ";Crystal=5").Start();
		Assert.True(UI.buttonVideo.activeSelf);
		game.Do("click VideoFree.FreeVideo");
		// The rewarded video adds 100 crystals to 5, and the reload shows that the 105 was saved.
		Assert.Equal("105", UI.crystal.text);
		Assert.Contains("Ad shown: rewarded video", game.Printed);
		// Two runs that end in the menu are enough to bring up an interstitial.
		for (int i = 0; i < 2; i++)
			game.Do("click MainMenu.OpenType true", "click MainMenu.SelectType 0").Frames(200).Do("click MainMenu.Pause true", "click MainMenu.Menu true");
		Assert.Contains("Ad shown: interstitial", game.Printed);
		PlayerSaveFile.LoadFile();
		Assert.Equal(105, Crystals);
	}

	[Fact]
	public void NoAdsWhenAdsOff()
	{
		using var game = new Game(Returning + ";AdsOff=1;Crystal=5").Start();
		Assert.False(UI.buttonVideo.activeSelf);
		game.Do("click VideoFree.FreeVideo");
		for (int i = 0; i < 2; i++)
			game.Do("click MainMenu.OpenType true", "click MainMenu.SelectType 0").Frames(200).Do("click MainMenu.Pause true", "click MainMenu.Menu true");
		game.Do("click MainMenu.OpenType true", "click MainMenu.SelectType 0").Frames(200).Crash();
		Assert.False(UI.buttonVideoGame.activeSelf);
		Assert.DoesNotContain("Ad shown", game.Printed);
		// With AdsOff, no ad is shown and the free video click gives nothing: 8 is the starting 5
		// plus 3 collected on the final run.
		Assert.Equal(8, Crystals);
	}
}
