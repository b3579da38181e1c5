/*
 * Checks the video browser built from four generated videos: name and resolution search, the page
 * and nav-bar button made for each configured navigator, the tag rules that fill each video list,
 * which nav button is disabled, where scroll and drag events over a tile go, and the stencil
 * setting of the cutout mask material. Each test starts through StartWithVideos. Page tests then
 * open a page with OpenPage and read its tile titles list by list through ListTitles.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Xunit;

// Search, navigator pages, nav buttons, scroll redirect and cutout mask
public class NavigatorTests : SceneTest
{
    /// <summary>
    /// Two navigators: Animals with two lists and Misc with one. The uppercase "TRIP" still has to
    /// match "Dog Trip", so tags are expected to match in any case.
    /// </summary>
    const string Lists = "[{\"navigatorName\": \"Animals\", \"videoLists\": ["
        + "{\"videoListName\": \"Cats\", \"mustContainAllTags\": [\"cat\"], \"excludeWithTags\": [\"dog\"]},"
        + "{\"videoListName\": \"Trips\", \"canContainTags\": [\"TRIP\", \"song\"]}]},"
        + "{\"navigatorName\": \"Misc\", \"videoLists\": [{\"videoListName\": \"Dogs\", \"mustContainAllTags\": [\"dog\"]}]}]";

    /// <summary>
    /// The ages differ so tile order can be checked, and the expected orders put the newest first:
    /// Cat and Dog (0 days), Bird Song (1), Dog Trip (2), Cat Video (3). Dog Trip is the only
    /// 1280x720 video, which the "720p" search relies on.
    /// </summary>
    Scene StartWithVideos(string navigators = "[]")
    {
        Video("Cat Video.mp4", daysOld: 3);
        Video("Dog Trip.mp4", "1280x720", daysOld: 2);
        Video("Bird Song.mp4", daysOld: 1);
        Video("Cat and Dog.mp4");
        Config(navigators);
        return Start();
    }

    // Clicks a nav button and runs the frames in which the page fills its lists
    static GameObject OpenPage(Scene scene, int button)
    {
        // Nav bar children run Videos, then one button per navigator, then Settings, so index 1
        // opens the first navigator.
        HostInput.Click(scene.navBar.transform.GetChild(button).gameObject);
        Engine.RunUntilIdle();
        // Unity's GetComponentsInChildren skips inactive objects by default, so Single also
        // asserts that exactly one page is active.
        return scene.windows.GetComponentsInChildren<NavigatorProperties>().Single().gameObject;
    }

    static string[][] ListTitles(GameObject page)
    {
        // One array per list in hierarchy order, each holding the titles spawned under that list's
        // spawnVideo object.
        return page.GetComponentsInChildren<VideoListManager>().Select(l => Titles(l.spawnVideo.gameObject)).ToArray();
    }

    [Fact]
    public void SearchShowsMatchingNamesInAnyCaseOrHeights()
    {
        Scene scene = StartWithVideos();
        // "cAT" must match case-insensitively. "720p" must match by height alone. An empty search
        // brings back all four videos.
        HostInput.Type(scene.searchField, "cAT");
        Engine.Step();
        Assert.Equal(new[] { "Cat and Dog", "Cat Video" }, Titles(scene.videos));
        HostInput.Type(scene.searchField, "720p");
        Engine.Step();
        Assert.Equal(new[] { "Dog Trip" }, Titles(scene.videos));
        HostInput.Type(scene.searchField, "");
        Engine.Step();
        Assert.Equal(4, Titles(scene.videos).Length);
    }

    [Fact]
    public void NavigatorsGetAPageAndAButtonEach()
    {
        Scene scene = StartWithVideos(Lists);
        Assert.Equal(new[] { "VideosButton", "NavigatorButton(Clone)", "NavigatorButton(Clone)", "SettingsButton" },
            Enumerable.Range(0, 4).Select(i => scene.navBar.transform.GetChild(i).gameObject.name));

        GameObject animals = OpenPage(scene, 1);
        Assert.False(scene.videos.activeSelf);
        Assert.False(scene.settings.activeSelf);
        Assert.Equal(new[] { "Cats", "Trips" }, animals.GetComponentsInChildren<VideoListManager>().Select(l => l.headingText.text));
        Assert.Equal(new[] { new[] { "Cat Video" }, new[] { "Bird Song", "Dog Trip" } }, ListTitles(animals));

        GameObject misc = OpenPage(scene, 2);
        Assert.False(animals.activeSelf);
        Assert.Equal(new[] { new[] { "Cat and Dog", "Dog Trip" } }, ListTitles(misc));
    }

    [Fact]
    public void TagRulesOfTheLists()
    {
        Scene scene = StartWithVideos("[{\"navigatorName\": \"Rules\", \"videoLists\": ["
            + "{\"videoListName\": \"must only\", \"mustContainAllTags\": [\"cat\", \"dog\"]},"
            + "{\"videoListName\": \"can only\", \"canContainTags\": [\"bird\", \"trip\"]},"
            + "{\"videoListName\": \"exclude\", \"canContainTags\": [\"cat\"], \"excludeWithTags\": [\"dog\"]},"
            + "{\"videoListName\": \"exclude only\", \"excludeWithTags\": [\"bird\"]}]}]");
        GameObject page = OpenPage(scene, 1);
        // The lists, traced: cat and dog both required gives Cat and Dog; bird or trip gives Bird
        // Song and Dog Trip; cat without dog gives Cat Video. A list with only an exclusion stays
        // empty, even though three videos lack "bird".
        Assert.Equal(new[] { new[] { "Cat and Dog" }, new[] { "Bird Song", "Dog Trip" }, new[] { "Cat Video" }, new string[0] }, ListTitles(page));
    }

    [Fact]
    public void ClickedNavButtonIsTheOnlyNonInteractableOne()
    {
        Scene scene = StartWithVideos();
        HostInput.Click(scene.settingsButton);
        Assert.True(scene.settings.activeSelf);
        Assert.False(scene.settingsButton.GetComponent<Button>().interactable);
        Assert.True(scene.videosButton.GetComponent<Button>().interactable);

        HostInput.Click(scene.videosButton);
        Assert.False(scene.videosButton.GetComponent<Button>().interactable);
        Assert.True(scene.settingsButton.GetComponent<Button>().interactable);

        // A non-interactable button ignores clicks
        scene.windows.GetComponent<SwitchMainWindows>().SwitchWindow(0);
        // SwitchWindow leaves the videos button non-interactable, so this click must not bring the
        // videos window back.
        HostInput.Click(scene.videosButton);
        Assert.True(scene.settings.activeSelf);
        Assert.False(scene.videos.activeSelf);
    }

    [Fact]
    public void ScrollOverATileGoesToTheInnermostScrollRectAndADragToTheLast()
    {
        Scene scene = StartWithVideos(Lists);
        GameObject page = OpenPage(scene, 1);
        GameObject tile = page.GetComponentInChildren<VideoLocation>().gameObject;
        // The page's own ScrollRect is its second child. listScroll is the nearest ScrollRect
        // above the tile, which is the inner one.
        ScrollRect pageScroll = page.transform.GetChild(1).GetComponent<ScrollRect>();
        ScrollRect listScroll = tile.GetComponentInParent<ScrollRect>();

        // A 0.25 scroll moves only the inner list and selects its ScrollRect, leaving the page at
        // 0.
        HostInput.Send(tile, EventTriggerType.Scroll, new PointerEventData(EventSystem.current) { scrollDelta = new Vector2(0, 0.25f) });
        Assert.Equal(0.25f, listScroll.normalizedPosition.y);
        Assert.Equal(0, pageScroll.normalizedPosition.y);
        Assert.Equal(listScroll.gameObject, EventSystem.current.currentSelectedGameObject);

        var drag = new PointerEventData(EventSystem.current);
        // The drag must be handed to the page ScrollRect, so dragging a tile scrolls the page, not
        // the list.
        HostInput.Send(tile, EventTriggerType.InitializePotentialDrag, drag);
        Assert.Equal(pageScroll.gameObject, drag.pointerDrag);
    }

    [Fact]
    public void CutoutMaskRendersWithOneCopyWhoseStencilIsNotEqual()
    {
        Scene scene = StartWithVideos();
        CutoutMaskUI frame = scene.videos.GetComponentInChildren<CutoutMaskUI>();
        Material material = frame.materialForRendering;
        Assert.Equal((int)CompareFunction.NotEqual, material.GetInt("_StencilComp"));
        // A second read must return the same instance, so the modified material is made once and
        // reused.
        Assert.Same(material, frame.materialForRendering);
        // A plain Image keeps a stencil comparison of 0, showing that the shared default material
        // is left unchanged.
        Assert.Equal(0, new GameObject().AddComponent<Image>().materialForRendering.GetInt("_StencilComp"));
    }
}
