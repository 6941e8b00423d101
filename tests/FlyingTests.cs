/*
 * Flies the chopper and the plane categories with the Player harness. The tests cover joystick
 * drags, gas to climb or throttle, the warning near the range and the explosion or fuel loss
 * beyond it, passing the level's points to win, and the continue after a failure.
 */
using UnityEngine;
using Xunit;

public class FlyingTests
{
	/// <summary>
	/// Places the vehicle at x 0 and each given z in turn, waiting 0.1 s at each so the game
	/// registers every point.
	/// </summary>
	static void Take(Player player, params float[] zs) {
		foreach (float z in zs) {
			Player.Place(0, z);
			player.Do("wait 0.1");
		}
	}

	[Fact]
	public void TheChopperFliesOnTheJoystickClimbsOnGasAndParksInItsArea() {
		using (var player = new Player("choppers")) {
			player.Level();
			Transform chopper = Player.Vehicle.transform;
			player.Do("touch 1 GasPedal", "wait 1", "lift 1");
			Assert.True(chopper.position.y > 15.3f);
			// Dragging finger 2 from y 0.3 to 0.45 pushes the joystick fully forward:
			// headingPointOffset.y reaches 1 and the chopper flies past z 15.
			player.Do("touch 2 0.2 0.3", "touch 2 0.2 0.45", "wait 3");
			Assert.Equal(1, TouchSteering.instance.headingPointOffset.y, 3);
			Assert.True(chopper.position.z > 15);
			// A sideways drag turns the chopper to between 10 and 90 degrees, and releasing the
			// joystick resets the offset to zero.
			player.Do("touch 2 0.35 0.45", "wait 2", "lift 2");
			Assert.InRange(chopper.eulerAngles.y, 10, 90);
			Assert.Equal(Vector3.zero, TouchSteering.instance.headingPointOffset);
			// Passing z 40, 80 and 120 ends in the chopper's parking area and wins the mission.
			Take(player, 40, 80, 120);
			Assert.Contains("label Mission: MISSION 1", player.Do("wait 1", "look"));
		}
	}

	[Fact]
	public void TheChopperWarnsNearItsRangeAndExplodesPastItThenContinues() {
		using (var player = new Player("choppers")) {
			player.Level();
			// At z 260 the range warning shows in ParkingBar; at z 310 the chopper explodes and
			// its object goes inactive, and a second later the continue brings it back at (0, 15,
			// 20).
			Take(player, 260);
			Assert.Contains("ParkingBar", player.Do("look"));
			Take(player, 310);
			Assert.False(Player.Vehicle.gameObject.activeSelf);
			player.Do("wait 1");
			Assert.True(Player.Vehicle.gameObject.activeSelf);
			Assert.Equal(new Vector3(0, 15, 20), Player.Vehicle.transform.position);
		}
	}

	[Fact]
	public void ThePlaneThrottlesTurnsAndPassesThroughToWin() {
		using (var player = new Player("planes")) {
			player.Level();
			PlaneControl plane = (PlaneControl)Player.Vehicle;
			// The plane starts on a motor value of 0.2, which gas raises to 1 and the brake lowers
			// to -1, with the throttle following.
			Assert.Equal(0.2f, TouchSteering.instance.motorValue, 2);
			player.Do("touch 2 0.2 0.3", "touch 2 0.3 0.3", "wait 2", "lift 2");
			Assert.InRange(plane.transform.eulerAngles.y, 20, 180);
			player.Do("touch 1 GasPedal", "wait 1", "lift 1", "wait 2");
			Assert.Equal(1, TouchSteering.instance.motorValue);
			Assert.True(plane.throtle > 24);
			player.Do("touch 1 BrakePedal", "wait 3", "lift 1");
			Assert.Equal(-1, TouchSteering.instance.motorValue);
			Assert.True(plane.throtle < 20);
			plane.transform.position = new Vector3(0, plane.transform.position.y, 400);
			float fuel = plane.fuel;
			player.Do("wait 1");
			// Past the range it drains 0.07 a second more than its 60 s of fuel.
			Assert.InRange(fuel - plane.fuel, 0.08f, 0.1f);
			Take(player, 150, 300, 450);
			Assert.Contains("label Mission: MISSION 1", player.Do("look"));
		}
	}

	[Fact]
	public void ThePlaneRunsOutOfFuelOrCrashesAndTheContinueRefuels() {
		using (var player = new Player("planes")) {
			player.Do("tap Car0");
			// fuelTime is set on the level button before it is tapped, so the plane starts with 2
			// s of fuel; half a second in, that leaves about 1 - 0.5 / 2 = 0.75.
			Player.Find("Level01").GetComponent<PlaneLevelSetup>().fuelTime = 2;
			player.Do("tap Next", "tap Level01", "wait 0.5");
			PlaneControl plane = (PlaneControl)Player.Vehicle;
			Assert.InRange(plane.fuel, 0.6f, 0.85f);
			// The empty tank shows in ParkingBar, and the continue refills it, so half a second
			// later fuel is above 0.5 on full motor.
			Assert.Contains("ParkingBar", player.Do("wait 1.2", "look"));
			player.Do("wait 0.5");
			Assert.True(plane.fuel > 0.5f);
			Assert.Equal(1, TouchSteering.instance.motorValue);
			// A crash at (14, 1.5, 20) after the continue deactivates the plane and fails the
			// level.
			plane.transform.position = new Vector3(14, 1.5f, 20);
			player.Do("wait 0.1");
			Assert.False(plane.gameObject.activeSelf);
			Assert.Contains("panels: SummaryFailed", player.Do("wait 2", "look"));
		}
	}
}
