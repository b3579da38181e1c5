/*
 * Binds a slider to audio track 0 of a VideoPlayer. The slider follows the track's volume each
 * LateUpdate unless it is being dragged, and on release its value becomes the volume. It also
 * toggles playback and track 0's mute.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class VolumeControls : MonoBehaviour
{
    public VideoPlayer videoPlayer;
    public float sliderPosition;
    public Slider slider;
    public bool beingDragged;
    public bool seeking;
    public GameObject seekingBackground;
    public float curFrame;
    public float seekCurFrame;
    public float seekSetFrame;
    public TextMeshProUGUI timer;
    public float volumeLevel;

    void Start()
    {
        volumeLevel = videoPlayer.GetDirectAudioVolume(0);
    }

    void Update()
    {
    }

    private void LateUpdate()
    {
        // Reading the volume back every frame lets changes made elsewhere show on the slider.
        sliderPosition = videoPlayer.GetDirectAudioVolume(0);

        if (!beingDragged)
        {
            slider.SetValueWithoutNotify(sliderPosition);

        }
    }

    public void BeingDragged()
    {
        beingDragged = true;
    }

    public void StoppedDragging()
    {
        beingDragged = false;
        // Direct audio volume runs from 0 to 1, and the slider value is written into it unchanged.
        videoPlayer.SetDirectAudioVolume(0, slider.value);
    }

    public void PausePlay()
    {
        if (videoPlayer.isPlaying)
        {
            videoPlayer.Pause();
        }
        else videoPlayer.Play();
    }

    public void ToggleMute()
    {
        if(videoPlayer.GetDirectAudioMute(0))
        {
            videoPlayer.SetDirectAudioMute(0, false);
        }
        else videoPlayer.SetDirectAudioMute(0, true);
    }
}
