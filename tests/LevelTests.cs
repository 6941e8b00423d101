/*
 * Plays the default car's first level to check the rules the level keeps. Only the next checkpoint
 * and its map marker show, taking them counts up and opens parking, and stepping back undoes one.
 * A straight stop in the spot wins stars, score and saved progress, while a crooked one doesn't.
 * It also checks the tutorial's hints, how the Timer turns elapsed time into 3 to 0 stars, what
 * SaveWonLevel keeps per level, and how StartGame restores each mode's crash protections.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
	static ParkingArea Parking { get { return ParkingArea.instance; } }

	[Fact]
	public void OnlyTheNextCheckpointShowsAndCountsAndParkingOpensAfterTheLast() {
		using (var player = new Player()) {
			player.Level();
			GameObject first = Parking.checkpoints[0].gameObject, second = Parking.checkpoints[1].gameObject;
			var markers = Engine.SceneObjects().Where(g => g.name == "MapCheckpoint(Clone)").ToList();
			Assert.True(first.activeSelf && !second.activeSelf && markers[0].activeSelf && !markers[1].activeSelf);
			// TryToCheckPoint refuses the second checkpoint while the first is still the next one.
			Assert.False(Parking.TryToCheckPoint(second.transform));
			Player.Place(0, 25);
			Assert.Contains("label Checkpoints: 01/02", player.Do("wait 0.1", "look"));
			// Once the first is taken, the second checkpoint shows and the map markers swap: the
			// first hides and the second shows.
			Assert.Equal("True False True", second.activeSelf + " " + markers[0].activeSelf + " " + markers[1].activeSelf);
			Player.Place(0, 50);
			Assert.Contains("label Checkpoints: 02/02", player.Do("wait 0.1", "look"));
			Assert.True(Parking.canPark);
			Assert.True(Parking.targetGroup.projector.activeSelf);
			Transform marker = Player.Find("ParkingMarker").transform;
			Assert.True(marker.gameObject.activeSelf);
			// After the last checkpoint, parking opens: the projector and the parking marker show,
			// with the marker at height 40 above the spot at z 75.
			Assert.Equal(new Vector3(0, 40, 75), marker.position);
		}
	}

	[Fact]
	public void BackOneCheckpointStaysOnTheFirstAndStepsBackOutOfParking() {
		using (var player = new Player()) {
			player.Level();
			Parking.BackOneCheckpoint();
			Assert.Equal(0, Parking.checkpointIdx);
			Assert.True(Parking.checkpoints[0].gameObject.activeSelf);
			Player.Place(0, 25);
			player.Do("wait 0.1");
			Player.Place(0, 50);
			player.Do("wait 0.1");
			// With both checkpoints taken and parking open, stepping back returns to index 1,
			// closes parking, hides its marker and projector, and drops the count to 01/02.
			Parking.BackOneCheckpoint();
			Assert.Equal(1, Parking.checkpointIdx);
			Assert.False(Parking.canPark || Player.Find("ParkingMarker").activeSelf || Parking.targetGroup.projector.activeSelf);
			Assert.True(Parking.checkpoints[1].gameObject.activeSelf);
			Assert.Contains("label Checkpoints: 01/02", player.Do("look"));
		}
	}

	/// <summary>
	/// Passes both checkpoints, at z 25 and 50, waiting 0.1 s at each so the game registers them.
	/// </summary>
	static void TakeCheckpoints(Player player) {
		Player.Place(0, 25);
		player.Do("wait 0.1");
		Player.Place(0, 50);
		player.Do("wait 0.1");
	}

	[Fact]
	public void StoppingStraightInTheSpotWinsStarsScoreAndTheNextLevel() {
		using (var player = new Player()) {
			player.Level();
			TakeCheckpoints(player);
			Player.Place(0, 75);
			string screen = player.Do("wait 3", "look");
			// The win shows the summary with its photos, stops the Timer and plays the LevelAds
			// zone.
			Assert.Contains("panels: Summary, SummaryPhotos", screen);
			Assert.Contains("label Mission: MISSION 1", screen);
			Assert.Contains("label Score: 29", screen);
			Assert.Contains("label TargetTime: 00:40", screen);
			Assert.Contains("sprite SummaryStar3", screen);
			Assert.Contains("[ad] LevelAds plays", screen);
			Assert.False(Timer.instance.enabled);
			// Each car saves 11 '|'-joined entries: winning level 1 unlocks index 2, and its 3
			// stars go to index 1.
			Assert.Equal("1|1|1|0|0|0|0|0|0|0|0", PlayerPrefs.GetString("LevelsUnlockedCar0"));
			Assert.Equal("0|3|0|0|0|0|0|0|0|0|0", PlayerPrefs.GetString("LevelStarsCar0"));
			Assert.Contains("label Level: LEVEL 02", player.Do("tap SummaryNext", "look"));
			// The first win's photo texture and game-over camera target are kept here; after a
			// retry and a second win, both compare equal to null.
			Texture2D photo = Player.Gui.summaryPhotos[0].material.mainTexture;
			RenderTexture target = Player.Game.gameOverCamera.camera.targetTexture;
			player.Do("tap Pause", "tap PauseRetry");
			Player.Game.GameOver(true);
			player.Do("wait 3");
			Assert.True(photo == null && target == null);
		}
	}

	[Fact]
	public void ACrookedOrMisplacedStopShowsLowerAccuracyAndDoesNotWin() {
		using (var player = new Player()) {
			player.Level();
			TakeCheckpoints(player);
			// The third argument, 30, gives the crooked stop, which reads 50%; a stop 4 units to
			// the side reads 68%, and neither one wins.
			Player.Place(0, 75, 30);
			Assert.Contains("label ParkingBar/AccuracyLabel: 50%", player.Do("wait 1", "look"));
			Player.Place(4, 75);
			string screen = player.Do("wait 1", "look");
			Assert.Contains("label ParkingBar/AccuracyLabel: 68%", screen);
			Assert.DoesNotContain("EngineWarning", screen);
			Assert.False(Player.Game.gameEnded);
			// The engine warning shows only once gas is pressed while the car stands in the spot.
			Assert.Contains("label ParkingBar/EngineWarning", player.Do("touch 1 GasPedal", "wait 0.2", "look"));
		}
	}

	[Fact]
	public void TheTutorialShowsItsHintsAndEndsInItsOwnScreen() {
		using (var player = new Player()) {
			// Level(0) opens the tutorial, which starts on the welcome hint; its OK brings the
			// checkpoint hint, and the first checkpoint brings the parking hint.
			Assert.Contains("label Welcome/WelcomeText", player.Level(0).Do("look"));
			Assert.Contains("label CheckpointHint/CheckpointHintText", player.Do("tap WelcomeOk", "look"));
			Player.Place(0, 25);
			Assert.Contains("label ParkingStartHint/ParkingStartHintText", player.Do("wait 0.1", "look"));
			Player.Place(0, 50);
			// The tutorial ends on its own screen instead of the mission summary, and its OK
			// returns to the ride choice.
			string screen = player.Do("tap ParkingStartHintOk", "wait 3", "look");
			Assert.Contains("label TutorialEnd/TutorialEndText", screen);
			Assert.DoesNotContain("label Mission", screen);
			Assert.Contains("panels: ChooseRide", player.Do("tap TutorialEndOk", "look"));
		}
	}

	[Fact]
	public void TimerStarsDropAtTheTargetAndItsOffsetsPlusTheModesTime() {
		using (var player = new Player()) {
			player.Level();
			Timer timer = Timer.instance;
			// Stars drop at 40, 85 and 130 s, 45 s apart: 39 s keeps 3, 40 gives 2, 85 gives 1 and
			// 130 gives 0.
			timer.guiTime = 39;
			Assert.Contains("label Time: 00:39 SEC", player.Do("wait 0.1", "look"));
			Assert.Equal(3, timer.score);
			timer.guiTime = 40;
			Assert.DoesNotContain("sprite Star3", player.Do("wait 0.1", "look"));
			Assert.Equal(2, timer.score);
			timer.guiTime = 85;
			player.Do("wait 0.1");
			Assert.Equal(1, timer.score);
			timer.guiTime = 130;
			player.Do("wait 0.1");
			Assert.Equal(0, timer.score);
			Player.Game.UnlockMode(GameManager.GameModes.fun);
			player.Do("tap Pause", "tap PauseLevels", "tap ModeFun", "tap Level01");
			// In fun mode 69 s still gives 3 stars, so the mode's time lifts the 40 s target
			// beyond 69.
			timer.guiTime = 69;
			player.Do("wait 0.1");
			Assert.Equal(3, timer.score);
		}
	}

	[Fact]
	public void SaveWonLevelKeepsTheBestStarsScoreAndTime() {
		using (var player = new Player()) {
			GameManager game = Player.Game;
			Timer timer = Timer.instance;
			game.currentLevel = 1;
			timer.score = 2;
			timer.guiTime = 50;
			// Winning level 1 unlocks indexes 0 to 2 of car 0.
			game.SaveWonLevel(timer);
			Assert.Equal(new[] { 1, 1, 1 }, game.levelsUnlocked[0].Take(3));
			timer.score = 1;
			timer.guiTime = 60;
			// A worse second win keeps the best result: 2 stars, score 1900 and 50 s stay. The
			// 3-star, 40 s win below then raises all three.
			game.SaveWonLevel(timer);
			Assert.Equal(new[] { 2, 1900, 50 }, new[] { game.levelStars[0][1], game.levelScores[0][1], (int)game.levelTimes[0][1] });
			timer.score = 3;
			timer.guiTime = 40;
			game.SaveWonLevel(timer);
			Assert.Equal(new[] { 3, 2880, 40 }, new[] { game.levelStars[0][1], game.levelScores[0][1], (int)game.levelTimes[0][1] });
			game.currentLevel = 10;
			// Winning the last level, 10, saves its stars, and index 2 of the next car's list
			// stays 0.
			game.SaveWonLevel(timer);
			Assert.Equal(3, game.levelStars[0][10]);
			Assert.Equal(0, game.levelsUnlocked[1][2]);
		}
	}

	[Fact]
	public void StartGameRestoresTheProtectionsOfEachMode() {
		using (var player = new Player()) {
			GameManager game = Player.Game;
			player.Level();
			// The default mode holds no protections. Fun starts with 15 and kids with 20 unless a
			// count is saved, which StartGame restores, as the 4 shows. Baby mode saves -1.
			Assert.Equal(0, game.crashProtectionsFromMode);
			game.selectedMode = GameManager.GameModes.fun;
			game.StartGame();
			Assert.Equal(15, game.crashProtectionsFromMode);
			PlayerPrefs.SetInt("ProtectionFromModefun", 4);
			game.StartGame();
			Assert.Equal(4, game.crashProtectionsFromMode);
			game.selectedMode = GameManager.GameModes.kids;
			game.StartGame();
			Assert.Equal(20, game.crashProtectionsFromMode);
			game.selectedMode = GameManager.GameModes.baby;
			game.StartGame();
			Assert.Equal(-1, PlayerPrefs.GetInt("ProtectionFromModebaby"));
		}
	}
}
