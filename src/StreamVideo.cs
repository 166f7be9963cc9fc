using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

public class StreamVideo : MonoBehaviour
{

    public RawImage image;
    public VideoClip videoToPlay;

    private VideoPlayer videoPlayer;
    private VideoSource videoSource;
    private AudioSource audioSource;

    // Use this for initialization
    void Start()
    {
        videoPlayer = gameObject.AddComponent<VideoPlayer>();

        // Disable Play on Awake
        videoPlayer.playOnAwake = false;

        videoPlayer.isLooping = true;

        // We want to play from video clip not from url
        videoPlayer.source = VideoSource.VideoClip;
        videoPlayer.audioOutputMode = VideoAudioOutputMode.None;

        videoPlayer.clip = videoToPlay;

        StartCoroutine(VideoPlayResume());
    }

    public void OnEnable()
    {
        // On the first enable this runs before Start, so videoPlayer is null and Start begins
        // playback itself. Only later re-enables restart it here.
        if (videoPlayer != null)
        {
            StartCoroutine(VideoPlayResume());
        }
    }

    public void OnDisable()
    {
        if (videoPlayer != null)
        {
            videoPlayer.Pause();
        }
    }

    /// <summary>
    /// Prepares again each time it runs, then polls once per frame until the clip is ready.
    /// </summary>
    IEnumerator VideoPlayResume()
    {
        // Wait until video is prepared
        videoPlayer.Prepare();
        while (!videoPlayer.isPrepared)
        {
            yield return null;
        }

        // Sent after every preparation, so parents receive it on each re-enable as well as at
        // start.
        gameObject.SendMessageUpwards("OnReadyToPlay");

        // Assign the Texture from Video to RawImage to be displayed
        image.texture = videoPlayer.texture;

        // Play Video
        videoPlayer.Play();

        yield return null;
    }

    // Update is called once per frame
    void Update()
    {

    }

}
