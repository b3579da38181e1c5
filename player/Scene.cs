// Builds the scene of shared/SCENE.md in code with the real classes of src/, as the engine's scene
// file would, and renders what is shown as text: the renderer's plain stand-in.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Each Build returns a new Scene whose public fields point at the objects and components a caller
/// drives or checks: the buttons to click, the fields to type into, and the player's sliders and
/// timer. Render does not use these fields; it walks Engine.roots instead.
/// </summary>
public class Scene
{
    /// <summary>
    /// Several of these objects start inactive: player, seeking and scaledButtons. Render leaves
    /// them out until a script activates them.
    /// </summary>
    public GameObject navBar, videosButton, settingsButton, windows, settings, videos, player, screen, controls,
        seekBar, seeking, playPause, volume, mute, scaledButtons;
    public VideoDatabase videoDatabase;
    public TMP_InputField folderField, searchField;
    public Button updateButton, closeButton;
    public VideoPlayer videoPlayer;
    public Fullscreen toFullscreen, backToWindow;
    public TextMeshProUGUI timer;

    /// <summary>
    /// A null parent leaves the new object a root, and Render starts its walk from the roots.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null)
    {
        var gameObject = new GameObject(name);
        if (parent != null)
        {
            gameObject.transform.SetParent(parent.transform);
        }
        return gameObject;
    }

    /// <summary>
    /// Adds a new entry of the given type each time it is called, so binding one type twice makes
    /// both actions run. The listener drops the event data and calls the parameterless action,
    /// which lets methods such as BeingDragged be bound directly.
    /// </summary>
    static void On(EventTrigger trigger, EventTriggerType type, UnityAction action)
    {
        var entry = new EventTrigger.Entry { eventID = type };
        entry.callback.AddListener(data => action());
        trigger.triggers.Add(entry);
    }

    /// <summary>
    /// Gives the button an Image, the SetNavButtonProperties script and a child named Icon with its
    /// own Image. Build uses it for the Videos and Settings buttons and for the navigator button
    /// template.
    /// </summary>
    static GameObject NavButton(string name, GameObject parent)
    {
        GameObject button = Make(name, parent);
        button.AddComponent<Button>();
        button.AddComponent<Image>();
        button.AddComponent<SetNavButtonProperties>();
        Make("Icon", button).AddComponent<Image>();
        return button;
    }

