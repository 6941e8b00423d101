using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
/// <summary>
/// Controls the GUI.
/// </summary>
public class GUIController : SingletonBehaviour<GUIController> {
    private UIRoot uiRoot;

	#region UI Parts
	internal class Level {
		public GameObject parent;
		public GameObject lockSprite;
		public UILabel score;
		public List<UISprite> stars = new List<UISprite>();
	}
	/// <summary>
    /// The panel choose ride.
    /// </summary>
    public GameObject panelChooseRide;
	/// <summary>
    /// The panel choose mode.
    /// </summary>
    public GameObject panelChooseMode;
	/// <summary>
    /// The panel levels.
    /// </summary>
    public GameObject panelLevels;
	/// <summary>
    /// The panel settings.
    /// </summary>
    public GameObject panelSettings;
	/// <summary>
    /// The panel pause.
    /// </summary>
    public GameObject panelPause;
	/// <summary>
    /// The panel summary.
    /// </summary>
    public GameObject panelSummary;
	/// <summary>
    /// The panel summary failed.
    /// </summary>
    public GameObject panelSummaryFailed;
	/// <summary>
    /// The panel game.
    /// </summary>
    public GameObject panelGame;
	/// <summary>
    /// The panel shop.
    /// </summary>
    public GameObject panelShop;
	/// <summary>
    /// The panel unlock level.
    /// </summary>
    public GameObject panelUnlockLevel;
	/// <summary>
    /// The panel ad not available.
    /// </summary>
    public GameObject panelAdNotAvailable;
	/// <summary>
    /// The panel continue.
    /// </summary>
    public GameObject panelContinue;
	/// <summary>
    /// The panel buy continue.
    /// </summary>
    public GameObject panelBuyContinue;
	/// <summary>
    /// The panel tutorial.
    /// </summary>
    public GameObject panelTutorial;
	/// <summary>
    /// The panels help.
    /// </summary>
    public GameObject[] panelsHelp;
	/// <summary>
    /// The panel more games.
    /// </summary>
    public GameObject panelMoreGames;
	/// <summary>
    /// The panel summary photos.
    /// </summary>
    public GameObject panelSummaryPhotos;
	/// <summary>
    /// The panel video unlock levels.
    /// </summary>
    public GameObject panelVideoUnlockLevels;
	/// <summary>
    /// The panel video unlock cars.
    /// </summary>
    public GameObject panelVideoUnlockCars;
	/// <summary>
    /// The panel video add protection.
    /// </summary>
    public GameObject panelVideoAddProtection;
	/// <summary>
    /// The panel shop paid.
    /// </summary>
    public GameObject panelShopPaid;
	/// <summary>
    /// The panel video add protection paid.
    /// </summary>
    public GameObject panelVideoAddProtectionPaid;
	/// <summary>
    /// The current type of reward.
    /// </summary>
    public RewardType currentRewardType;
	/// <summary>
    /// Value of the next reward.
    /// </summary>
    public int rewardValue;

    public UILabel levelsToUnlock;

    public enum RewardType {
        LEVEL,
        CAR,
        PROTECTIONS
    }

	private delegate void VoidDelegate();

	/// <summary>
	/// The current menu.
	/// </summary>
	private GameObject currentMenu;

	/// <summary>
	/// The index of the help being shown.
	/// </summary>
	private int helpIdx;
	#endregion
    #region In-Game Parts
	/// <summary>
	/// If the game is multiplayer.
	/// </summary>
	[HideInInspector]
	public bool multiplayerGame;
	/// <summary>
	/// The small level.
	/// </summary>
	public UILabel smallLevel;
	/// <summary>
	/// The big level.
	/// </summary>
	public UILabel bigLevel;
	/// <summary>
	/// The summary best time.
	/// </summary>
	public UILabel summaryBestTime;
	/// <summary>
	/// The summary time.
	/// </summary>
	public UILabel summaryTime;
	/// <summary>
	/// The summary target time.
	/// </summary>
	public UILabel summaryTargetTime;
	/// <summary>
	/// The summary score.
	/// </summary>
	public UILabel summaryScore;
	/// <summary>
	/// The summary level.
	/// </summary>
	public UILabel summaryLevel;
	/// <summary>
	/// The amount of stars.
	/// </summary>
	public UISprite[] summaryStars;
	#region Game Summary Failed
	/// <summary>
	/// The game summary failed.
	/// </summary>
	public UILabel summaryFailedBestTime, summaryFailedTargetTime, summaryFailedLevel, protectionsFromGameModeLabel;
	#endregion
	/// <summary>
	/// The world ranks.
	/// </summary>
	public UILabel[] worldRanks;
	/// <summary>
	/// The checkpoint timer.
	/// </summary>
	public GameObject checkpointTimer;
	/// <summary>
	/// The checkpoint timer amount.
	/// </summary>
	public UISprite checkpointTimerAmount;
	/// <summary>
	/// The checkpoint amount.
	/// </summary>
	public UILabel checkpointAmount;

