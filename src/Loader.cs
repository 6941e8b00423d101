/*
 * Frees memory and unused assets, then after a two-second wait loads the scene whose build index
 * is in levelToLoad.
 */
using UnityEngine;
using System;
using System.Collections;

public class Loader : MonoBehaviour
{
	public static int levelToLoad = 0;
	
	void Start ()
	{
		GC.Collect();
		GC.WaitForPendingFinalizers();
		Resources.UnloadUnusedAssets();
		StartCoroutine(DelayedLoad());
	}
	
	IEnumerator DelayedLoad()
	{
		yield return new WaitForSeconds(2);
		Application.LoadLevel(levelToLoad);
	}
}