    /// <summary>
    /// Resets the engine first, which drops the objects of any earlier Build. It then sets the data
    /// folder, screen and input state that the scripts read, creates the objects, and wires their
    /// references and listeners. Start and Update are sent only by the engine's Step, so the
    /// scripts do nothing until the loop runs, as Program does with RunUntilIdle right after this
    /// call.
    /// </summary>
    public static Scene Build(string dataFolder)
    {
        Engine.Reset();
        Application.streamingAssetsPath = dataFolder;
        // A window smaller than the monitor
        Screen.SetResolution(1280, 720, false);
        Screen.currentResolution = new Resolution { width = 1920, height = 1080 };
        // The pointer starts at the origin with the cursor shown, so input-driven scripts begin
        // from a known state.
        Input.mousePosition = new Vector3();
        Cursor.visible = true;
        var scene = new Scene();

        Make("EventSystem").AddComponent<EventSystem>();
        GameObject globalProperties = Make("GlobalProperties");
        globalProperties.tag = "GlobalProperties";
        globalProperties.AddComponent<GlobalProperties>();
        GameObject database = Make("VideoDatabase");
        database.tag = "VideoDatabase";
        // JSONConfigFile, VideoDatabase and MediaCreatedDate share one object. The update button
        // below calls the first two.
        JSONConfigFile configFile = database.AddComponent<JSONConfigFile>();
        VideoDatabase videoDatabase = scene.videoDatabase = database.AddComponent<VideoDatabase>();
        database.AddComponent<MediaCreatedDate>();
        NavigatorManager navigatorManager = Make("NavigatorManager").AddComponent<NavigatorManager>();

        scene.navBar = Make("NavBar");
        scene.navBar.AddComponent<NavButtonManager>();
        scene.videosButton = NavButton("VideosButton", scene.navBar);
        scene.settingsButton = NavButton("SettingsButton", scene.navBar);

        scene.windows = Make("Windows");
        SwitchMainWindows mainWindows = scene.windows.AddComponent<SwitchMainWindows>();
        // SwitchWindow(1) shows Videos and SwitchWindow(0) shows Settings, by their places in the
        // list assigned further down. The lambdas read that list only when clicked, and it is set
        // before Build returns.
        scene.videosButton.GetComponent<Button>().onClick.AddListener(() => mainWindows.SwitchWindow(1));
        scene.settingsButton.GetComponent<Button>().onClick.AddListener(() => mainWindows.SwitchWindow(0));
        scene.settings = Make("Settings", scene.windows);
        GameObject folderField = Make("FolderField", scene.settings);
        scene.folderField = folderField.AddComponent<TMP_InputField>();
        LogTextInDatabase logText = folderField.AddComponent<LogTextInDatabase>();
        logText.videoDatabase = videoDatabase;
        // The listener drops the submitted text. HostInput.Type sets field.text before it raises
        // onEndEdit, so the field already holds the typed value when the script runs.
        scene.folderField.onEndEdit.AddListener(text => logText.SetFolderPathFromObjectInputField());
        scene.updateButton = Make("UpdateButton", scene.settings).AddComponent<Button>();
        // Listeners run in the order they were added, so WriteConfigFile finishes before
        // UpdateDatabase starts on the same click.
        scene.updateButton.onClick.AddListener(configFile.WriteConfigFile);
        scene.updateButton.onClick.AddListener(videoDatabase.UpdateDatabase);
        scene.videos = Make("Videos", scene.windows);
        SearchVideos search = scene.videos.AddComponent<SearchVideos>();
        PlayVideo playVideo = scene.videos.AddComponent<PlayVideo>();
        scene.searchField = Make("SearchField", scene.videos).AddComponent<TMP_InputField>();
        // SetSearchTerms is handed the field rather than the text, and the field holds the typed
        // text by the time onEndEdit fires.
        scene.searchField.onEndEdit.AddListener(text => search.SetSearchTerms(scene.searchField));
        GameObject scrollView = Make("ScrollView", scene.videos);
        scrollView.AddComponent<ScrollRect>();
        GameObject content = Make("Content", scrollView);
        SpawnVideoTiles videoTiles = content.AddComponent<SpawnVideoTiles>();
        // Index 0 is Settings and index 1 is Videos, which matches the SwitchWindow arguments
        // above.
        mainWindows.mainWindows = new List<GameObject> { scene.settings, scene.videos };

        scene.player = Make("Player");
        // While Player is inactive, the engine sends no Awake or Start to its scripts, and Render
        // hides it and everything under it. VideoDatabase and PlayVideo get Player through
        // videoPlayerComponents below.
        scene.player.SetActive(false);
        Animator animator = scene.player.AddComponent<Animator>();
        animator.SetBool("ReduceScale", true);
        scene.screen = Make("Screen", scene.player);
        scene.videoPlayer = scene.screen.AddComponent<VideoPlayer>();
        VideoControls videoControls = scene.screen.AddComponent<VideoControls>();
        // An EventTrigger with no entries still takes every event type, so pointer events sent at
        // Screen stop here instead of going on up to Player.
        scene.screen.AddComponent<EventTrigger>();
        MouseOverShowHide showHide = scene.screen.AddComponent<MouseOverShowHide>();
        scene.controls = Make("Controls", scene.player);
        scene.seekBar = Make("SeekBar", scene.controls);
        videoControls.slider = scene.seekBar.AddComponent<Slider>();
        EventTrigger seekTrigger = scene.seekBar.AddComponent<EventTrigger>();
        // HostInput.Drag sends PointerDown, sets the value, then sends PointerUp. VideoControls
        // therefore sees the new slider value when StoppedDragging runs.
        On(seekTrigger, EventTriggerType.PointerDown, videoControls.BeingDragged);
        On(seekTrigger, EventTriggerType.PointerUp, videoControls.StoppedDragging);
        // One object is both the Scene's seeking field and VideoControls' seekingBackground, and
        // it starts hidden.
        scene.seeking = videoControls.seekingBackground = Make("Seeking", scene.controls);
        scene.seeking.SetActive(false);
        scene.timer = videoControls.timer = Make("Timer", scene.controls).AddComponent<TextMeshProUGUI>();
        scene.playPause = Make("PlayPause", scene.controls);
        scene.playPause.tag = "PlayPause";
        Button playPauseButton = scene.playPause.AddComponent<Button>();
        scene.playPause.AddComponent<Image>();
        SwitchImages switchImages = scene.playPause.AddComponent<SwitchImages>();
        switchImages.image1 = new Sprite { name = "play" };
        switchImages.image2 = new Sprite { name = "pause" };
        // On one click, PausePlay runs first and then ToggleImages, so the sprite swap follows the
        // playback change.
        playPauseButton.onClick.AddListener(videoControls.PausePlay);
        playPauseButton.onClick.AddListener(switchImages.ToggleImages);
        scene.volume = Make("Volume", scene.controls);
        Slider volumeSlider = scene.volume.AddComponent<Slider>();
        VolumeControls volumeControls = scene.volume.AddComponent<VolumeControls>();
        // VolumeControls works on the same VideoPlayer that sits on Screen.
        volumeControls.videoPlayer = scene.videoPlayer;
        volumeControls.slider = volumeSlider;
        EventTrigger volumeTrigger = scene.volume.AddComponent<EventTrigger>();
        On(volumeTrigger, EventTriggerType.PointerDown, volumeControls.BeingDragged);
        On(volumeTrigger, EventTriggerType.PointerUp, volumeControls.StoppedDragging);
        scene.mute = Make("Mute", scene.controls);
        scene.mute.AddComponent<Button>().onClick.AddListener(volumeControls.ToggleMute);
        // The Fullscreen button under Controls returns to a window. The one under ScaledButtons
        // goes to fullscreen, and ScaledButtons starts inactive even after Player is shown.
        scene.backToWindow = FullscreenButton(scene.controls);
        scene.scaledButtons = Make("ScaledButtons", scene.player);
        scene.scaledButtons.SetActive(false);
        scene.toFullscreen = FullscreenButton(scene.scaledButtons);
        GameObject close = Make("Close", scene.scaledButtons);
        scene.closeButton = close.AddComponent<Button>();
        CloseVideoPlayer closeVideoPlayer = close.AddComponent<CloseVideoPlayer>();
        closeVideoPlayer.videoDatabase = videoDatabase;
        closeVideoPlayer.animator = animator;
        // Closing the player acts on the Player object, the same one listed in the database's
        // videoPlayerComponents.
        closeVideoPlayer.videoPlayerComponentsToClose = new List<GameObject> { scene.player };
        scene.closeButton.onClick.AddListener(closeVideoPlayer.CloseVideoPlayerAndPause);
        // MouseOverShowHide gets the ScaledButtons object, the shared animator and the Controls
        // object to hide.
        showHide.scaledButtons = scene.scaledButtons;
        showHide.videoScalerAnimator = animator;
        showHide.objectsToBeHidden = new List<GameObject> { scene.controls };

        // These must be set before the two PlayVideo lines below, which read them back from
        // videoDatabase. If they ran later, PlayVideo would keep null references. The components
        // list becomes one list object shared by VideoDatabase and PlayVideo.
        videoDatabase.videoPlayer = scene.videoPlayer;
        videoDatabase.videoPlayerComponents = new List<GameObject> { scene.player };
        search.videoDatabase = videoDatabase;
        search.spawnVideo = videoTiles;
        playVideo.videoPlayer = videoDatabase.videoPlayer;
        playVideo.videoPlayerComponentsToActivate = videoDatabase.videoPlayerComponents;
        videoTiles.videoDatabase = videoDatabase;
        // Tiles that SpawnVideoTiles creates go under Content, inside the Videos scroll view.
        videoTiles.videoParent = content.transform;

        // Prefabs are kept out of the scene: never active there
        GameObject prefabs = Make("Prefabs");
        prefabs.SetActive(false);
        // Tile is the template that SpawnVideoTiles copies. Under the inactive Prefabs root, its
        // own scripts get no Awake or Start.
        GameObject tilePrefab = videoTiles.videoTilePrefab = Make("Tile", prefabs);
        tilePrefab.AddComponent<Button>();
        tilePrefab.AddComponent<EventTrigger>();
        tilePrefab.AddComponent<ScrollRectRedirect>();
        VideoLocation location = tilePrefab.AddComponent<VideoLocation>();
        // VideoLocation gets the tile's own Button.
        location.button = tilePrefab.GetComponent<Button>();
        GameObject thumbnail = Make("Thumbnail", tilePrefab);
        thumbnail.AddComponent<RawImage>();
        thumbnail.AddComponent<LoadThumbnail>();
        Make("Frame", tilePrefab).AddComponent<CutoutMaskUI>();
        location.videoTitle = Make("Title", tilePrefab).AddComponent<TextMeshProUGUI>();
        location.videoLength = Make("Length", tilePrefab).AddComponent<TextMeshProUGUI>();

        // VideoList is a template with its own SpawnVideoTiles. That spawner copies the same Tile
        // template into the list's Content.
        GameObject videoList = Make("VideoList", prefabs);
        VideoListManager listManager = videoList.AddComponent<VideoListManager>();
        videoList.AddComponent<PlayVideo>();
        listManager.headingText = Make("Heading", videoList).AddComponent<TextMeshProUGUI>();
        GameObject listScrollView = Make("ScrollView", videoList);
        listScrollView.AddComponent<ScrollRect>();
        GameObject listContent = Make("Content", listScrollView);
        listManager.spawnVideo = listContent.AddComponent<SpawnVideoTiles>();
        listManager.spawnVideo.videoTilePrefab = tilePrefab;
        listManager.spawnVideo.videoParent = listContent.transform;

        GameObject navigator = Make("Navigator", prefabs);
        NavigatorProperties navigatorProperties = navigator.AddComponent<NavigatorProperties>();
        // Navigator refers to the VideoList template, not to a copy.
        navigatorProperties.videoListPrefab = videoList;
        navigatorProperties.headerContainer = Make("Header", navigator).AddComponent<Image>();
        navigatorProperties.videoListContainer = Make("Lists", navigator);
        navigatorProperties.videoListContainer.AddComponent<ScrollRect>();

        // NavigatorManager gets the same Windows and NavBar objects that hold the fixed windows
        // and buttons, plus the SwitchMainWindows component that switches between them.
        navigatorManager.navigatorContainer = scene.windows;
        navigatorManager.navigatorButtonContainer = scene.navBar;
        navigatorManager.navigatorPrefab = navigator;
        // The navigator button template is built like Videos and Settings, but it sits under the
        // inactive Prefabs root.
        navigatorManager.navigatorButtonPrefab = NavButton("NavigatorButton", prefabs);
        navigatorManager.videoDatabase = videoDatabase;
        navigatorManager.mainWindowManager = mainWindows;
        return scene;
    }

