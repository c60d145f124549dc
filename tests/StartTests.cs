/*
 * Checks a fresh start: both splash sounds play, Menus loads, and the title screen draws its logo,
 * buttons and flag without errors.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void TheStartPlaysBothVideosAndReachesTheTitleScreen()
	{
		Run run = new Run();
		// Sixteen seconds, one more than Run.Title waits, before the drawn items are listed.
		string screen = run.Do("seconds 16\nscreen");
		string log = run.log.ToString();
		Assert.Contains("scene Menus", log);
		Assert.Contains("sound splashLorvevik", log);
		Assert.Contains("sound splash3Dduo", log);
		foreach (string drawn in new[] { "texture gameLogo", "texture tapToPlay", "label \"Play\"", "button exitButtonStyle", "button GUISoundOnButton",
			"button saveButtonStyle", "button achButtonStyle", "button tutoButtonStyle", "texture flags0" })
			Assert.Contains(drawn, screen);
		run.NoErrors();
	}
}
