/*
 * Keeps the game's persistent state and runs each round. It survives scene loads as a single
 * instance, loads per-car progress from PlayerPrefs in Awake, and saves changes back as they
 * happen. StartGame enables the chosen level, sets the mode's crash protections, has
 * VehicleManager spawn the vehicle and then raises OnGameStart. GameOver runs once per round,
 * freezes time, records a win and raises OnGameEnd. Other components follow the round through the
 * static events, and ParkingArea and VehicleManager subscribe to them. Progress arrays are indexed
 * first by car (0 to 2) and then by level.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameManager : SingletonBehaviour<GameManager> {
	public enum GameModes {
		normal,
		fun,
		kids,
		baby
	}

	/// <summary>
	/// Number of levels per car; Awake uses it as the length of every per-car progress row.
	/// </summary>
	private int _levels = 11;
	public int levels { get { return _levels; } }

	public GameModes selectedMode;
	/// <summary>
	/// Index into the per-car progress arrays and into VehicleManager's prefab list; the progress
	/// arrays have three rows, so the usable values are 0 to 2.
	/// </summary>
	public int selectedCar;

	[HideInInspector]
	public bool win = false;
	/// <summary>
	/// Index into gameLevels, which Awake sorts by object name, and the column used in every
	/// progress row.
	/// </summary>
	public int currentLevel = 0;
	[HideInInspector]
	public int[][] levelsUnlocked;
	[HideInInspector]
	public int[][] levelScores;
	[HideInInspector]
	public int[][] levelStars;
	[HideInInspector]
	public float[][] levelTimes;
	[HideInInspector]
	public bool[] modesUnlocked;
	public int[] unlockedCars;
	public float[] targetTimes;
	[HideInInspector]
	public bool everythingSet = false;

	//--------------------------
	//--------------------------
	//    A D S   S E T T I N G 

	private bool _removeAds = false;
	public bool removeAds {
		get {
			return _removeAds;
		}
		set {
			_removeAds = true;
			PlayerPrefsX.SetBool("RemoveAds", _removeAds);
		}
	}

	//---------------------------------------------
	//---------------------------------------------
	//    S P E C I A L   C H E C K P O I N T   A U T O

	private bool _crashProtectionBought = false;
	/// <summary>
	/// Each set writes through to PlayerPrefs, so the value survives restarts.
	/// </summary>
	public bool crashProtectionBought {
		get {
			return _crashProtectionBought;
		}
		set {
			_crashProtectionBought = value;
			PlayerPrefsX.SetBool("CrashProtectionBought", _crashProtectionBought);
		}
	}

	//---------------------------------------------
	//---------------------------------------------
	//    I N - G A M E   E V E N T S

	public static Action OnGameStart = delegate { };

	/// <summary>
	/// Each event starts with an empty delegate, so raising it with no subscribers does not throw.
	/// </summary>
	public static Action<bool> OnGameEnd = delegate(bool win) { };

	public static Action OnPause = delegate { };

	public static Action OnResume = delegate { };

	//------------------
	//------------------
	//    C O N T I N U E

	public static Action OnShowContinue = delegate { };

	public static Action OnResumeFromContinue = delegate { };


	//---------------------------------------------
	//---------------------------------------------
	//    S E T T I N G S  

	public bool inGame = false;
	public bool gameEnded = false;
	[HideInInspector]
	public GameSettings settings;

	//---------------------
	//---------------------
	//    M U S I C

	public AudioClip musicSound ;
	[Range(0,1)]
	public float musicVolumeMenu = 1; 
	[Range(0,1)]
	public float musicVolumeInGame = 1;
	
	
	
	//------------
	//    F X
	
	public AudioClip winSound;
	

	//---------------------------------------------
	//---------------------------------------------
	//    S O M E   H I D D E N   S T U F F

	private AudioSource musicSource;
	private AudioSource winSoundSource;

	[HideInInspector]
	public List<GameObject> gameLevels = new List<GameObject>();

	/// <summary>
	/// Crash protections for this round; StartGame sets it from the selected mode, with -1 in baby
	/// mode.
	/// </summary>
	public int crashProtectionsFromMode = 0;

	/// <summary>
	/// Static, so it outlives the instance across scene loads; it marks that the kept GameManager
	/// already exists.
	/// </summary>
	private static bool objCreated = false;

	public Transform levelsContainer;

	/// <summary>
	/// When set, Start calls StartGame itself, so a round begins without any other caller.
	/// </summary>
	public bool runFromLevel = false;

	private int gameOverCount = 0;



	void Awake() {
		// Only the first GameManager initialises and is kept across scenes; any later copy, for
		// example from reloading this scene, destroys itself at once.
		if(!objCreated){
			DontDestroyOnLoad(instance);
			objCreated = true;
			_instance = this;
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			settings = new GameSettings();
			settings.Init();
			
			//L O A D . . .
			_removeAds = PlayerPrefsX.GetBool("RemoveAds");
			_crashProtectionBought = PlayerPrefsX.GetBool("CrashProtectionBought");
			modesUnlocked = PlayerPrefsX.GetBoolArray("ModesUnlocked", false, 3);

			levelsUnlocked = new int[3][];
			levelScores = new int[3][];
			levelTimes = new float[3][];
			levelStars = new int[3][];
			
			// Each row is read with a default of 0 and a length of levels.
			levelsUnlocked[0] = PlayerPrefsX.GetIntArray("LevelsUnlockedCar0", 0, levels);
			levelsUnlocked[1] = PlayerPrefsX.GetIntArray("LevelsUnlockedCar1", 0, levels);
			levelsUnlocked[2] = PlayerPrefsX.GetIntArray("LevelsUnlockedCar2", 0, levels);
			// The first two levels of every car are opened regardless of the saved data.
			levelsUnlocked[0][0] = 1;
			levelsUnlocked[1][0] = 1;
			levelsUnlocked[2][0] = 1;
			
			levelsUnlocked[0][1] = 1;
			levelsUnlocked[1][1] = 1;
			levelsUnlocked[2][1] = 1;
			
			levelScores[0] = PlayerPrefsX.GetIntArray("LevelScoresCar0", 0, levels);
			levelScores[1] = PlayerPrefsX.GetIntArray("LevelScoresCar1", 0, levels);
			levelScores[2] = PlayerPrefsX.GetIntArray("LevelScoresCar2", 0, levels);
			
			levelStars[0] = PlayerPrefsX.GetIntArray("LevelStarsCar0", 0, levels);
			levelStars[1] = PlayerPrefsX.GetIntArray("LevelStarsCar1", 0, levels);
			levelStars[2] = PlayerPrefsX.GetIntArray("LevelStarsCar2", 0, levels);
			
			levelTimes[0] = PlayerPrefsX.GetFloatArray("LevelTimesCar0", 0f, levels);
			levelTimes[1] = PlayerPrefsX.GetFloatArray("LevelTimesCar1", 0f, levels);
			levelTimes[2] = PlayerPrefsX.GetFloatArray("LevelTimesCar2", 0f, levels);

			unlockedCars = PlayerPrefsX.GetIntArray("UnlockedCars", 0, 3);
			// All three cars are marked unlocked after loading, whatever was saved.
			unlockedCars[0] = 1;
			unlockedCars[1] = 1;
			unlockedCars[2] = 1;

			inGame = false;

			// Every child of levelsContainer counts as a level; each starts inactive until
			// StartGame enables the current one.
			foreach(Transform t in levelsContainer) {
				gameLevels.Add(t.gameObject);
				t.gameObject.SetActive(false);
			}

			// Names are compared as text, so currentLevel 0 is the alphabetically first child; for
			// example, Level10 sorts before Level2.
			gameLevels.Sort(delegate(GameObject x, GameObject y){
				return string.Compare(x.name, y.name);
			});

			// Set only after all the loading above has run.
			everythingSet = true;
		}else{
			DestroyImmediate(gameObject);
		}
	}
	
	void Start(){
		//M U S I C
		if(musicSound != null){
			// The music loops from the start at menu volume; StartGame switches it to
			// musicVolumeInGame and restarts it.
			musicSource = gameObject.AddComponent<AudioSource>() as AudioSource;
			musicSource.clip = musicSound;
			musicSource.mute = settings.muteMusic;
			musicSource.loop = true;
			musicSource.volume = musicVolumeMenu;
			musicSource.Play();
		}

		//--------------------
		//---------------------
		//   F X 

		if(winSound != null){
			// This source is only prepared here; GameOver plays it on a win.
			winSoundSource = gameObject.AddComponent<AudioSource>() as AudioSource;
			winSoundSource.playOnAwake = false;
			winSoundSource.clip = winSound;
			winSoundSource.mute = settings.muteFX;      //if turn off... 
		}

		if(runFromLevel) {
			StartGame();
		}

	}

	/// <summary>
	/// Forces silence regardless of the setting; MusicOn and MusicToggle go back to
	/// settings.muteMusic.
	/// </summary>
	public void MusicOff(){
		if(musicSource != null){
			musicSource.mute = true;
		}
	}

	public void MusicOn(){
		if(musicSource != null){
			musicSource.mute = settings.muteMusic;
		}
	}
	
	/// <summary>
	/// Modes map to slots as baby 0, kids 1 and fun 2, and normal is ignored; the whole array is
	/// saved after each call.
	/// </summary>
	public void UnlockMode(GameModes mode){
		switch(mode){
		case GameModes.baby:
			modesUnlocked[0] = true;
			break;
		case GameModes.kids:
			modesUnlocked[1] = true;
			break;
		case GameModes.fun:
			modesUnlocked[2] = true;
			break;
		}
		PlayerPrefsX.SetBoolArray("ModesUnlocked", modesUnlocked);
	}
	
	public bool IsModeUnlocked(GameModes mode){
		// Reloads from PlayerPrefs on each call and replaces the in-memory array, so a value saved
		// elsewhere is seen here.
		modesUnlocked = PlayerPrefsX.GetBoolArray("ModesUnlocked", false, 3);     //something simple and fast...
		
		switch(mode){
		case GameModes.normal:
			return true;
		case GameModes.baby:
			return modesUnlocked[0] ? true : false;
		case GameModes.kids:
			return modesUnlocked[1] ? true : false;
		case GameModes.fun:
			return modesUnlocked[2] ? true : false;
		default:
			return false;
		}
	}

	/// <summary>
	/// Steering and vehicle sound stop, and listeners are told, before time is frozen.
	/// </summary>
	public void Pause() {
		// Requires a current vehicle, which VehicleManager clears when a round ends.
		SingletonBehaviour<TouchSteering>.instance.enabled = false;
		SingletonBehaviour<VehicleManager>.instance.currentVehicle.SoundOff();
		OnPause();
		Time.timeScale = 0f;
	}
	
	/// <summary>
	/// Works in the reverse order of Pause: time is restored before OnResume fires, so listeners
	/// run at normal speed.
	/// </summary>
	public void Resume() {
		SingletonBehaviour<TouchSteering>.instance.enabled = true;
		SingletonBehaviour<VehicleManager>.instance.currentVehicle.SoundOn();
		Time.timeScale = 1f;
		OnResume();
	}
	
	/// <summary>
	/// Only the selected car's row changes; level must be below levels.
	/// </summary>
	public void UnlockLevel(int level){
		levelsUnlocked[selectedCar][level] = 1;
		PlayerPrefsX.SetIntArray("LevelsUnlockedCar" + selectedCar, levelsUnlocked[selectedCar]);
	}
	
	/// <summary>
	/// Opens every level of every car and saves each row.
	/// </summary>
	public void UnlockAllLevels(){
		for(int j = 0; j < levelsUnlocked.Length; j++){
			for(int i = 0; i < levelsUnlocked[j].Length; i++){
				levelsUnlocked[j][i] = 1;
			}
			PlayerPrefsX.SetIntArray("LevelsUnlockedCar" + j, levelsUnlocked[j]);
		}
	}
	
	/// <summary>
	/// Records only ever improve. The next level opens, and stars, score and time are replaced only
	/// when the new result beats the stored one. Each changed row is saved at once.
	/// </summary>
	public void SaveWonLevel(Timer timer){
		//------
		//-- unlock next level
		if(currentLevel < levelsUnlocked[selectedCar].Length - 1 && levelsUnlocked[selectedCar][currentLevel+1] == 0){
			levelsUnlocked[selectedCar][currentLevel+1] = 1;
			PlayerPrefsX.SetIntArray("LevelsUnlockedCar" + selectedCar, levelsUnlocked[selectedCar]);
		}
		
		//-----
		//-- compare scores and unlock unlocked level
		if(levelStars[selectedCar][currentLevel] < timer.score){
			levelStars[selectedCar][currentLevel] = timer.score;
			PlayerPrefsX.SetIntArray("LevelStarsCar" + selectedCar, levelStars[selectedCar]);
		}
		
		// The score rewards fast finishes: with 3 stars and a guiTime of 40 it is 3 * (1000 - 40)
		// = 2880, and a time above 1000 gives a negative value that cannot beat the default 0.
		if(levelScores[selectedCar][currentLevel] < timer.score * (1000f - timer.guiTime)){
			levelScores[selectedCar][currentLevel] = (int)(timer.score * (1000f - timer.guiTime));
			PlayerPrefsX.SetIntArray("LevelScoresCar" + selectedCar, levelScores[selectedCar]);
		}
		
		// The lower time wins; a stored 0 counts as no time yet, so the first win always records.
		if(levelTimes[selectedCar][currentLevel] > timer.guiTime || levelTimes[selectedCar][currentLevel] == 0){
			levelTimes[selectedCar][currentLevel] = timer.guiTime;
			PlayerPrefsX.SetFloatArray("LevelTimesCar" + selectedCar, levelTimes[selectedCar]);
		}
	}
	
	/// <summary>
	/// Adds up every stored score over all cars and levels.
	/// </summary>
	private int TotalScore(){
		int total = 0;
		for(int i = 0; i < levelScores.Length; i++){
			for(int j = 0; j < levelScores[i].Length; j++){
				total += levelScores[i][j];
			}
		}
		return total;
	}
	
	public void MusicToggle(){
		if(musicSource != null){
			musicSource.mute = settings.muteMusic;
		}
	}

	
	//-------------------
	//-------------------
	//-- Game Over

	[HideInInspector]
	public GameOverCamera gameOverCamera;

	/// <summary>
	/// Stops ShowContinue from raising OnShowContinue twice before the round resumes or restarts.
	/// </summary>
	private bool continueShown = false;

	/// <summary>
	/// A win waits before the round closes: 2.5 s for cars, with steering disabled at once, and
	/// 0.55 s for choppers. Every other result closes at once. StartGame clears gameEnded again.
	/// </summary>
	public void GameOver(bool win) {
		if(!gameEnded) { //G A M E   O V E R   H A P P E N S    O N C E
			gameEnded = true;
			if(win && SingletonBehaviour<VehicleManager>.instance.vehicleType == VehicleManager.VehicleTypes.cars) {
				SingletonBehaviour<TouchSteering>.instance.enabled = false;
				StartCoroutine(GameOver(win, 2.5f));
			}else if(win && SingletonBehaviour<VehicleManager>.instance.vehicleType == VehicleManager.VehicleTypes.choppers) {
				StartCoroutine(GameOver(win, 0.55f));
			}else{
				StartCoroutine(GameOver(win, 0f));
			}
		}
	}

	/// <summary>
	/// Photos are taken before the wait, while the level is still active.
	/// </summary>
	IEnumerator GameOver(bool win, float delay) {
		if(win) {
			gameOverCamera.TakeAnimalPhotos();
		}

		// WaitForSeconds runs on scaled time, so the delay passes while the game keeps running;
		// timeScale is set to 0 only afterwards.
		yield return new WaitForSeconds(delay);

		gameLevels[currentLevel].SetActive(false);
		Time.timeScale = 0f;

		this.win = win;
		continueShown = false;
		inGame = false;

		if(win) {
			//--------------------
			//---------------------
			//-- W I N   S T U F F
			if(winSound != null && ! settings.muteFX){
				winSoundSource.Play();
			}
			
			// Saves against currentLevel and selectedCar as they stand at this moment.
			SaveWonLevel(SingletonBehaviour<GUIController>.instance.timer);
			SingletonBehaviour<AdsManager>.instance.showAds(AdsManager.AdsPos.LevelAds);
			
		}
		else {
			SingletonBehaviour<AdsManager>.instance.showAds(AdsManager.AdsPos.GameOver);
		}
		
		// Sound is stopped before OnGameEnd because VehicleManager's handler destroys the vehicle
		// and clears currentVehicle.
		SingletonBehaviour<VehicleManager>.instance.currentVehicle.SoundOff();

		if(!SingletonBehaviour<GUIController>.instance.multiplayerGame) {
			// Counts only single-player rounds.
			gameOverCount++;
		}

		OnGameEnd(win);
	}

	public void StartGame(){
		win = false;
		gameEnded = false;
		continueShown = false;
		Time.timeScale = 1f;
		Time.fixedDeltaTime = 0.02f;       //restore fixed delta
		for(int i = 0; i < gameLevels.Count; i++){
			// Within the current level, every direct child and every child of its Checkpoints
			// object is reactivated, which undoes deactivations from the previous round. Each
			// level needs a child named Checkpoints.
			if(i == currentLevel){
				gameLevels[i].SetActive(true);
				foreach(Transform go in gameLevels[i].transform){
					go.gameObject.SetActive(true);
				}
				foreach(Transform go in gameLevels[i].transform.Find("Checkpoints").transform){
					go.gameObject.SetActive(true);
				}
			}else{
				gameLevels[i].SetActive(false);
			}
		}
		
		//restore protections from current mode
		if(selectedMode == GameModes.fun){
			// A stored count takes precedence; without one, fun starts with 15 protections, kids
			// with 20 and normal with 0.
			crashProtectionsFromMode = PlayerPrefs.HasKey("ProtectionFromMode" + selectedMode) ? PlayerPrefs.GetInt("ProtectionFromMode" + selectedMode) : 15;
		}
		
		if(selectedMode == GameModes.kids){
			crashProtectionsFromMode = PlayerPrefs.HasKey("ProtectionFromMode" + selectedMode) ? PlayerPrefs.GetInt("ProtectionFromMode" + selectedMode) : 20;
		}
		
		if(selectedMode == GameModes.baby){
			// Baby mode always gets -1, which overwrites any stored count.
			crashProtectionsFromMode = -1;
		}
		
		if(selectedMode == GameModes.normal){
			crashProtectionsFromMode = PlayerPrefs.HasKey("ProtectionFromMode" + selectedMode) ? PlayerPrefs.GetInt("ProtectionFromMode" + selectedMode) : 0;
		}
		
		// The count is saved back under a key built from the mode name, such as
		// ProtectionFromModefun, so a first round stores the default.
		PlayerPrefs.SetInt("ProtectionFromMode" + selectedMode, crashProtectionsFromMode);
		
		if(musicSource != null)
		{
			musicSource.volume = musicVolumeInGame;
			//restart
			musicSource.Stop();
			musicSource.Play();
		}
		inGame = true;
		// The vehicle must exist before OnGameStart because ParkingArea's handler reads
		// VehicleManager.currentVehicle.
		SingletonBehaviour<VehicleManager>.instance.StartGame();

		OnGameStart();
	}

	/// <summary>
	/// Shown at most once until ResumeFromContinue or a new round. For cars and choppers the camera
	/// first switches to the crash view and the event fires 0.1 s later.
	/// </summary>
	public void ShowContinue(bool instantly = false) {
		if(!continueShown) {
			continueShown = true;

			if(instantly) {
				InnerShowContinue();
			}
			else if(SingletonBehaviour<VehicleManager>.instance.vehicleType == VehicleManager.VehicleTypes.cars || SingletonBehaviour<VehicleManager>.instance.vehicleType == VehicleManager.VehicleTypes.choppers) {
				SingletonBehaviour<VehicleManager>.instance.playerCamera.SwitchToGameOverCamera(CamSmoothFollow.GameOverCameraTypes.crash);
				// Invoke finds InnerShowContinue by its name, so renaming that method breaks the
				// delayed path.
				Invoke("InnerShowContinue", 0.1f);
			}
			else {
				InnerShowContinue();
			}
		}
	}

	void InnerShowContinue() {
		OnShowContinue();
	}

	/// <summary>
	/// Clears the guard so a later crash can offer continue again.
	/// </summary>
	public void ResumeFromContinue() {
		continueShown = false;
		OnResumeFromContinue();
	}
		
}
