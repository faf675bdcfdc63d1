using System.Linq;
using UnityEngine;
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
		Assert.True(Camera.main.GetComponent<FallowCamera>().enabled);
		Assert.False(Ball.GetComponent<Rigidbody>().isKinematic);
		Assert.True(UI.panelGame.activeSelf);
		Assert.False(UI.panelTimeGame.activeSelf);
		Assert.True(UI.imgBut.activeSelf);
		Assert.Equal("Press left and right to steer", UI.textTut_1.text);
		Assert.Equal("Ball_2", Ball.GetComponent<Renderer>().material.name);
		Assert.Contains(Engine.Objects, o => o.name.StartsWith("Sound_") && o.GetComponent<AudioSource>().isPlaying);
	}
}
