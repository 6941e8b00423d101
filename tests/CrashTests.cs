/*
 * Drives the default car through its levels with the Player harness and checks what each kind of
 * crash leads to. A first crash in a level takes back the last checkpoint, revives the car within
 * a fraction of a second and leaves it blinking, while a second crash fails the mission. Water,
 * quicksand, a flipped car and grass with a spawn point each get their own outcome. The continue
 * spends the mode's crash protections, or else offers one for a rewarded video while a countdown
 * runs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CrashTests
{
	/// <summary>
	/// The cast throws if the current vehicle is not a CarControl, so these tests rely on the car
	/// category that a plain Player starts with.
	/// </summary>
	static CarControl Car { get { return (CarControl)Player.Vehicle; } }

	[Fact]
	public void AFirstCrashStepsBackAndBlinksTheSecondFailsTheLevel() {
		using (var player = new Player()) {
			player.Level();
			Player.Place(0, 25);
			player.Do("wait 0.1");
			// Taking the checkpoint at z 25 makes the count 01/02, and the crash at x 14 then
			// takes it back to 00/02 and shows checkpoint 0 again, as the asserts below check.
			Player.Place(14, 20);
			player.Do("wait 0.05");
			Assert.True(Car.dead);
			// The car stays dead for under 0.2 s, then comes back with at least one MeshRenderer
			// switched off, which is the blink.
			Assert.Contains("label Checkpoints: 00/02", player.Do("wait 0.15", "look"));
			Assert.False(Car.dead);
			Assert.Contains(Car.GetComponentsInChildren<MeshRenderer>(), r => !r.enabled);
			Assert.True(ParkingArea.instance.checkpoints[0].gameObject.activeSelf);
			// This second crash in the same level fails it, and the failed summary, mission label
			// and GameOver ad all appear in what look returns.
			Player.Place(0, 10);
			player.Do("wait 2.5");
			Player.Place(14, 20);
			string screen = player.Do("wait 0.5", "look");
			Assert.Contains("panels: SummaryFailed", screen);
			Assert.Contains("label FailedMission: MISSION 1", screen);
			Assert.Contains("[ad] GameOver plays", screen);
		}
	}

	[Fact]
	public void WaterAndQuicksandStopTheCar() {
		using (var player = new Player()) {
			player.Level();
			Player.Place(30, 20);
			player.Do("wait 0.05");
			Assert.True(Car.dead);
			player.Do("wait 0.2");
			Assert.False(Car.dead);
			// A second stop in the same level fails it, as in the crash test above, and while the
			// car is dead, collisions between layers 18 and 27 are ignored.
			Player.Place(-30, 20);
			player.Do("wait 0.1");
			Assert.True(Car.dead);
			Assert.True(Physics.GetIgnoreLayerCollision(18, 27));
			Assert.Contains("panels: SummaryFailed", player.Do("wait 1", "look"));
		}
	}

	[Fact]
	public void AFlippedCarIsPutBackUprightAtTheCheckpoint() {
		using (var player = new Player()) {
			player.Level();
			// A car may have no mud particle.
			Car.mudParticle = null;
			// A 90-degree roll about z lays the car on its side, and 0.15 s later it stands within
			// 5 degrees of upright at z 25.
			Car.transform.rotation = Quaternion.Euler(0, 0, 90);
			player.Do("wait 0.05");
			Assert.True(Car.crashSound.isPlaying);
			player.Do("wait 0.1");
			Assert.InRange(Vector3.Angle(Car.transform.up, Vector3.up), 0, 5);
			Assert.Equal(25, Car.transform.position.z, 1);
		}
	}

	[Fact]
	public void GrassWithASpawnPointPutsTheCarBackThereAfterTheContinue() {
		using (var player = new Player()) {
			player.Level();
			Player.Place(3, 12);
			// The first active object named Grass; its BoxCollider goes into the collision sent by
			// hand below.
			Collider grass = Engine.SceneObjects().First(g => g.name == "Grass" && g.activeInHierarchy).GetComponent<BoxCollider>();
			// What the engine sends while the car stands on the grass.
			Car.SendMessage("OnCollisionStay", new Collision { collider = grass });
			Assert.True(Car.dead);
			player.Do("wait 0.3");
			Assert.False(Car.dead);
			// The car comes back at the origin, the grass's spawn point, rather than at a
			// checkpoint.
			Assert.Equal(Vector3.zero, Car.transform.position);
			// Baby mode shows no continue, so the car must not be left dead.
			Player.Game.UnlockMode(GameManager.GameModes.baby);
			// Pause, then the level list, baby mode and level 1; the 2.2 s wait lets that level
			// start before the grass is touched again.
			player.Do("tap Pause", "tap PauseLevels", "tap ModeBaby", "tap Level01", "wait 2.2");
			Car.SendMessage("OnCollisionStay", new Collision { collider = grass });
			Assert.False(Car.dead);
		}
	}

	[Fact]
	public void UseContinueSpendsAProtectionElseOffersOneWithAVideoAndACountdown() {
		using (var player = new Player()) {
			Player.Game.UnlockMode(GameManager.GameModes.fun);
			player.Do("tap Car0", "tap Next", "tap ModeFun", "tap Level01");
			Player.Gui.UseContinue();
			// Fun mode starts with 15 protections (see StartGameRestoresTheProtectionsOfEachMode),
			// so one continue leaves 14, saved under that mode's key.
			Assert.Equal(14, PlayerPrefs.GetInt("ProtectionFromModefun"));
			Player.Game.crashProtectionsFromMode = 0;
			Player.Gui.UseContinue();
			// With no protections left, the continue shows the clock counting down from 5 instead.
			Assert.Contains("label Clock/Count5: 5", player.Do("look"));
			string screen = player.Do("tap WatchProtectionVideo", "look");
			// The stub ad reports Finished at once, so the reward shows right away as one
			// protection.
			Assert.Contains("[ad] rewardedVideoZone plays", screen);
			Assert.Contains("label Protections: 1", screen);
			player.Do("tap UseContinue");
			Assert.Equal(0, Player.Game.crashProtectionsFromMode);
			Player.Gui.UseContinue();
			// After 2.5 s of the 5 s count the clock reads 3, and once the count runs out the
			// level fails.
			Assert.Contains("label Clock/Count3: 3", player.Do("wait 2.5", "look"));
			Assert.Contains("panels: SummaryFailed", player.Do("wait 3", "look"));
			// With crashProtectionBought set, a continue with no mode protections left shows no
			// countdown.
			Player.Game.crashProtectionBought = true;
			player.Do("tap FailedRetry");
			Player.Game.crashProtectionsFromMode = 0;
			Player.Gui.UseContinue();
			Assert.DoesNotContain("Clock", player.Do("look"));
		}
	}
}
