/*
 * Shows and hides the help window, stopping game time while it is open and restoring normal speed
 * on close; OpenWindowDelayed waits until OnReadyToPlay sets ready before showing it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HelpManager : MonoBehaviour
{
    public GameObject helpWindow;
    public bool ready;

    // Use this for initialization
    void Start()
    {
        ready = false;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDestroy()
    {

    }

    public void OnReadyToPlay()
    {
        ready = true;
    }

    public void OnCloseWindow()
    {
        helpWindow.SetActive(false);
        Time.timeScale = 1;
    }

    public void OnOpenWindow()
    {
        Time.timeScale = 0;
        helpWindow.SetActive(true);
    }

    IEnumerator OpenWindowDelayed()
    {
        while (!ready)
            yield return null;
        helpWindow.SetActive(true);
    }

}
