/*
 * Checks that a start reaches the ride menu with music playing and analytics reported, and that
 * back quits only from that menu. It also checks that a second Player given the first one's prefs
 * file keeps its unlocked level and tilt steering.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void SplashLoadsTheRideMenuWithMusicAndBackQuits() {
		using (var player = new Player()) {
			string screen = player.Do("look");
			Assert.Contains("panels: ChooseRide", screen);
			Assert.Contains("label Car0/Stars: 0/30", screen);
			Assert.Null(GameObject.Find("Splash"));
			Assert.Contains("[analytics] started", player.Printed);
			Assert.True(Player.Game.GetComponent<AudioSource>().isPlaying);
			player.Do("tap Settings", "back", "tap Shop", "back");
			Assert.False(Engine.quit);
			player.Do("back");
			Assert.True(Engine.quit);
		}
	}

	[Fact]
	public void ASecondStartSeesTheFirstOnesProgress() {
		string prefs;
		using (var first = new Player()) {
			first.Do("tap Car0", "tap Tilt");
			Player.Game.UnlockLevel(5);
			prefs = first.prefs;
		}
		// Player deletes only a new temp file, so a given prefs file keeps the first run's saves.
		using (var second = new Player("cars", prefs)) {
			Assert.Equal(1, Player.Game.levelsUnlocked[0][5]);
			Assert.True(Player.Game.settings.tiltSteering);
			// The saved steering choice skips FirstSteering, and tilt leaves out the steering
			// wheel.
			Assert.DoesNotContain("panels: FirstSteering", second.Do("tap Car0", "look"));
			Assert.DoesNotContain("SteeringWheel", second.Do("tap Level01", "wait 0.1", "look"));
		}
	}
}
