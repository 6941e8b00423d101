/*
 * Holds the player's sound, steering, hand, sensitivity and crash-protection options and keeps
 * them in PlayerPrefs. Each property setter stores its value under a fixed key at once. Init reads
 * every key back into the backing fields, bypassing the setters, so loading writes nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class GameSettings
{
	/// <summary>
	/// Backing fields hold the in-memory values; only the property setters save.
	/// </summary>
	bool _muteFX;
	public bool muteFX {
		get {
			return _muteFX;
		}
		set {
			_muteFX = value;
			PlayerPrefsX.SetBool("MuteFX", _muteFX);
		}
	}
	
	bool _muteMusic;
	public bool muteMusic {
		get {
			return _muteMusic;
		}
		set {
			_muteMusic = value;
			PlayerPrefsX.SetBool("MuteMusic", _muteMusic);
		}
	}
	
	bool _buttonSteering;
	public bool buttonSteering{
		get{ return _buttonSteering; }
		set{
			_buttonSteering = value;
			PlayerPrefsX.SetBool("ButtonsSteering", _buttonSteering);
		}
	}
	
	
	bool _wheelSteering;
	public bool wheelSteering {
		get {
			return _wheelSteering;
		}
		set {
			_wheelSteering = value;
			PlayerPrefsX.SetBool("WheelSteering", _wheelSteering);
		}
	}
	
	bool _tiltSteering;
	public bool tiltSteering {
		get {
			return _tiltSteering;
		}
		set {
			_tiltSteering = value;
			PlayerPrefsX.SetBool("TiltSteering", _tiltSteering);
		}
	}
	
	bool _rightHanded;
	public bool rightHanded {
		get {
			return _rightHanded;
		}
		set {
			_rightHanded = value;
			PlayerPrefsX.SetBool("RightHanded", _rightHanded);
		}
	}
	
	/// <summary>
	/// Any int is stored as given; there is no range check.
	/// </summary>
	int _sensitivity = 5;
	public int sensitivity {
		get {
			return _sensitivity;
		}
		set {
			_sensitivity = value;
			PlayerPrefs.SetInt("Sensitivity", _sensitivity);
		}
	}
	
	bool _crashProtectionFirst = true;
	public bool crashProtectionFirst {
		get {
			return _crashProtectionFirst;
		}
		set {
			_crashProtectionFirst = value;
			PlayerPrefsX.SetBool("CrashProtectionFirst", _crashProtectionFirst);
		}
	}
	
	/// <summary>
	/// Until this runs, the properties return the field initialisers: every flag false except crash
	/// protection, with sensitivity 5, so right-handed starts false but loads as true when nothing
	/// is saved.
	/// </summary>
	public void Init()
	{
		_muteFX = PlayerPrefsX.GetBool ("MuteFX", false);
		_muteMusic = PlayerPrefsX.GetBool ("MuteMusic", false);
		_wheelSteering = PlayerPrefsX.GetBool ("WheelSteering", false);
		_buttonSteering = PlayerPrefsX.GetBool ("ButtonsSteering", false);
		_tiltSteering = PlayerPrefsX.GetBool ("TiltSteering", false);

		// With no steering mode saved, wheel steering becomes the in-memory default; it is not
		// written back until a setter runs.
		if(_wheelSteering==false && _tiltSteering==false && _buttonSteering==false)
		{
			_wheelSteering=true;
		}
		
		_rightHanded = PlayerPrefsX.GetBool ("RightHanded", true);
		_sensitivity = PlayerPrefs.GetInt("Sensitivity", 5);
		_crashProtectionFirst = PlayerPrefsX.GetBool ("CrashProtectionFirst", true);
	}
}
