/*
 * Starts ads in test mode, then loads scene 1 in the background while the attached Circle shows
 * percent progress and spins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class LoadGame : MonoBehaviour
{
    private Circle loadingCircle;
    private string gameId = "YOUR_GAME_ID";

    // Use this for initialization
    void Start()
    {
        Advertisement.Initialize(gameId, true);
        loadingCircle = gameObject.GetComponent<Circle>();
        LoadLevel(1);
    }

    public void LoadLevel(int sceneIndex)
    {
        StartCoroutine(GameLoadAsync(sceneIndex));
    }

    IEnumerator GameLoadAsync(int sceneIndex)
    {
        AsyncOperation ao = SceneManager.LoadSceneAsync(sceneIndex);
        ao.allowSceneActivation = false;
        while (!ao.isDone)
        {
            // Progress stops at 0.9 until activation is allowed, so dividing by 0.9 maps it to
            // 0–100%; 0.45 shows "50%".
            loadingCircle.loadText.text = (ao.progress / 0.9 * 100).ToString("00") + "%";
            loadingCircle.RotateProgress();
            // setting to true will start the new scene when the progress reaches 90% 
            if (ao.progress == 0.9f)
            {
                ao.allowSceneActivation = true;
            }
            // Polls about once every two 60 Hz frames.
            yield return new WaitForSeconds(2f/60f);
        }
    }
}
