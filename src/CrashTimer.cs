/*
 * Shows this object's children one at a time, child n during second n after enabling, timed with
 * unscaled time so a zero timeScale does not stall it. When the seconds pass the last child, it
 * closes the video panels and ends the game.
 */
using UnityEngine;

public class CrashTimer : MonoBehaviour
{
    float RemainTimer;
    float startTime = 0;
    bool stop = true;

    void OnEnable()
    {
        startTime = Time.unscaledTime;
        stop = false;
    }

    void Start()
    {
    }

    void StopCount()
    {
        stop = true;
    }

    void Update()
    {
        RemainTimer = Time.unscaledTime - startTime;
        if (stop) return;
        // With three children, 1.4 s shows child 1 and 3.0 s ends the game.
        if (RemainTimer < transform.childCount)
        {
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
            transform.GetChild(Mathf.FloorToInt(RemainTimer)).transform.gameObject.SetActive(true);
        }
        else
        {
            stop = true;
            SingletonBehaviour<GUIController>.instance.CloseVideoPanels();
            SingletonBehaviour<GUIController>.instance.GameOver(false);
        }
    }
}
