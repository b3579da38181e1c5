/*
 * Drives a seek bar and time readout for the VideoPlayer on the same GameObject. Each LateUpdate
 * copies playback progress into the slider, as a 0–1 fraction of frames, unless a drag is in
 * progress, and then rewrites the timer text. Releasing the slider seeks the player and shows a
 * background object. Update hides it again once playback has moved past the target frame, and then
 * clears both the dragging and seeking flags. Time strings come from a formatter that splits
 * seconds into hours, minutes and seconds and pads each part.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class VideoControls : MonoBehaviour
{
    private VideoPlayer videoPlayer;
    public float sliderPosition;
    public Slider slider;
    public bool beingDragged;
    public bool seeking;
    public GameObject seekingBackground;
    public float curFrame;
    public float seekCurFrame;
    public float seekSetFrame;
    public TextMeshProUGUI timer;

    void Start()
    {
        videoPlayer = GetComponent<VideoPlayer>();
        
    }

    void Update()
    {
        // beingDragged stays true through the seek, so LateUpdate does not snap the slider back to
        // the old position. The seek counts as done only once the frame is past the target and
        // differs from the frame at release.
        if (seeking && videoPlayer.frame > seekSetFrame && videoPlayer.frame != seekCurFrame)
        {
            seeking = false;
            seekingBackground.SetActive(false);
            beingDragged = false;
        }
    }

    private void LateUpdate()
    {
        sliderPosition = videoPlayer.frame / (float)videoPlayer.frameCount;

        if (!beingDragged)
        {
            // Setting the value without notify keeps this per-frame sync from firing the slider's
            // change listeners.
            slider.SetValueWithoutNotify(sliderPosition);
            curFrame = videoPlayer.frame;
                
        }

        UpdateTimer();
    }
            

    public void BeingDragged()
    {
        beingDragged = true;
    }

    public void StoppedDragging()
    {
        curFrame = Mathf.RoundToInt(videoPlayer.frameCount * slider.value);
        seekCurFrame = videoPlayer.frame;
        // With 1000 frames and the slider at 0.25, the target frame is 250 and time is set to a
        // quarter of the video's length.
        seekSetFrame = Mathf.RoundToInt(videoPlayer.frameCount * slider.value);
        videoPlayer.time = videoPlayer.length * slider.value;
        
        seeking = true;
        seekingBackground.SetActive(true);

    }

    public void PausePlay()
    {
        if (videoPlayer.isPlaying)
        {
            videoPlayer.Pause();
        }
        else videoPlayer.Play();
    }

    public void UpdateTimer()
    {
        // Elapsed time comes from the player's clock and total length from frameCount divided by
        // frameRate, so 1800 frames at 30 fps gives 60 seconds.
        timer.text = convertToTimerFormat((float)videoPlayer.time) + " / " + convertToTimerFormat(ConvertFrameToSeconds(videoPlayer.frameRate, videoPlayer.frameCount));
    }

    public float ConvertFrameToSeconds(float frameRate, float totalFrames)
    {
        return totalFrames / frameRate;
    }

    public string convertToTimerFormat(float timePassedInSeconds)
    {

        //
        //  Hour
        //

        float hour = ConvertToTimeDenomination(timePassedInSeconds, 60f * 60f, 0, 0);

        // Each unit subtracts the whole units above it: for 3725 s, hour is 1, minute is
        // floor(62.08 − 60) = 2 and second is 3725 − 62·60 = 5.
        float minute = ConvertToTimeDenomination(timePassedInSeconds, 60f, hour, 60f);

        float second = ConvertToTimeDenomination(timePassedInSeconds, 1, minute + hour * 60f, 60);

        //Putting string together
        string hourString = NeedAZeroInFront(hour, true, false, true, false);
        string minuteString = NeedAZeroInFront(minute, false, true, true, IsHourGreaterThanZero(hour));
        string secondString = NeedAZeroInFront(second, false, false, false, false);

        return hourString + minuteString + secondString;
    }

    bool IsHourGreaterThanZero(float hour)
    {
        if (hour > 0)
        {
            return true;
        }
        else return false;
    }

    public float ConvertToTimeDenomination(float timeInSeconds, float secondsInUnit, float denominationAbove, float unitsInDenominationAbove)
    {
        return Mathf.Floor((timeInSeconds) / (secondsInUnit) - denominationAbove * unitsInDenominationAbove);
    }

    /// <summary>
    /// Pads one part of the time. Hours get a trailing colon only when nonzero, minutes get no
    /// leading zero unless an hour is shown, and seconds are always two digits. So 3725 s gives
    /// "01:02:05", 65 s gives "1:05" and 30 s gives "0:30".
    /// </summary>
    public string NeedAZeroInFront(float time, bool isHour, bool isMinute, bool colonAfter, bool minuteIsHourGreaterThanZero)
    {
        string timeString;
        if (time > 9)
        {
            timeString = time.ToString();
        }
        else if (time > 0 && time < 10 && !isMinute)
        {
            timeString = "0" + time.ToString();
        }
        else if ((time > 0 && time < 10) && isMinute && !minuteIsHourGreaterThanZero)
        {
            timeString = time.ToString();
        }
        else if ((time > 0 && time < 10) && isMinute && minuteIsHourGreaterThanZero)
        {
            timeString = "0" + time.ToString();
        }
        else if (isMinute)
        {
            timeString = "0";
        }
        else if (!isMinute && !isHour)
        {
            timeString = "00";
        }
        else
        {
            timeString = "";
        }

        // A zero minute gets its second digit here when an hour is shown, so 3605 s reads
        // "01:00:05".
        if ((isMinute && time == 0) && minuteIsHourGreaterThanZero)
        {
            timeString = timeString + "0";
        }

        if (colonAfter && !isHour)
        {
            timeString = timeString + ":";
        }
        else if (colonAfter && isHour && time > 0)
        {
            timeString = timeString + ":";
        }

        return timeString;
    }

}
