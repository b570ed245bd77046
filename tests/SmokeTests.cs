using UnityEngine;
using Xunit;

public class SmokeTests
{
	[Fact]
	public void MainMenuPlayReachesTeamSelection()
	{
		Game g = new Game("MainMenu");
		g.Wait(1);
		g.Click("PlayButton");
		g.Wait(1);
		Assert.Equal("CharacterSelectionScreen", g.Scene);
		g.NoExceptions();
	}
}
