/*
 * Each instance is one settings toggle, chosen by button. The three steering options exclude each
 * other, music and sound effects flip mute flags, and the two handedness options share one flag. A
 * press writes the GameManager settings. UpdateButtonSprite then redraws this button's indicator,
 * and DisableTwinSprites clears the indicators listed in twinButtonsSprites.
 */
using UnityEngine;

public class SettingsButtons : MonoBehaviour {

	/// <summary>
	/// wheel, buttons and tilt map to the three steering flags; rightHanded and leftHanded both
	/// read settings.rightHanded, one of them inverted.
	/// </summary>
	public enum SettingsButtonTypes{
		wheel,
		buttons,
		tilt,
		music,
		sfx,
		rightHanded,
		leftHanded
	}

	public SettingsButtonTypes button;
	public UISprite buttonSprite;
	/// <summary>
	/// Indicators of the sibling options, switched off when this option is picked; the music and
	/// sfx paths never read them.
	/// </summary>
	public UISprite[] twinButtonsSprites;

	void OnEnable(){
		// Resyncs the indicator with the current settings on every enable; skipped when not
		// playing or when GameManager is missing.
		if (Application.isPlaying && GameManager.instance != null) {
			UpdateButtonSprite ();
		}
	}

	private void UpdateButtonSprite(){
		switch (button){
		case SettingsButtonTypes.wheel:
			if(GameManager.instance.settings.wheelSteering){
				buttonSprite.enabled = true;
			}else{
				buttonSprite.enabled = false;
			}
			break;
		case SettingsButtonTypes.buttons:
			if(GameManager.instance.settings.buttonSteering){
				buttonSprite.enabled = true;
			}else{
				buttonSprite.enabled = false;
			}
			break;
		case SettingsButtonTypes.tilt:
			if(GameManager.instance.settings.tiltSteering){
				buttonSprite.enabled = true;
			}else{
				buttonSprite.enabled = false;
			}
			break;
		case SettingsButtonTypes.music:
			// For music and sfx the indicator is lit when the sound is not muted.
			if(GameManager.instance.settings.muteMusic){
				buttonSprite.enabled = false;
			}else{
				buttonSprite.enabled = true;
			}
			break;
		case SettingsButtonTypes.sfx:
			if(GameManager.instance.settings.muteFX){
				buttonSprite.enabled = false;
			}else{
				buttonSprite.enabled = true;
			}
			break;
		case SettingsButtonTypes.rightHanded:
			if(!GameManager.instance.settings.rightHanded){
				buttonSprite.enabled = false;
			}else{
				buttonSprite.enabled = true;
			}
			break;
		case SettingsButtonTypes.leftHanded:
			// Lit only when rightHanded is false, so one of the pair is lit at a time.
			if(GameManager.instance.settings.rightHanded){
				buttonSprite.enabled = false;
			}else{
				buttonSprite.enabled = true;
			}
			break;
		}
	}

	void OnPress(bool pressed){
		if (pressed) {
			switch (button){
			case SettingsButtonTypes.wheel:
				WheelSteering();
				break;
			case SettingsButtonTypes.buttons:
				ButtonsSteering();
				break;
			case SettingsButtonTypes.tilt:
				TiltSteering();
				break;
			case SettingsButtonTypes.music:
				Music();
				break;
			case SettingsButtonTypes.sfx:
				Sfx();
				break;
			case SettingsButtonTypes.rightHanded:
				RightHanded();
				break;
			case SettingsButtonTypes.leftHanded:
				LeftHanded();
				break;
			}
		}
	}

	private void WheelSteering(){
		GameManager.instance.settings.wheelSteering = true;
		GameManager.instance.settings.buttonSteering = false;
		GameManager.instance.settings.tiltSteering = false;
		UpdateButtonSprite ();
		// The twins are turned off without rechecking their settings; this matches them because
		// this option has just cleared their flags.
		DisableTwinSprites ();
	}
	private void ButtonsSteering(){
		GameManager.instance.settings.wheelSteering = false;
		GameManager.instance.settings.buttonSteering = true;
		GameManager.instance.settings.tiltSteering = false;
		UpdateButtonSprite ();
		DisableTwinSprites ();
	}
	private void TiltSteering(){
		GameManager.instance.settings.wheelSteering = false;
		GameManager.instance.settings.buttonSteering = false;
		GameManager.instance.settings.tiltSteering = true;
		UpdateButtonSprite ();
		DisableTwinSprites ();
	}
	private void Music(){
		GameManager.instance.settings.muteMusic = !GameManager.instance.settings.muteMusic;
		UpdateButtonSprite ();
		// Unlike sfx, music also notifies GameManager after the flag changes.
		GameManager.instance.MusicToggle ();
	}
	private void Sfx(){
		GameManager.instance.settings.muteFX = !GameManager.instance.settings.muteFX;
		UpdateButtonSprite ();
	}
	private void RightHanded(){
		GameManager.instance.settings.rightHanded = true;
		UpdateButtonSprite ();
		DisableTwinSprites ();
		// The live touch layout switches only during play; otherwise only the stored flag changes.
		if (GameManager.instance.inGame) {
			TouchSteering.instance.ChangeToRightHanded();
		}
	}
	private void LeftHanded(){
		GameManager.instance.settings.rightHanded = false;
		UpdateButtonSprite ();
		DisableTwinSprites ();
		if (GameManager.instance.inGame) {
			TouchSteering.instance.ChangeToLeftHanded();
		}
	}

	private void DisableTwinSprites(){
		foreach (UISprite sprite in twinButtonsSprites) {
			sprite.enabled = false;
		}
	}

}
