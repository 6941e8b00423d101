/*
 * Plays a level with scripted touches, button presses and tilt, then checks the car's gear,
 * velocity and heading, the steering, gas and brake values that TouchSteering holds, the skid
 * marks, and where the main camera sits. A touch names a finger id and then either a named control
 * or a position given as two numbers; lift releases that finger.
 */
using UnityEngine;
using Xunit;

public class DrivingTests
{
	static CarControl Car { get { return (CarControl)Player.Vehicle; } }

	[Fact]
	public void TheCarDrivesOnGasTurnsWithTheWheelAndReversesAfterAStop() {
		using (var player = new Player()) {
			player.Level().Do("touch 1 GasPedal", "wait 1");
			Assert.Equal("D", Car.getGear());
			Assert.True(Car.rigidbody.velocity.z > 2);
			// Dragging finger 3 through these four points turns the wheel, and after 2 s the
			// heading lies between 3 and 90 degrees.
			player.Do("touch 3 0.2 0.45", "touch 3 0.28 0.42", "touch 3 0.32 0.35", "touch 3 0.33 0.3", "wait 2");
			float heading = Car.transform.eulerAngles.y;
			Assert.InRange(heading, 3, 90);
			// The brake first stops the car and then drives it in reverse, and the skid mesh gains
			// vertices on the way.
			player.Do("lift 3", "lift 1", "touch 2 BrakePedal", "wait 5");
			Assert.NotEmpty(Object.FindObjectOfType<Skidmarks>().GetComponent<MeshFilter>().mesh.vertices);
			Assert.Equal("R", Car.getGear());
			Assert.True(Vector3.Dot(Car.rigidbody.velocity, Car.transform.forward) < -0.5f);
		}
	}

	[Fact]
	public void TheWheelLetsGoOfAFingerLiftedOnAPedalAndALeftHandedGrabDoesNotTurnIt() {
		using (var player = new Player()) {
			// Finger 3 grabs the wheel and is then lifted over the gas pedal, so the wheel must
			// let go of it before finger 4 can grab it and turn it.
			player.Level().Do("touch 3 0.2 0.45", "touch 3 GasPedal", "lift 3", "touch 4 0.2 0.45", "touch 4 0.28 0.42", "touch 4 0.32 0.35");
			Assert.True(TouchSteering.instance.steerValue > 0);
			// After the switch to left-handed mode the wheel comes back to 0 within 2 s, and a
			// single touch at 0.8, 0.4 with no drag leaves it at 0.
			player.Do("lift 4", "tap Pause", "tap PauseSettings", "tap LeftHand", "tap SettingsBack", "tap Resume", "wait 2");
			Assert.Equal(0, TouchSteering.instance.steerValue);
			player.Do("touch 5 0.8 0.4", "wait 0.5");
			Assert.Equal(0, TouchSteering.instance.steerValue);
		}
	}

	[Fact]
	public void ButtonsAndTiltSteerAndTheWheelComesBack() {
		using (var player = new Player()) {
			// Button steering is picked in the main menu's settings before the level starts.
			player.Do("tap Settings", "tap Buttons", "tap SettingsBack");
			player.Level().Do("press TurnLeft", "wait 1");
			// Holding TurnLeft for a second takes the steer value to its full -1, and the car's
			// steering goes negative with it.
			Assert.Equal(-1, TouchSteering.instance.steerValue);
			Assert.True(Car.getSteerL() < 0);
			player.Do("release TurnLeft", "wait 1");
			Assert.Equal(0, TouchSteering.instance.steerValue);
			player.Do("tap Pause", "tap PauseSettings", "tap Tilt", "tap SettingsBack", "tap Resume", "tilt 0.1", "wait 1");
			// A tilt of 0.1 settles the steer value between 0.39 and 0.41, and a tilt of 0 brings
			// it back to 0.
			Assert.InRange(TouchSteering.instance.steerValue, 0.39f, 0.41f);
			player.Do("tilt 0", "wait 1");
			Assert.Equal(0, TouchSteering.instance.steerValue, 2);
		}
	}

	[Fact]
	public void PedalsEaseInBySensitivityAndTheOtherPedalStartsAgain() {
		using (var player = new Player()) {
			player.Level().Do("touch 1 GasPedal");
			// 2 + 5 / 2 = 4 per second with integer division.
			Assert.Equal(Engine.frameTime * 4, TouchSteering.instance.gasValue, 4);
			// Touching the brake resets gas to 0 at once, and the brake then eases in at the same
			// 4 per second, one frame's worth.
			player.Do("wait 1", "lift 1", "touch 2 BrakePedal");
			Assert.Equal(0, TouchSteering.instance.gasValue);
			Assert.Equal(Engine.frameTime * 4, TouchSteering.instance.breakValue, 4);
		}
	}

	[Fact]
	public void ReverseWaitsForTheCarToStandAndReverseRequiresStopFollowsTheMotion() {
		using (var player = new Player()) {
			player.Level().Do("touch 2 BrakePedal", "wait 0.3");
			// Braking from a standstill selects reverse gear with no motor for the first 0.3 s; a
			// second later the motor drives the car backwards.
			Assert.Equal(-1, Car.gearInput);
			Assert.Equal(0, Car.motorInput);
			player.Do("wait 1");
			Assert.True(Car.motorInput > 0);
			player.Do("lift 2");
			Car.Stop();
			// With reverseRequiresStop set, braking while the car still rolls forward only brakes
			// and leaves the gear at 1.
			CarMain.instance.reverseRequiresStop = true;
			player.Do("wait 0.1", "touch 1 GasPedal", "wait 1");
			Assert.Equal(1, Car.gearInput);
			Assert.True(Car.motorInput > 0);
			player.Do("lift 1", "touch 2 BrakePedal", "wait 0.2");
			Assert.Equal(1, Car.gearInput);
			Assert.True(Car.brakeInput > 0);
		}
	}

	[Fact]
	public void TheCameraFollowsTurnsAndSwitchesViews() {
		using (var player = new Player()) {
			player.Do("tap Car1", "tap Next", "tap Level01", "wait 0.2");
			Transform camera = Camera.main.transform;
			// Car1's camera starts at z -9 and height 4.
			Assert.Equal(-9, camera.position.z, 1);
			Assert.Equal(4, camera.position.y, 1);
			// Holding CamLeft for a second turns the camera about 90 degrees around the car, and
			// it stays there after release, at x below -5.
			player.Do("press CamLeft", "wait 1", "release CamLeft", "wait 2");
			Assert.InRange(TouchSteering.instance.cameraRotation, 89, 93);
			Assert.True(camera.position.x < -5);
			player.Do("tap CamTop");
			Assert.Equal(25, camera.position.y, 1);
			player.Do("tap CamFront");
			// The front view puts the camera exactly on the car's child named Front.
			Assert.Equal(Player.Vehicle.transform.Find("Front").position, camera.position);
			// Auto view brings the camera back to x 0 within 3 s.
			player.Do("tap CamAuto", "wait 3");
			Assert.Equal(0, camera.position.x, 0);
		}
	}
}