    /// <summary>
    /// Builds an Image, an entry-less EventTrigger that stops pointer events at this object, and
    /// the Fullscreen script. It returns the script.
    /// </summary>
    static Fullscreen FullscreenButton(GameObject parent)
    {
        GameObject button = Make("Fullscreen", parent);
        button.AddComponent<Image>();
        button.AddComponent<EventTrigger>();
        return button.AddComponent<Fullscreen>();
    }

    // The active objects with what they show
    public static string Render()
    {
        var text = new StringBuilder();
        // Engine.roots is a fresh list of the live parentless objects, so Render lists them in the
        // engine's object order.
        foreach (GameObject root in Engine.roots)
        {
            Render(root, 0, text);
        }
        return text.ToString();
    }

    static void Render(GameObject gameObject, int depth, StringBuilder text)
    {
        // Skipping an inactive object also skips its whole subtree, even children marked active.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        text.Append(new string(' ', depth * 2)).Append(gameObject.name);
        // Only the first non-null value is shown: TextMeshProUGUI text, then input field text,
        // then a RawImage texture name, then a VideoLocation file name. An empty component falls
        // through to the next, so a Thumbnail with no texture shows nothing.
        string shown = gameObject.GetComponent<TextMeshProUGUI>()?.text ?? gameObject.GetComponent<TMP_InputField>()?.text
            ?? gameObject.GetComponent<RawImage>()?.texture?.name ?? gameObject.GetComponent<VideoLocation>()?.videoFileName;
        if (shown != null)
        {
            text.Append(": ").Append(shown);
        }
        if (gameObject.GetComponent<Slider>() != null)
        {
            // An object with a slider also shows its value to two decimals, so 0.5 prints as ":
            // 0.50".
            text.Append(": ").Append(gameObject.GetComponent<Slider>().value.ToString("0.00"));
        }
        // An object with no Button gives null, which is not equal to false, so only a present,
        // non-interactable button gets the tag.
        if (gameObject.GetComponent<Button>()?.interactable == false)
        {
            text.Append(" (selected)");
        }
        text.AppendLine();
        // Each level indents two spaces. Windows, Videos, ScrollView and Content sit at depths 0
        // to 3, so Content is indented six spaces.
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            Render(gameObject.transform.GetChild(i).gameObject, depth + 1, text);
        }
    }
}