    /// <summary>
    /// The level grid.
    /// </summary>
    public Transform levelGrid;
    /// <summary>
    /// The panel first steering.
    /// </summary>
    public GameObject panelFirstSteering;
    /// <summary>
    /// The timer.
    /// </summary>
    [HideInInspector]
    public Timer timer;

	/// <summary>
	/// The back action.
	/// </summary>
	private VoidDelegate backAction;

	/// <summary>
	/// The back action of the menu that the shop or the settings were opened from.
	/// </summary>
	private VoidDelegate menuBackAction;

	/// <summary>
	/// The levels.
	/// </summary>
	private List<Level> levels = new List<Level>();

	/// <summary>
	/// The summary photos.
	/// </summary>
	public Renderer[] summaryPhotos;

	#region Ads
	/// <summary>
	/// The options every Unity Ads call is shown with.
	/// </summary>
	private UnityEngine.Advertisements.ShowOptions showOptions;
	/// <summary>
	/// If it's an ad to continue the game.
	/// </summary>
	private bool adForContinue;

	#endregion

	/// <summary>
	/// The count hits for continue.
	/// </summary>
	private int countHits;
	#endregion

    /// <summary>
    /// The progress bar.
    /// </summary>
    public GameObject progressBar;
    /// <summary>
    /// The value of the progress bar.
    /// </summary>
    public UISprite progressBarValue;
    /// <summary>
    /// The parking game acc.
    /// </summary>
    public UILabel parkingSpeedLabel, parkingEngineWarning, parkingAcc;
    /// <summary>
    /// The sprites that show the steering sensitivity.
    /// </summary>
    public UISprite[] sensitivityGrid;

