/*
 * Counts elapsed level time, shows it as mm:ss, and removes stars as time passes the level target
 * plus a mode bonus, then two further offsets; score tracks the stars left. Game start resets it
 * and game end disables it.
 */
using UnityEngine;

public class Timer : SingletonBehaviour<Timer>
{
	public int score = 3;

	public UILabel timerMesh;

	public UISprite star1;

	public UISprite star2;

	public UISprite star3;

	public float guiTime;

	private int roundedSeconds;

	public int displaySeconds;

	public int displayMinutes;

	public float funAddTime = 30f;

	public float kidsAddTime = 60f;

	public float babyAddTime = 1000f;

	public float twoStarsOffset = 45f;

	public float oneStarOffset = 90f;

	private float _additionalTime;

	private float targetTime;

	private void Awake ()
	{
		GameManager.OnGameStart += this.Reset;
		GameManager.OnGameEnd += this.OnGameEnd;
		SingletonBehaviour<GUIController>.instance.timer = this;
		// Reset here needs the GameManager instance and all three star sprites already assigned.
		this.Reset ();
	}

	private void OnDestroy ()
	{
		GameManager.OnGameStart -= this.Reset;
		GameManager.OnGameEnd -= this.OnGameEnd;
	}

	private void Start ()
	{
		this.guiTime = 0f;
	}

	private void OnGameEnd (bool win)
	{
		base.enabled = false;
	}

	private void Update ()
	{
		if (SingletonBehaviour<GameManager>.instance.gameEnded) {
			return;
		}
		this.guiTime += Time.deltaTime;
		// The cast to int truncates first, so CeilToInt has nothing to round: 59.9 seconds gives
		// 59.
		this.roundedSeconds = Mathf.CeilToInt ((int)this.guiTime);
		// For example, 125 seconds shows as 02:05 SEC.
		this.displaySeconds = this.roundedSeconds % 60;
		this.displayMinutes = this.roundedSeconds / 60;
		// The target is recomputed each frame from the current level plus the mode bonus.
		this.targetTime = SingletonBehaviour<GameManager>.instance.targetTimes [SingletonBehaviour<GameManager>.instance.currentLevel] + this._additionalTime;
		// Checks run in order and later ones overwrite score; with target 60 and offsets 45 and
		// 90, score is 2 at 70 s, 1 at 105 s and 0 at 150 s.
		if (this.guiTime >= this.targetTime) {
			this.star3.enabled = false;
			this.score = 2;
		}
		if (this.guiTime >= this.targetTime + this.twoStarsOffset) {
			this.star2.enabled = false;
			this.score = 1;
		}
		if (this.guiTime >= this.targetTime + this.oneStarOffset) {
			this.star1.enabled = false;
			this.score = 0;
		}
		this.timerMesh.text = string.Format ("{0:00}:{1:00}", this.displayMinutes, this.displaySeconds)+" SEC";
	}

	private void Reset ()
	{
		this.guiTime = 0f;
		this.star1.enabled = true;
		this.star2.enabled = true;
		this.star3.enabled = true;
		this.score = 3;
		// A mode not listed keeps the previous _additionalTime.
		switch (SingletonBehaviour<GameManager>.instance.selectedMode) {
		case GameManager.GameModes.normal:
			this._additionalTime = 0f;
			break;
		case GameManager.GameModes.fun:
			this._additionalTime = this.funAddTime;
			break;
		case GameManager.GameModes.kids:
			this._additionalTime = this.kidsAddTime;
			break;
		case GameManager.GameModes.baby:
			this._additionalTime = this.babyAddTime;
			break;
		}
		// Re-enables the component, since OnGameEnd disabled it.
		base.enabled = true;
	}
}
