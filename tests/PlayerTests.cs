/*
 * Plays a generated two-second video and drives the player the way a user would, through clicks,
 * pointer events and slider drags. The tests check the file URL, seek bar and timer, play and
 * pause sprites, volume and mute, closing, the fullscreen resolution switch, and when the controls
 * and cursor are shown. Play fills the path and scene fields that the helpers and asserts read, so
 * it runs first. Large builds on Hover.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Playback and the player's controls, clicked and dragged as a user would
public class PlayerTests : SceneTest
{
    /// <summary>
    /// Set by Play: the generated file's path and the built scene.
    /// </summary>
    string path;
    Scene scene;

    // Clicks the tile of a two-second video
    Scene Play()
    {
        path = Video("Cat.mp4");
        Config();
        scene = Start();
        HostInput.Click(scene.videos.GetComponentInChildren<VideoLocation>().gameObject);
        // One frame so playback has started before the asserts.
        Engine.Step();
        return scene;
    }

    // Hovers the small video until its scaled buttons are shown
    void Hover()
    {
        HostInput.Send(scene.screen, EventTriggerType.PointerEnter);
        // Two frames for the scaled buttons to appear after the pointer enters.
        Engine.Run(2);
    }

    // Switches to fullscreen and moves the pointer off the video onto the controls
    void Large()
    {
        Hover();
        HostInput.Send(scene.toFullscreen.gameObject, EventTriggerType.PointerDown);
        // The exit marks the pointer as having left the video, so the fullscreen controls can be
        // reached.
        HostInput.Send(scene.screen, EventTriggerType.PointerExit);
        Engine.Step();
    }

    [Fact]
    public void ClickingATilePlaysItsFile()
    {
        Play();
        Assert.True(scene.player.activeSelf);
        Assert.Equal("file://" + path, scene.videoPlayer.url);
        Assert.True(scene.videoPlayer.isPlaying);
        Assert.Equal("pause", scene.playPause.GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void SeekBarTimerAndPauseFollowPlayback()
    {
        Play();
        Large();
        Slider seekBar = scene.seekBar.GetComponent<Slider>();
        // Two seconds at 25 frames a second make 50 frames, so the seek bar reads frame / 50. The
        // range allows for the number of frames decoded during 30 steps.
        Engine.Run(30);
        Assert.InRange(seekBar.value, 0.25f, 0.35f);
        Assert.Equal(scene.videoPlayer.frame / 50f, seekBar.value);
        Assert.Equal("0:00 / 0:02", scene.timer.text);

        // Dragging to 0.5 of a two-second video seeks to 1 second. The seeking indicator stays on
        // for one more frame and clears within two after that.
        HostInput.Drag(seekBar, 0.5f);
        Assert.Equal(1, scene.videoPlayer.time);
        Assert.True(scene.seeking.activeSelf);
        Engine.Step();
        Assert.True(scene.seeking.activeSelf);
        Engine.Run(2);
        Assert.False(scene.seeking.activeSelf);
        Assert.Equal("0:01 / 0:02", scene.timer.text);

        HostInput.Click(scene.playPause);
        // Five frames later the player must still be paused, showing the "play" sprite.
        Engine.Run(5);
        Assert.False(scene.videoPlayer.isPlaying);
        Assert.Equal("play", scene.playPause.GetComponent<Image>().sprite.name);
        HostInput.Click(scene.playPause);
        Assert.True(scene.videoPlayer.isPlaying);
        Assert.Equal("pause", scene.playPause.GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void VolumeFollowsTheSliderAndMuteToggles()
    {
        Play();
        Large();
        Slider volume = scene.volume.GetComponent<Slider>();
        // Volume starts at full.
        Assert.Equal(1, volume.value);
        // The drag sets the volume of audio track 0 at once; the slider shows 0.3 after one frame.
        HostInput.Drag(volume, 0.3f);
        Assert.Equal(0.3f, scene.videoPlayer.GetDirectAudioVolume(0));
        Engine.Step();
        Assert.Equal(0.3f, volume.value);

        HostInput.Click(scene.mute);
        Assert.True(scene.videoPlayer.GetDirectAudioMute(0));
        HostInput.Click(scene.mute);
        Assert.False(scene.videoPlayer.GetDirectAudioMute(0));

        VolumeControls controls = scene.volume.GetComponent<VolumeControls>();
        // PausePlay on VolumeControls toggles playback as well.
        controls.PausePlay();
        Assert.False(scene.videoPlayer.isPlaying);
        controls.PausePlay();
        Assert.True(scene.videoPlayer.isPlaying);
    }

    [Fact]
    public void CloseHidesThePlayerAndStopsPlayback()
    {
        Play();
        Hover();
        HostInput.Click(scene.closeButton.gameObject);
        Assert.False(scene.player.activeSelf);
        Assert.False(scene.videoPlayer.isPlaying);
        // Closing also rewinds to time 0.
        Assert.Equal(0, scene.videoPlayer.time);
    }

    [Fact]
    public void FullscreenUsesTheMonitorAndReturnsToTheStoredWindow()
    {
        Play();
        Hover();
        HostInput.Send(scene.toFullscreen.gameObject, EventTriggerType.PointerDown);
        // Fullscreen takes the monitor's 1920x1080 and stores the 1280x720 window size in
        // GlobalProperties, which the return to windowed mode reads.
        Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal(new Vector2(1280, 720), GameObject.FindGameObjectWithTag("GlobalProperties").GetComponent<GlobalProperties>().GetWindowedResolution());
        Assert.False(scene.player.GetComponent<Animator>().GetBool("ReduceScale"));

        // One frame passes between the two switches.
        Engine.Step();
        HostInput.Send(scene.backToWindow.gameObject, EventTriggerType.PointerDown);
        Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.True(scene.player.GetComponent<Animator>().GetBool("ReduceScale"));
    }

    [Fact]
    public void ControlsShowOnHoverWhenSmallAndHideWhenThePointerRestsOnALargeVideo()
    {
        Play();
        Assert.False(scene.scaledButtons.activeSelf);
        Hover();
        Assert.True(scene.scaledButtons.activeSelf);
        Assert.False(scene.controls.activeSelf);

        HostInput.Send(scene.toFullscreen.gameObject, EventTriggerType.PointerDown);
        // After 70 frames in fullscreen the full controls replace the scaled buttons. Ten more
        // frames with the pointer resting hide the controls and the cursor.
        Engine.Run(70);
        Assert.True(scene.controls.activeSelf);
        Assert.False(scene.scaledButtons.activeSelf);
        Engine.Run(10);
        Assert.False(scene.controls.activeSelf);
        Assert.False(Cursor.visible);

        // Any mouse movement brings back both the controls and the cursor.
        Input.mousePosition = new Vector3(5, 5, 0);
        Engine.Step();
        Assert.True(scene.controls.activeSelf);
        Assert.True(Cursor.visible);
    }
}