    /// <summary>
    /// Only the first instance survives across scene loads; a later copy destroys itself so events
    /// and ad callbacks are subscribed once.
    /// </summary>
    static bool menuCreated = false;
	void Awake() {
		if(!menuCreated){
			menuCreated = true;
			DontDestroyOnLoad(this.gameObject);
			// Set here rather than relying on the base class so instance points at the surviving
			// object before any Start runs.
			_instance = this;
			uiRoot = GetComponent<UIRoot>();
	        // These static subscriptions are never removed, which is why a second instance must
	        // not subscribe too.
	        GameManager.OnGameStart += OnGameStart;
	        GameManager.OnGameEnd += GameOver;
            GameManager.OnShowContinue += ShowContinue;
            GameManager.OnResumeFromContinue += ResumeFromContinue;

            Supersonic.init();
            Supersonic.initRewardedVideo("YOUR_SUPERSONIC_APP_KEY", "admin");
			UnityEngine.Advertisements.Advertisement.allowPrecache = true;
			UnityEngine.Advertisements.Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);

			// One ShowOptions is reused for every Unity Ads call, so UnityAdsCallback is attached
			// exactly once.
			showOptions = new UnityEngine.Advertisements.ShowOptions();
			showOptions.resultCallback += UnityAdsCallback;
		} else {
			// DestroyImmediate removes the duplicate within this frame, before its Start can run
			// and touch the panels.
			DestroyImmediate(this.gameObject);
		}
	}
	
	void Start(){
		DisableAll();
		if(GameManager.instance.inGame)
			DisableProgressBar();
		
		// Each child of levelGrid is one level button; its second child must hold "Label - score",
		// "Lock" and "Stars", or FindChild returns null and this throws.
		foreach(Transform o in levelGrid){
			Level l = new Level();
			l.parent = o.gameObject;
			l.score = o.GetChild(1).FindChild("Label - score").GetComponent<UILabel>();
			l.lockSprite = o.GetChild(1).FindChild("Lock").gameObject;
			foreach(Transform s in o.GetChild(1).FindChild("Stars")){
				l.stars.Add(s.GetComponent<UISprite>());
			}
			// Stars are ordered by name so star j matches the j-th earned star in
			// PrepareLevelSelection.
			l.stars.Sort(delegate(UISprite x, UISprite y) { return string.Compare(x.name, y.name); });
			levels.Add(l);
        }
		// Levels are sorted by object name, and that position is the level index used against
		// levelsUnlocked, levelScores and levelStars. Names compare as strings, so "Level10" sorts
		// before "Level2" unless names are zero-padded.
		levels.Sort(delegate(Level x, Level y) { return string.Compare(x.parent.name, y.parent.name); });
        // The menu always starts at the ride choice, which also sets Back to quit the app.
        EnterChooseRide();
	}
	/// <summary>
	/// Animates the panel.
	/// </summary>
	/// <param name="panel">Panel.</param>
	void AnimatePanel(GameObject panel){
		// The panel must carry a PanelAnimation and a child named "Content"; the content is moved
		// off screen on the side opposite its direction and then slides to the centre.
		PanelAnimation.AnimationDirections dir = panel.GetComponent<PanelAnimation>().animationDirection;
		Transform p = panel.transform.FindChild("Content");
		switch(dir){
		case PanelAnimation.AnimationDirections.right:
            // Screen pixels are scaled by pixelSizeAdjustment into UIRoot units, so the offset is
            // exactly one screen width whatever the resolution.
            p.localPosition = new Vector3(-Screen.width * uiRoot.pixelSizeAdjustment, 0, 0);
			break;
		case PanelAnimation.AnimationDirections.left:
            p.localPosition = new Vector3(+Screen.width * uiRoot.pixelSizeAdjustment, 0, 0);
			break;
		case PanelAnimation.AnimationDirections.top:
            p.localPosition = new Vector3(0, +Screen.height * uiRoot.pixelSizeAdjustment, 0);
			break;
		case PanelAnimation.AnimationDirections.down:
			p.localPosition = new Vector3(0, -Screen.height * uiRoot.pixelSizeAdjustment, 0);
			break;
		}
		
		StartCoroutine(ShowPanelAnimation(p));
	}

	/// <summary>
	/// Shows the panel animation.
	/// </summary>
	/// <returns>The panel animation.</returns>
	/// <param name="panel">Panel.</param>
	IEnumerator ShowPanelAnimation(Transform panel){
		// The slide runs for about one second of real time, so it still plays while the game is
		// paused with timeScale at 0.
		float time = 0f;
		Vector3 refVel =new Vector3();
		while(time <= 1f){
			// SmoothDamp with a 0.15 s smooth time covers most of the distance early; the snap
			// after the loop removes the remaining offset.
			panel.localPosition = Vector3.SmoothDamp(panel.localPosition, Vector3.zero, ref refVel, 0.15f, float.PositiveInfinity, RealTime.deltaTime);
			time += RealTime.deltaTime;
			yield return 0;
		}
		panel.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Escape is the Android back button; its meaning changes with each screen through backAction.
	/// </summary>
	void Update(){
		if(Input.GetKeyDown(KeyCode.Escape)){
			Back ();
		}
	}

	/// <summary>
	/// Back this instance.
	/// </summary>
	void Back(){
		// A null backAction makes Back do nothing, which is how screens such as results and level
		// start turn it off.
		if(backAction != null)
			backAction();
	}

	#region Menus

	/// <summary>
	/// Disables all.
	/// </summary>
	void DisableAll(){
		panelChooseMode.SetActive(false);
		panelChooseRide.SetActive(false);
		panelLevels.SetActive(false);
		panelSettings.SetActive(false);
		panelPause.SetActive(false);
		panelSummary.SetActive(false);
		panelSummaryFailed.SetActive(false);
		panelGame.SetActive(false);
		panelTutorial.SetActive(false);
		panelShop.SetActive(false);
		panelUnlockLevel.SetActive(false);
		panelAdNotAvailable.SetActive(false);
		panelContinue.SetActive(false);
		panelBuyContinue.SetActive(false);
		panelSummaryPhotos.SetActive(false);
        panelFirstSteering.SetActive(false);
        panelVideoAddProtection.SetActive(false);
        panelVideoUnlockCars.SetActive(false);
        panelVideoUnlockLevels.SetActive(false);
		// Hiding the banner here means every screen change clears it; screens that want one call
		// showAds again afterwards.
		AdsManager.instance.hideBanner();

    }
	/// <summary>
	/// Enters the choose mode.
	/// </summary>
	public void EnterChooseMode(){
		// The first-steering panel is shown only once per install; after the flag is saved, the
		// same button goes straight to level selection.
		if(!PlayerPrefsX.GetBool("FirstSteering")){
			DisableAll();
			PlayerPrefsX.SetBool("FirstSteering", true);
			panelFirstSteering.SetActive(true);
		} else{
			EnterLevels();
		}
	}

	/// <summary>
	/// Enters the choose ride.
	/// </summary>
	public void EnterChooseRide(){
		DisableAll();
		panelChooseRide.SetActive(true);
		AnimatePanel(panelChooseRide);
		currentMenu = panelChooseRide;
		AdsManager.instance.showAds(AdsManager.AdsPos.MainMenu);

			// On the ride screen, Back quits the application.
			backAction = Application.Quit;
	}

	/// <summary>
	/// Enters the shop.
	/// </summary>
	public void EnterShop(){
		DisableAll();
		panelShop.SetActive(true);
		AnimatePanel(panelShop);

		menuBackAction = backAction;
		backAction = LeaveShop;
	}

	/// <summary>
	/// Leaves the shop.
	/// </summary>
	public void LeaveShop(){
		// Only the shop is hidden, so currentMenu must have been set by an earlier Enter call or
		// this throws.
		panelShop.SetActive(false);
		currentMenu.SetActive(true);
		AnimatePanel(currentMenu);
		backAction = menuBackAction;
	}
	
	/// <summary>
	/// Enters the settings.
	/// </summary>
	public void EnterSettings(){
		DisableAll();
		panelSettings.SetActive(true);
		AnimatePanel(panelSettings);

		menuBackAction = backAction;
		backAction = LeaveSettings;

	}

	/// <summary>
	/// Leaves the settings.
	/// </summary>
	public void LeaveSettings(){
		DisableAll();
		currentMenu.SetActive(true);
		AnimatePanel(currentMenu);
		backAction = menuBackAction;
	}

	/// <summary>
	/// Enters the levels.
	/// </summary>
	public void EnterLevels(){
		DisableAll();
		AdsManager.instance.showAds(AdsManager.AdsPos.MainMenu);
        PrepareLevelSelection();
        panelLevels.SetActive(true);
		AnimatePanel(panelLevels);

        currentMenu = panelLevels;

		// currentMenu is set to the levels panel so the shop and settings return here.
		backAction = BackFromLevels;
    }

	/// <summary>
	/// Backs from levels.
	/// </summary>
	public void BackFromLevels(){
		DisableAll();
        // Level selection can be opened during a match or from the results, so Back returns to the
        // pause panel or the matching summary instead of the main menu.
        if (GameManager.instance.inGame) {
            if (!GameManager.instance.gameEnded) {
                currentMenu = panelPause;
                panelPause.SetActive(true);
                AnimatePanel(panelPause);

				backAction = Resume;
            }
            else {
                if (GameManager.instance.win) {
                    currentMenu = panelSummary;
                    panelSummary.SetActive(true);
                    AnimatePanel(panelSummary);
                }
                else {
                    currentMenu = panelSummaryFailed;
                    panelSummaryFailed.SetActive(true);
                    AnimatePanel(panelSummaryFailed);
                }
            }
        }
        else {
            if (multiplayerGame) {
                EnterChooseRide();
                // The flag is cleared after EnterChooseRide so that call still sees the
                // multiplayer state.
                multiplayerGame = false;
            }
            else {
                EnterChooseRide();
            }
        }
    }

	/// <summary>
	/// Selects the level.
	/// </summary>
	public void SelectLevel(){
        // Back is cleared while the level starts or the unlock offer opens; the following screen
        // sets its own.
        backAction = null;
		GameObject selected = UICamera.selectedObject;
		// The pressed button is matched to its level through UICamera.selectedObject; an unmatched
		// object gives index -1.
		int levelIdx = levels.IndexOf(levels.FirstOrDefault(i => i.parent == selected));
		if(GameManager.instance.levelsUnlocked[GameManager.instance.selectedCar][levelIdx] == 1){
			GameManager.instance.currentLevel = levelIdx;
			// In multiplayer the level is only recorded here and the game is not started.
			if(!multiplayerGame){
				panelLevels.SetActive(false);
			
				GameManager.instance.StartGame();
			}
            
		} else {
			ShowUnlockLevel(levelIdx);
		}

	}
	/// <summary>
	/// Go to next level.
	/// </summary>
	public void NextLevel(){
		int lvl = 0;
		// On the last level, "next" replays the current level instead of going past the end of the
		// arrays.
		if(GameManager.instance.currentLevel < GameManager.instance.levels-1)
			lvl = GameManager.instance.currentLevel+1;
		else
			lvl = GameManager.instance.currentLevel;
		if(GameManager.instance.levelsUnlocked[GameManager.instance.selectedCar][lvl] == 1){
			GameManager.instance.currentLevel = lvl;
			DisableAll();
			GameManager.instance.StartGame();
        } else {
            ShowUnlockLevel(lvl);
		}

	}

    private void ShowUnlockLevel(int level) {
        ShowVideoPanel(RewardType.LEVEL);
        levelsToUnlock.text = level.ToString();       
        // rewardValue stores level - 1 because RewardVideos unlocks rewardValue + 1; for level 5
        // it stores 4 and unlocks 5.
        rewardValue = level - 1;
    }

    /// <summary>
    /// Closes the unlock level, go back to levels.
    /// </summary>
    public void CloseUnlockLevel(){
		panelUnlockLevel.SetActive(false);
        EnterLevels();
    }

	/// <summary>
	/// Updates the amount of checkpoints.
	/// </summary>
	/// <param name="amount">Amount.</param>
	/// <param name="totalAmount">Total amount.</param>
	public void UpdateCheckpointAmount(int amount, int totalAmount){
		// Both counts are padded to two digits, so 3 of 12 shows "03/12".
		checkpointAmount.text = amount.ToString("00") + "/" + totalAmount.ToString("00");
	}

	/// <summary>
	/// Prepares the level selection.
	/// </summary>
	public void PrepareLevelSelection(){
		for(int i = 0; i < levels.Count; i++){

			// Locked levels keep whatever score and stars they showed before; only the lock is
			// turned on.
			if(GameManager.instance.levelsUnlocked[GameManager.instance.selectedCar][i] == 1){
				levels[i].lockSprite.SetActive(false);
				//enable and update the score and the stars
				levels[i].score.text = GameManager.instance.levelScores[GameManager.instance.selectedCar][i].ToString();
				for(int j = 0; j < levels[i].stars.Count; j++){
					// Star j is lit when the saved star count is greater than j, so 2 stars light
					// stars 0 and 1.
					if(GameManager.instance.levelStars[GameManager.instance.selectedCar][i] > j)
						levels[i].stars[j].enabled = true;
					else
						levels[i].stars[j].enabled = false;
				}
			} else {
				levels[i].lockSprite.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Pauses the game.
	/// </summary>
	public void Pause() {
		GameManager.instance.Pause();
		currentMenu = panelPause;
		panelGame.SetActive(false);
		panelPause.SetActive(true);
		AnimatePanel(panelPause);

        backAction = Resume;
	}

	/// <summary>
	/// Resume this instance.
	/// </summary>
	public void Resume(){
		GameManager.instance.Resume();
		panelPause.SetActive(false);
		panelGame.SetActive(true);

        // During play, Back pauses the game, and from the pause screen it resumes, so the button
        // toggles between them.
        backAction = Pause;
	}
	/// <summary>
	/// Ends the multiplayer game.
	/// </summary>
	public void EndMultiplayerGame(){
		multiplayerGame = false;
        backAction = null;
    }

	/// <summary>
	/// Loads the main menu.
	/// </summary>
	public void LoadMainMenu(){
        backAction = null;
        GameManager.instance.inGame = false;
		DisableAll();
		EnterChooseRide();

	}

	/// <summary>
	/// Retry timed race
	/// </summary>
	public void Retry(){
        backAction = null;
        if (GameManager.instance.inGame) {
            if (multiplayerGame) {
                return;
            }
        }
		DisableAll();
		GameManager.instance.StartGame();
	}

	#endregion

	#region In-Game

	/// <summary>
	/// Raises the game end event.
	/// </summary>
	/// <param name="win">If set to <c>false</c>.</param>
	public void GameOver(bool win){
		panelGame.SetActive(false);
		// Steering input stops as soon as the round ends so the car cannot be driven behind the
		// results.
		TouchSteering.instance.enabled = false;
        // The crash counter resets every round, so each level gets its own free continue in
        // ShowContinue.
        countHits = 0;
        backAction = null;
		// Level 0 is the tutorial; it shows its own end screen and never shows the summaries.
		if(GameManager.instance.currentLevel == 0){
			//turn on skip tutorial arrow
            panelTutorial.SetActive(true);
            panelTutorial.GetComponent<TutorialController>().ShowTutorialEnd();
			return;
		} 
		if(!multiplayerGame) {
			if(win){
				currentMenu = panelSummary;
				//display summary
				summaryScore.text = GameManager.instance.levelScores[GameManager.instance.selectedCar][GameManager.instance.currentLevel].ToString();
				// Only minutes and seconds are shown; a time of an hour or more loses its hours,
				// so 3725 s shows "02:05".
				summaryBestTime.text = TimeSpan.FromSeconds(GameManager.instance.levelTimes[GameManager.instance.selectedCar][GameManager.instance.currentLevel]).Minutes.ToString("00") + ":" + TimeSpan.FromSeconds(GameManager.instance.levelTimes[GameManager.instance.selectedCar][GameManager.instance.currentLevel]).Seconds.ToString("00");
				summaryTime.text = TimeSpan.FromSeconds(timer.guiTime).Minutes.ToString("00") + ":" + TimeSpan.FromSeconds(timer.guiTime).Seconds.ToString("00");
				summaryTargetTime.text = TimeSpan.FromSeconds(GameManager.instance.targetTimes[GameManager.instance.currentLevel]).Minutes.ToString("00") + ":" + TimeSpan.FromSeconds(GameManager.instance.targetTimes[GameManager.instance.currentLevel]).Seconds.ToString("00");
				summaryLevel.text = "MISSION " + GameManager.instance.currentLevel;
				foreach(UISprite star in summaryStars){
					star.enabled = true;
				}
				// timer.score is the number of stars earned; stars from that index on are hidden,
				// so a score of 1 keeps only the first star.
				for(int i = timer.score; i < summaryStars.Length; i++){
					summaryStars[i].enabled = false;
				}

                panelSummary.SetActive(true);
                AnimatePanel(panelSummary);
            }
			else{
				currentMenu = panelSummaryFailed;
				//display summary
				summaryFailedBestTime.text = TimeSpan.FromSeconds(GameManager.instance.levelTimes[GameManager.instance.selectedCar][GameManager.instance.currentLevel]).Minutes.ToString("00") + ":" + TimeSpan.FromSeconds(GameManager.instance.levelTimes[GameManager.instance.selectedCar][GameManager.instance.currentLevel]).Seconds.ToString("00");
				summaryFailedTargetTime.text = TimeSpan.FromSeconds(GameManager.instance.targetTimes[GameManager.instance.currentLevel]).Minutes.ToString("00") + ":" + TimeSpan.FromSeconds(GameManager.instance.targetTimes[GameManager.instance.currentLevel]).Seconds.ToString("00");
				summaryFailedLevel.text = "MISSION " + GameManager.instance.currentLevel;

                panelSummaryFailed.SetActive(true);
                AnimatePanel(panelSummaryFailed);
            }
			
			
		}
	}

	/// <summary>
	/// Shows the level.
	/// </summary>
	private void ShowLevel(){
		// The tutorial shows a small "Tutorial" caption and no big level banner.
		if(GameManager.instance.currentLevel == 0){
			bigLevel.transform.parent.gameObject.SetActive(false);
			smallLevel.text = "Tutorial";
		} else {
			bigLevel.transform.parent.gameObject.SetActive(true);
			smallLevel.text = "LEVEL " + GameManager.instance.currentLevel.ToString("00"); 
			bigLevel.text = "LEVEL " + GameManager.instance.currentLevel.ToString("00");
            // The big banner hides after 2.5 seconds, while the small label stays visible.
            Invoke("DelayedLevelHide", 2.5f);
		}

	}

    void DelayedLevelHide() {
        bigLevel.transform.parent.gameObject.SetActive(false);
    }

	/// <summary>
	/// Raises the game start event.
	/// </summary>
	void OnGameStart(){
		// Reached through GameManager.OnGameStart, so it runs on every start, including retries
		// and next level.
		DisableAll();
		checkpointTimer.SetActive(false);
		checkpointTimerAmount.fillAmount = 1;
		ShowLevel();
        backAction = Pause;
        panelGame.SetActive(true);
		if(GameManager.instance.currentLevel == 0){
			panelTutorial.SetActive(true); 
		}
        DisableProgressBar();
    }

	/// <summary>
	/// Shows the checkpoint timer.
	/// </summary>
	public void ShowCheckpointTimer(){
		checkpointTimer.SetActive(true);
	}

	/// <summary>
	/// Hides the checkpoint timer.
	/// </summary>
	public void HideCheckpointTimer(){
		checkpointTimer.SetActive(false);
	}

	/// <summary>
	/// Updates the check point timer.
	/// </summary>
	/// <param name="amount">Amount.</param>
	public void UpdateCheckPointTimer(float amount){
		checkpointTimerAmount.fillAmount = amount;
	}
    #endregion


	#region Shop

	public void RestorePruchases(){
        ShopController.instance.RestorePurchases();
	}

	#endregion of Shop

    #region Continue


	/// <summary>
	/// Videos the not available.
	/// </summary>
	/// <param name="continueAd">If set to <c>true</c> continue ad.</param>
	public void VideoNotAvailable(bool continueAd = false){
        // The flag records whether the missing video was for a continue, so closing this panel
        // returns to the buy-continue panel and not the unlock panel.
        adForContinue = continueAd; 
		panelAdNotAvailable.SetActive(true);
		panelBuyContinue.SetActive(false);
		panelUnlockLevel.SetActive(false);

		backAction = CloseVideoNotAvailable;
	}

	/// <summary>
	/// Closes the video not available.
	/// </summary>
	public void CloseVideoNotAvailable(){
		panelAdNotAvailable.SetActive(false);
		if(adForContinue){
			backAction = CloseBuyProtections;
			panelBuyContinue.SetActive(true);
		}else {
			backAction = CloseUnlockLevel;

			panelUnlockLevel.SetActive(true);


		}
        // The flag is cleared on close so the next unavailable-video panel does not inherit it.
        adForContinue = false;
    }

	public void ShowMoreGames(){
		AdsManager.instance.showAds(AdsManager.AdsPos.FreeGames);
	}

	public void CloseMoreGames(){
	}

	public void SharingReplay(){
	}

	public void ShowReplay(){
	}

	public void ShowContinue(){
        // The first crash of a round resumes for free; from the second crash the continue is
        // cancelled and the round is lost.
        countHits++;
        if(countHits < 2) {
            GameManager.instance.ResumeFromContinue();
        } else {
            CancelContinue();
        }
    }

	public void CancelContinue(){
		GameManager.instance.GameOver(false);
    }

	public void UseContinue () {
        // Baby mode or a bought protection always continues without using anything up.
        if (GameManager.instance.selectedMode == GameManager.GameModes.baby || GameManager.instance.crashProtectionBought) {
            GameManager.instance.ResumeFromContinue();
        }
        else {
            if (GameManager.instance.crashProtectionsFromMode > 0) {
                GameManager.instance.crashProtectionsFromMode--;
                // Each remaining protection is saved per game mode, so the count carries over
                // between sessions.
                PlayerPrefs.SetInt("ProtectionFromMode" + GameManager.instance.selectedMode, GameManager.instance.crashProtectionsFromMode);
                GameManager.instance.ResumeFromContinue();
            }
            else {
                if (GameManager.instance.crashProtectionBought) {
                    GameManager.instance.ResumeFromContinue();
                }
                else {
                    ShowBuyProtections();
                }
            }
        }
    }

	void ShowBuyProtections(){
        ShowVideoPanel(RewardType.PROTECTIONS);

    }

	public void CloseBuyProtections(){
        backAction = null;
		panelBuyContinue.SetActive(false);
		panelContinue.SetActive(true);
		AnimatePanel(panelContinue); 
    }

	public void ShowAdForContinue(){
        
	}

	public void ResumeFromContinue(){
		VehicleManager.instance.currentVehicle.ResumeFromContinue();
		VehicleManager.instance.currentVehicle.RespawnAfterContinue();
        // timeScale is restored here because the continue flow may have stopped game time.
        Time.timeScale = 1;
        panelContinue.SetActive(false);
		panelBuyContinue.SetActive(false);
		panelGame.SetActive(true);
        VehicleManager.instance.currentVehicle.SoundOn();

        backAction = Pause;
    }
    #endregion

    #region help
	public void OpenHelp(){
		backAction = CloseHelp;
		panelPause.SetActive(false);
		helpIdx = 0;
		panelsHelp[helpIdx].SetActive(true);
		AnimatePanel(panelsHelp[helpIdx]);
	}

	public void HelpNextPage(){
		panelsHelp[helpIdx].SetActive(false);
		// Help pages wrap around in both directions, so next on the last page goes back to the
		// first.
		helpIdx = helpIdx == panelsHelp.Length-1? 0: helpIdx+1;
		panelsHelp[helpIdx].SetActive(true);
		AnimatePanel(panelsHelp[helpIdx]);
	}

	public void HelpPreviousPage(){
		panelsHelp[helpIdx].SetActive(false);
		helpIdx = helpIdx == 0? panelsHelp.Length-1: helpIdx-1;
		panelsHelp[helpIdx].SetActive(true);
		AnimatePanel(panelsHelp[helpIdx]);
	}

	public void CloseHelp(){
		panelsHelp[helpIdx].SetActive(false);
		panelPause.SetActive(true);
		AnimatePanel(panelPause);
		
		backAction = Resume;
    }
	#endregion

	public void SensitivityUp(){
		// Sensitivity is kept between 0 and 10; presses at either end do nothing.
		if(GameManager.instance.settings.sensitivity < 10){
			GameManager.instance.settings.sensitivity++;
			UpdateSensitivityGrid();
		}
	}

	public void SensitivityDown(){
		if(GameManager.instance.settings.sensitivity > 0){
			GameManager.instance.settings.sensitivity--;
			UpdateSensitivityGrid();
		}
	}

	/// <summary>
	/// Lights the first sensitivity sprites of the grid, one per step.
	/// </summary>
	void UpdateSensitivityGrid(){
		for(int i = 0; i < sensitivityGrid.Length; i++){
			sensitivityGrid[i].enabled = i < GameManager.instance.settings.sensitivity;
		}
    }

    /// <summary>
    /// Updates the progress bar.
    /// </summary>
    /// <param name="level">Level.</param>
    public void UpdateProgressBar(float level, float currentSpeed, bool engineOn) {
        progressBar.SetActive(true);
        // The level is a percentage from 0 to 100, mapped to the sprite's 0 to 1 fill; 45 gives
        // 0.45 fill and "45%".
        progressBarValue.fillAmount = level / 100f;
        parkingAcc.text = ((int)level) + "%";
        if(engineOn)
            parkingEngineWarning.enabled = true;
        else
            parkingEngineWarning.enabled = false;
    }

    /// <summary>
    /// Disables the progress bar.
    /// </summary>
    public void DisableProgressBar() {
        progressBar.SetActive(false);
    }

	public void UpdateRank(int rank){
		foreach(UILabel l in worldRanks){
			l.text = rank.ToString();
		}
	}

	public void OpenLeaderboards(){
	}

	public void SelectMultiplayerGame(){
	}

	#region Rewarded Videos

	/// <summary>
	/// Supersonic events are added in OnEnable and removed in OnDisable so a disabled or destroyed
	/// copy never gets ad callbacks.
	/// </summary>
	void OnEnable(){
        Debug.Log("OnEnable");
		//Supersonic events
		SupersonicEvents.onRVInitSuccessEvent += RVInitSuccess;
		SupersonicEvents.onRVInitFailEvent += RVInitFail;
		SupersonicEvents.onRVNoMoreOffersEvent += RVNoMoreOffersEvent;
		SupersonicEvents.onRVAdCreditedEvent += RVAdCredited;
		SupersonicEvents.onRVDidCloseEvent += RVDidClose;
        SupersonicEvents.onRVShowFailEvent += HandleonRVShowFailEvent;
	}

    void HandleonRVShowFailEvent (string obj)
    {
        MobileNativeMessage message = new MobileNativeMessage("NOT AVAILABLE", "Sorry, there are no videos to view in your location.");
    }

	void OnDisable(){
		//Supersonic events
		SupersonicEvents.onRVInitSuccessEvent -= RVInitSuccess;
		SupersonicEvents.onRVInitFailEvent -= RVInitFail;
		SupersonicEvents.onRVNoMoreOffersEvent -= RVNoMoreOffersEvent;
		SupersonicEvents.onRVAdCreditedEvent -= RVAdCredited;
		SupersonicEvents.onRVDidCloseEvent -= RVDidClose;
        SupersonicEvents.onRVShowFailEvent -= HandleonRVShowFailEvent;
	}

	private void RVInitSuccess(Dictionary<string, object> dict)
	{
		Debug.Log( "RVInitSuccess");
	}  

	private void RVInitFail(string description)
	{
		Debug.Log( "RVInitFail " + description);
	}   
	
	private void RVNoMoreOffersEvent()
	{
		Debug.Log( "RVNoMoreOffers");
	}

	/// <summary>
	/// A credited Supersonic video gives the same reward as a finished Unity Ads video.
	/// </summary>
	private void RVAdCredited(int credits)
	{
		Debug.Log( "Rewarded the user with " + credits + " Credits");
		RewardVideos();

	}

	private void RVDidClose()
	{
	}
	#endregion

	void UnityAdsCallback(UnityEngine.Advertisements.ShowResult e){
		Debug.Log("Unity Ads");
		if(e == UnityEngine.Advertisements.ShowResult.Finished)
			RewardVideos();
		
		// When Unity Ads fails, the same reward is tried again through a Supersonic video.
		if(e == UnityEngine.Advertisements.ShowResult.Failed){
			Debug.Log("Unity Ads Failed");
			Supersonic.showRewardedVideo();
		}
	}

	/// <summary>
	/// Closes the video panels.
	/// </summary>
	public void CloseVideoPanels(){
		panelVideoUnlockCars.SetActive(false);
		panelVideoAddProtection.SetActive(false);
		panelVideoUnlockLevels.SetActive(false);
		// Closing the protection offer with no protections left and none bought ends the round as
		// a loss.
		if(currentRewardType == RewardType.PROTECTIONS && GameManager.instance.crashProtectionsFromMode == 0 && !GameManager.instance.crashProtectionBought){
			CancelContinue();
		}
		if(currentRewardType == RewardType.LEVEL){
			PrepareLevelSelection();
		}
	}

	/// <summary>
	/// Plays the rewarded video for the current reward.
	/// </summary>
	public void PlayVideo(){
		// The protection panel's countdown is stopped before the video so it cannot run out while
		// the ad plays.
		StopCountClock();
		switch(currentRewardType){
		case RewardType.CAR:
			Supersonic.showRewardedVideo();
			break;
		case RewardType.LEVEL:
		case RewardType.PROTECTIONS:
			// Level and protection rewards prefer Unity Ads when supported; cars always use
			// Supersonic.
			if(UnityEngine.Advertisements.Advertisement.isSupported)
				UnityEngine.Advertisements.Advertisement.Show("rewardedVideoZone", showOptions);
			else
				Supersonic.showRewardedVideo();
			break;
		}
	}

	/// <summary>
	/// Shows the video panel for the given reward.
	/// </summary>
	/// <param name="type">Type of reward.</param>
	public void ShowVideoPanel(RewardType type){
		// currentRewardType must be set before any video plays, since the ad callbacks use it to
		// choose the reward.
		currentRewardType = type;
		switch(type){
		case RewardType.LEVEL:
			panelVideoUnlockLevels.SetActive(true);
			break;
		case RewardType.CAR:
			ShopButtons shopButton = new ShopButtons();
			shopButton.product = PluginsConfiguration.ShopItems.unlockCar;
			shopButton.PromtProduct();
			break;
		case RewardType.PROTECTIONS:
			panelVideoAddProtection.SetActive(true);
			// Watching the protection video gives exactly one protection.
			rewardValue = 1;
			break;
		}
	}

	/// <summary>
	/// Gives the reward of the watched video.
	/// </summary>
	private void RewardVideos(){
		switch(currentRewardType){
		case RewardType.LEVEL:
			GameManager.instance.UnlockLevel(rewardValue + 1);
			panelVideoUnlockLevels.SetActive(false);
			// When the unlock came from the results screen and not from level selection, the newly
			// unlocked level starts straight away.
			if(!panelLevels.activeSelf)
				NextLevel();
			PrepareLevelSelection();
			break;
		case RewardType.CAR:
			// The car reward uses whatever index rewardValue holds; for cars it is not set
			// anywhere in this class.
			GameManager.instance.unlockedCars[rewardValue] = 1;
			PlayerPrefsX.SetIntArray("UnlockedCars", GameManager.instance.unlockedCars);
			panelVideoUnlockCars.SetActive(false);
			break;
		case RewardType.PROTECTIONS:
			// The protection count is replaced with the reward value, not added to it.
			GameManager.instance.crashProtectionsFromMode = rewardValue;
			// A count of -1 or a bought protection shows as "unlimited".
			protectionsFromGameModeLabel.text = GameManager.instance.crashProtectionsFromMode == -1 || GameManager.instance.crashProtectionBought ? "unlimited" : GameManager.instance.crashProtectionsFromMode.ToString();
			PlayerPrefs.SetInt("ProtectionFromMode" + GameManager.instance.selectedMode, GameManager.instance.crashProtectionsFromMode);
			panelVideoAddProtection.SetActive(false);
			panelContinue.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// Stops the countdown clock of the protection panel.
	/// </summary>
	public void StopCountClock(){
		// The panel's countdown must be an object named "Clock" that handles StopCount;
		// GameObject.Find only looks through active objects.
		if(instance.panelVideoAddProtection.activeSelf){
			GameObject.Find("Clock").SendMessage("StopCount");
		}
	}

}
