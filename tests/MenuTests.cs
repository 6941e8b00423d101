/*
 * Drives the menus through Player, which starts a fresh program with its own prefs file, types
 * commands such as tap, back, wait and look, and returns what was printed meanwhile. Assertions
 * read panel names, sprites and labels from that text and check GameManager, PlayerPrefs and Time.
 * The three tests follow the ride, mode and level choice, then settings and the HUD, then pause,
 * help, retry and the back key.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void PickingARideAModeAndALevel() {
		using (var player = new Player()) {
			// A fresh prefs file holds no steering choice, so the first car tap opens
			// FirstSteering.
			Assert.Contains("panels: FirstSteering", player.Do("tap Car0", "look"));
			string levels = player.Do("tap Next", "look");
			Assert.Contains("panels: Levels", levels);
			// Level 2 carries a lock sprite and level 1 none, so only the first level starts open.
			Assert.Contains("sprite Grid/Level02/Info/Lock: Lock", levels);
			Assert.DoesNotContain("Grid/Level01/Info/Lock", levels);
			Assert.Contains("sprite ModeFun/Lock: Lock", levels);
			Assert.Contains("[dialog] Do you want to unlock Fun Mode?", player.Do("tap ModeFun"));
			// Answering no leaves Fun locked, and ModeNormal then selects the normal mode.
			player.Do("no", "tap ModeNormal");
			Assert.Equal(GameManager.GameModes.normal, Player.Game.selectedMode);
			Player.Game.UnlockMode(GameManager.GameModes.fun);
			Assert.Contains("sprite ModeFun/Lock: Lock-OPEN", player.Do("wait 0.1", "look"));
			Assert.Contains("panels: ChooseRide", player.Do("back", "look"));
			// A second car tap goes straight to Levels and sets selectedCar to 1.
			Assert.Contains("panels: Levels", player.Do("tap Car1", "look"));
			Assert.Equal(1, Player.Game.selectedCar);
			Assert.Contains("label LevelToUnlock: 3", player.Do("tap Level03", "look"));
			// The trailing newline makes Levels the whole panels line, so the unlock offer for
			// level 3 is closed.
			Assert.Contains("panels: Levels\n", player.Do("tap VideoUnlockLevelsClose", "look"));
		}
	}

	[Fact]
	public void SettingsFollowTheChoiceSaveItAndMoveTheHud() {
		using (var player = new Player()) {
			// Each tap flips one setting; Bar06 present and Bar07 absent show sensitivity at
			// exactly 6.
			string screen = player.Do("tap Settings", "tap Buttons", "tap Music", "tap SensitivityUp", "look");
			Assert.Contains("sprite Buttons/ButtonsOn", screen);
			Assert.DoesNotContain("WheelOn", screen);
			Assert.DoesNotContain("MusicOn", screen);
			Assert.Contains("sprite Sensitivity/Bar06", screen);
			Assert.DoesNotContain("Bar07", screen);
			Assert.True(PlayerPrefsX.GetBool("ButtonsSteering"));
			Assert.Equal(6, PlayerPrefs.GetInt("Sensitivity"));
			Assert.True(Player.Game.GetComponent<AudioSource>().mute);
			Assert.Contains("panels: ChooseRide", player.Do("tap SettingsBack", "look"));

			player.Level().Do("tap Pause", "tap PauseSettings", "tap LeftHand", "tap SettingsBack", "tap Resume");
			Assert.Contains("hud GasPedal at 0.08", player.Do("wait 0.2", "look"));
			// The default true means a missing key would fail, so LeftHand must have saved false.
			Assert.False(PlayerPrefsX.GetBool("RightHanded", true));
			// The controller gets the touch steering's GUI camera and, after 0.1 s, faces within
			// one degree of it.
			GUIPositionController controller = new GameObject("Controller").AddComponent<GUIPositionController>();
			controller.guiCamera = TouchSteering.instance.guiCamera;
			player.Do("wait 0.1");
			Assert.InRange(Vector3.Angle(controller.guiCamera.transform.forward, controller.transform.forward), 0, 1);
		}
	}

	[Fact]
	public void PauseHelpRetryMenuAndTheBackKey() {
		using (var player = new Player()) {
			player.Level();
			Assert.Contains("panels: Pause", player.Do("back", "look"));
			// Pausing by the back key stops time, and timeScale 1 later shows the game has
			// resumed.
			Assert.Equal(0, Time.timeScale);
			Assert.Contains("label Page: Help page 1", player.Do("tap Help", "look"));
			Assert.Contains("label Page: Help page 2", player.Do("tap HelpNext", "look"));
			// Two steps back from page 2 land on page 3, so paging wraps from the first page to
			// the last.
			Assert.Contains("label Page: Help page 3", player.Do("tap HelpPrevious", "tap HelpPrevious", "look"));
			Assert.Contains("panels: Pause", player.Do("back", "look"));
			Assert.Contains("panels: Game", player.Do("back", "look"));
			Assert.Contains("panels: Game", player.Do("back", "tap PauseSettings", "back", "back", "look"));
			Assert.Equal(1, Time.timeScale);
			player.Do("wait 3");
			// After three seconds of play, retry starts the clock again from 00:00.
			Assert.Contains("label Time: 00:00", player.Do("tap Pause", "tap PauseRetry", "look"));
			Assert.Contains("panels: ChooseRide", player.Do("tap Pause", "tap PauseMenu", "look"));
			Assert.False(Player.Game.inGame);
		}
	}
}
