using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The example run in this process as a fresh player: the static state of the game, the stand-ins
/// and the example set back as at a new start, and PlayerPrefs in a file of its own.
/// </summary>
public sealed class Player : IDisposable
{
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;
	public readonly string prefs;

	/// <summary>Every static field of the game, the stand-ins and the example, as at the first start.</summary>
	static readonly List<KeyValuePair<FieldInfo, object>> initial = new[] { typeof(GameManager), typeof(Engine), typeof(Program) }
		.SelectMany(a => a.Assembly.GetTypes()).Where(t => !t.IsGenericTypeDefinition)
		.Concat(typeof(GameManager).Assembly.GetTypes().Where(t => t.BaseType != null && t.BaseType.IsGenericType).Select(t => t.BaseType))
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		.Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null))).ToList();

	public Player(string type = "cars", string prefs = null) {
		// Collections start empty again; every other value is put back.
		foreach (var field in initial)
			field.Key.SetValue(null, field.Value is IEnumerable && !(field.Value is string) ? Activator.CreateInstance(field.Value.GetType()) : field.Value);
		this.prefs = prefs ?? Path.GetTempFileName();
		if (prefs == null) File.Delete(this.prefs);
		PlayerPrefs.path = this.prefs;
		Console.SetOut(output);
		Assert.True(Program.Start(new[] { type }));
	}

	public string Printed { get { return output.ToString(); } }

	/// <summary>Types the commands and returns what the program printed meanwhile.</summary>
	public string Do(params string[] commands) {
		int start = output.GetStringBuilder().Length;
		foreach (string c in commands) Program.Command(c);
		return output.ToString().Substring(start);
	}

	/// <summary>No script may have failed meanwhile.</summary>
	public void Dispose() {
		Console.SetOut(console);
		Assert.DoesNotContain("error: ", output.ToString());
	}

	public static GameObject Find(string name) { return Engine.SceneObjects().First(g => g.name == name); }
	public static GameManager Game { get { return GameManager.instance; } }
	public static GUIController Gui { get { return GUIController.instance; } }
	public static BaseVehicle Vehicle { get { return VehicleManager.instance.currentVehicle; } }

	/// <summary>From the ride menu into level 1 of the first car.</summary>
	public Player Level(int level = 1) {
		Do("tap Car0", "tap Next", "tap Level" + level.ToString("00"), "wait 0.2");
		return this;
	}

	/// <summary>Puts the vehicle at a point of the level, facing along yaw.</summary>
	public static void Place(float x, float z, float yaw = 0) {
		Vehicle.Stop();
		Vehicle.transform.position = new Vector3(x, Vehicle.transform.position.y, z);
		Vehicle.transform.rotation = Quaternion.Euler(0, yaw, 0);
	}
}
