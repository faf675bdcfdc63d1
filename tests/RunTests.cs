/*
 * Drives the game through Game's scripted session (start, run, input commands, frame stepping,
 * waiting on a condition) and checks the run rules: starting a run, the course while riding,
 * steering, boost, pickups, the timer, crashing, continuing, pausing, menus and music. Every test
 * builds its own session with a using declaration, seeding saved values as key=value pairs after
 * Returning or leaving them empty for a first launch. A run is advanced in frames, and the Timer
 * test shows that 60 frames equal one second of game time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

public class RunTests
{
	[Fact]
	public void StartRun()
	{
		using var game = new Game(Returning + ";Controll=1;Ball=2").Start();
		game.Do("click MainMenu.OpenType true", "click MainMenu.SelectType 0").Frames(200);
		Assert.Equal("scene_0", Application.loadedLevelName);
		// Opening the first type from the main menu loads scene_0 and hands the camera over to
		// FallowCamera.
		Assert.True(Camera.main.GetComponent<FallowCamera>().enabled);
		Assert.False(Ball.GetComponent<Rigidbody>().isKinematic);
		Assert.True(UI.panelGame.activeSelf);
		Assert.False(UI.panelTimeGame.activeSelf);
		Assert.True(UI.imgBut.activeSelf);
		Assert.Equal("Press left and right to steer", UI.textTut_1.text);
		Assert.Equal("Ball_2", Ball.GetComponent<Renderer>().material.name);
		Assert.Contains(Engine.Objects, o => o.name.StartsWith("Sound_") && o.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void Ride()
	{
		// Distance0=50 is the stored record, so passing 60 m must raise the new-record panel.
		using var game = new Game(Returning + ";Distance0=50").Run();
		Renderer overhead = Find("RotatingPlatform").GetComponent<Renderer>();
		// Only the local yaw is set. The world rotation changing later while the local y stays at
		// 10° shows that the parent is what turns the platform.
		overhead.transform.localRotation = Quaternion.Euler(0, 10, 0);
		Quaternion tilt = overhead.transform.rotation;
		GameObject far = Find("Far");
		Assert.False(far.activeSelf);
		game.Until(() => Ball.distance > 60);
		Assert.Equal(Ball.distance + " m", UI.textDistance.text);
		Assert.True(UI.panelNewRecord.activeSelf);
		Assert.NotEqual(tilt, overhead.transform.rotation);
		Assert.Equal(10, overhead.transform.localEulerAngles.y, 1);
		game.Until(() => Ball.distance > 152);
		Assert.False(overhead.enabled);
		// The camera follows 10 units behind the ball on z.
		Assert.Equal(Ball.transform.position.z - 10, Camera.main.transform.position.z, 2);
		var fog = new System.Collections.Generic.List<Color>();
		// The background colour is sampled every 80 m from 155 to 795, and later checks require at
		// least two different values, so the fog must change along the course.
		for (int d = 155; d < 800; d += 80)
		{
			game.Until(() => Ball.distance > d);
			fog.Add(Camera.main.backgroundColor);
		}
		Assert.True(overhead.enabled);
		Assert.NotEqual(0, Find("SlidingPlatform").transform.localPosition.x);
		Assert.Equal(Quaternion.Euler(120, 0, 0) * Vector3.forward, Find("Shadow").transform.forward);
		Assert.Equal(Ball.transform.position, Find("ShadowBall").transform.position);
		Assert.True(far.activeSelf);
		// Near 800 m the speed has to sit in this band.
		Assert.InRange(Ball.speed, 65, 71);
		Assert.NotEqual(0, CurvedControls.instance._mat[0].GetFloat("_X"));
		Assert.True(fog.Distinct().Count() > 1);
		Assert.NotEqual(default, CurvedControls.instance._mat[2].GetColor("_EmissionColor"));
	}
}

public class RunRuleTests
{
	[Fact]
	public void Steering()
	{
		// Controll=1 selects button steering, and both sensitivities start at 1 so the later
		// doubling can be measured.
		using var game = new Game(Returning + ";Controll=1;SensivityButton=1;Sensivity=1").Run();
		Rigidbody body = Ball.GetComponent<Rigidbody>();
		// Returns the change in sideways velocity caused by holding an input for 6 frames. This
		// lets each control mode be compared with the others.
		float Push(string start, string stop)
		{
			float x = body.velocity.x;
			game.Do(start).Frames(6).Do(stop);
			return body.velocity.x - x;
		}
		float right = Push("press right", "release right");
		Assert.True(right > 0);
		float drift = body.velocity.x;
		// Sideways velocity must stay unchanged once no input is held.
		game.Frames(6);
		Assert.Equal(drift, body.velocity.x);
		// The new sensitivity is read from PlayerSave while the run is going, with no restart.
		// Doubling it and steering left must give -2 times the right push.
		PlayerSave.SetFloat("SensivityButton", 2);
		Assert.Equal(-2 * right, Push("press left", "release left"), 2);
		var left = Find("ButtonLeft").GetComponent<ButtonHandle>();
		// A drag on the left button sets Ball.left, and leaving the pointer clears it.
		left.OnDrag(null);
		Assert.True(Ball.left);
		left.OnPointerExit(null);
		Assert.False(Ball.left);
		// Controll=0 changes to tilt steering, where Sensivity scales the push in the same way.
		PlayerSave.SetInt("Controll", 0);
		float tilt = Push("tilt 1", "tilt 0");
		Assert.True(tilt > 0);
		PlayerSave.SetFloat("Sensivity", 2);
		Assert.Equal(2 * tilt, Push("tilt 1", "tilt 0"), 2);
	}

	[Fact]
	public void Boost()
	{
		using var game = new Game(Returning + ";Crystal=100").Run();
		// Pressing both directions starts the boost. Starting from 100 crystals, 73 remain, so the
		// boost took 27.
		game.Until(() => Ball.distance > 60).Do("press left", "press right").Frames(30);
		Assert.Equal(150, Ball.maxSpeed);
		Assert.True(Ball.speed > 80);
		Assert.Equal(73, Crystals);
		Assert.Equal("73", UI.crystalGame.text);
		Assert.True(Ball.trail.activeSelf);
		Assert.Equal(1, PlayerSave.GetInt("tutotrial"));
		// After release maxSpeed drops back below 150 with no further crystal cost, and the trail
		// stays on until the 150 frames that follow.
		game.Do("release left", "release right").Frames(60);
		Assert.InRange(Ball.maxSpeed, 100, 149);
		Assert.Equal(73, Crystals);
		game.Frames(150);
		Assert.False(Ball.trail.activeSelf);
	}

	[Theory]
	[InlineData(1, 6)]
	[InlineData(2, 3)]
	public void Pickups(int mode, int seconds)
	{
		using var game = new Game().Run(mode);
		game.Until(() => Ball.distance > 40);
		Assert.Equal(3, Crystals);
		Assert.False(Find("Crystal").activeSelf);
		Assert.True(Find("Crystals").transform.Find("particle").gameObject.activeSelf);
		// Turns the timer bar width back into seconds at 3.33 width units per second.
		float Shown() => UI.imgTime.rectTransform.sizeDelta.x / 3.33f;
		float before = 0;
		// The assignment inside the condition records the bar on every frame until the clock is
		// picked up. The comparison with 0 is there only so the value gets stored. The expected
		// value is that last reading plus the bonus, minus the one frame that has passed since.
		game.Until(() => !Find("clock").activeSelf || (before = Shown()) < 0);
		Assert.Equal(before + seconds - 1 / 60f, Shown(), 2);
		Assert.True(Find("Clock").transform.Find("particle").gameObject.activeSelf);
	}

	[Fact]
	public void ClockOnlyUnderSixtySeconds()
	{
		using var game = new Game().Run(1);
		// timer is a private field, so it is reached through reflection.
		var timer = typeof(GameController).GetField("timer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		timer.SetValue(GameController.instance, 60f);
		// At exactly 60 s the clock adds nothing. At 59 s it adds 6, giving 65.
		GameController.GetClock();
		Assert.Equal(60f, timer.GetValue(GameController.instance));
		timer.SetValue(GameController.instance, 59f);
		GameController.GetClock();
		Assert.Equal(65f, timer.GetValue(GameController.instance));
	}

	[Fact]
	public void Timer()
	{
		using var game = new Game(Returning + ";Crystal=100").Run(1);
		Assert.True(UI.panelTimeGame.activeSelf);
		float Shown() => UI.imgTime.rectTransform.sizeDelta.x / 3.33f;
		float start = Shown();
		game.Frames(60);
		Assert.Equal(start - 1, Shown(), 2);
		game.Until(() => UI.panelLose.activeSelf);
		Assert.InRange(Shown(), -0.1f, 0);
		game.Do("click MainMenu.Countinue 0").Frames(1);
		// Continuing after time runs out refills the timer to 10 s. One frame has passed when the
		// bar is read.
		Assert.Equal(10 - 1 / 60f, Shown(), 2);
	}

	[Fact]
	public void Crash()
	{
		using var game = new Game().Run();
		game.Until(() => Ball.distance > 70).Do("press left");
		game.Until(() => !Ball.GetComponent<Renderer>().enabled).Do("release left");
		Assert.Contains(Engine.Objects, o => o.name == "ball_0(Clone)");
		Assert.True(Ball.GetComponent<AudioSource>().isPlaying);
		// The lose panel is still hidden 115 frames after the explosion and shows within the next
		// 10.
		game.Frames(115);
		Assert.False(UI.panelLose.activeSelf);
		game.Frames(10);
		Assert.True(UI.panelLose.activeSelf);
		Assert.Equal(Ball.distance + " m", UI.textDistaceLose.text);
	}

	[Fact]
	public void LoseAndWinTriggers()
	{
		using var game = new Game().Run();
		// Steering right past 70 m hits a trigger that ends the run and freezes time. With no
		// input at all, a second run reaches the win pause, which has no Resume button.
		game.Until(() => Ball.distance > 70).Do("press right").Until(() => UI.panelLose.activeSelf, 60);
		Assert.Equal(0, Time.timeScale);
		using var win = new Game().Run();
		win.Until(() => UI.panelPause.activeSelf);
		Assert.Equal(0, Time.timeScale);
		Assert.EndsWith("You win!", UI.textDistacePause.text);
		Assert.False(UI.panelPause.transform.Find("ButtonResume").gameObject.activeSelf);
	}
}

public class LoseTests
{
	[Fact]
	public void LoseAndContinue()
	{
		// The first continue costs 90. The 113 left afterward is 200, plus the 3 crystals picked
		// up on the way, minus 90.
		using var game = new Game(Returning + ";Crystal=200").Run().Crash();
		Assert.Equal(" 90", UI.continueCrystalText.text);
		game.Do("click MainMenu.Countinue 0").Frames(1);
		Assert.Equal(113, Crystals);
		Assert.False(UI.panelLose.activeSelf);
		Assert.Equal(1, Time.timeScale);
		// The ball comes back at z=80 and keeps a transparent material for about 200 frames.
		Assert.InRange(Vector3.Distance(new Vector3(0, 0.5f, 80), Ball.transform.position), 0, 0.1f);
		Assert.Equal("Transparent/Ball_0", Ball.GetComponent<Renderer>().material.name);
		game.Frames(200);
		Assert.Equal("Ball_0", Ball.GetComponent<Renderer>().material.name);
		game.Crash();
		int reached = Ball.distance;
		// The second continue costs 180, which is double the first. With 113 crystals that is too
		// much, so the click opens the shop, and closing it leads to the final lose panels without
		// any charge.
		Assert.Equal(" 180", UI.continueCrystalText.text);
		game.Do("click MainMenu.Countinue 0");
		Assert.True(UI.panelShop.activeSelf);
		Assert.False(UI.panelLose.activeSelf);
		game.Frames(300).Do("click MainMenu.OpenShop false").Frames(200);
		Assert.Equal(113, Crystals);
		Assert.True(UI.PanelLoose1.activeSelf);
		game.Frames(20);
		Assert.True(UI.PanelLoose2.activeSelf);
		Assert.False(GameController.instance.mapObj.activeSelf);
		// The distance reached is saved as the new Distance0 record.
		Assert.Equal(reached, PlayerSave.GetInt("Distance0"));
	}

	[Fact]
	public void ContinueByVideo()
	{
		// Continuing by video charges nothing: the 3 crystals from the run stay, and the ball
		// comes back at z=80 with physics active.
		using var game = new Game().Run().Crash();
		Assert.True(UI.buttonVideoGame.activeSelf);
		game.Do("click VideoContinue.ViewVideo").Frames(1);
		Assert.False(UI.panelLose.activeSelf);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(3, Crystals);
		Assert.Equal(80, Ball.transform.position.z, 0);
		Assert.False(Ball.GetComponent<Rigidbody>().isKinematic);
	}

	[Fact]
	public void PauseAndResume()
	{
		using var game = new Game().Run();
		Image white = UI.panelWhite.GetComponent<Image>();
		game.Frames(60).Do("click MainMenu.Pause true").Frames(30);
		float z = Ball.transform.position.z;
		Assert.Equal(0, Time.timeScale);
		Assert.True(UI.panelPause.transform.Find("ButtonResume").gameObject.activeSelf);
		// Pausing fades the white panel fully in. Resuming fades it out, and the ball moves on.
		Assert.Equal(1, white.color.a);
		game.Frames(30);
		Assert.Equal(z, Ball.transform.position.z);
		game.Do("click MainMenu.Pause false").Frames(30);
		Assert.Equal(0, white.color.a);
		Assert.True(UI.panelGame.activeSelf);
		Assert.True(Ball.transform.position.z > z);
	}

	[Fact]
	public void MenuSettingsAndReplay()
	{
		// Sound=1 leaves AudioListener.volume at 0 both in the menu and in settings.
		using var game = new Game(Returning + ";Sound=1").Run();
		game.Frames(60).Do("click MainMenu.Pause true", "click MainMenu.Menu true").Frames(1);
		Assert.Equal(0, AudioListener.volume);
		Assert.True(UI.panelStart.activeSelf);
		Assert.False(UI.panelPause.activeSelf);
		// Going to the menu from pause hides the map and gives time back its normal scale, ready
		// for the next run.
		Assert.False(GameController.instance.mapObj.activeSelf);
		Assert.Equal(1, Time.timeScale);
		game.Do("click MainMenu.OpenType true", "click MainMenu.SelectType 0").Frames(200);
		game.Do("click MainMenu.Pause true", "click MainMenu.OpenSettings true").Frames(1);
		Assert.True(UI.panelSetting.activeSelf);
		Assert.Equal(0, AudioListener.volume);
		Assert.False(Camera.main.GetComponent<FallowCamera>().enabled);
		game.Do("click Setting.OpenSetting false", "click MainMenu.OpenType true", "click MainMenu.SelectType 0").Frames(200).Crash();
		game.Do("click UIMenu.Replay").Frames(300);
		Assert.False(UI.panelLose.activeSelf);
		Assert.True(Ball.distance > 10);
	}

	[Fact]
	public void MusicAndSounds()
	{
		using var game = new Game().Run();
		// Exactly one Sound_ object must exist at a time, and it is the music track playing now.
		AudioSource Track() => Engine.Objects.Single(o => o.name.StartsWith("Sound_")).GetComponent<AudioSource>();
		AudioSource first = Track();
		Assert.False(first.mute);
		game.Crash();
		Assert.True(first.mute);
		// Continue 1 unmutes the track and plays the button sound.
		game.Do("click MainMenu.Countinue 1").Frames(1);
		Assert.False(first.mute);
		Assert.True(Sound.instance.button.isPlaying);
		// With Music=1, the next track must begin muted once the current one ends within 1300
		// frames.
		PlayerSave.SetInt("Music", 1);
		game.Until(() => Track() != first, 1300);
		Assert.True(Track().isPlaying);
		Assert.True(Track().mute);
	}
}
