/*
 * Checks the timeline of imported images: selection by clicks and keys, dragging, closing, active
 * state across save and reopen, sorting, hover panels and scrolling. Gallery builds a run with
 * four dropped images, and each test disposes it through using. The static helpers read the live
 * scene each time they are called, and "#n" in a command picks the n-th thumbnail.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TimelineTests
{
    /// <summary>
    /// Items in the order they appear in the timeline.
    /// </summary>
    static ImageDrariTec[] Items() => Engine.FindByPath("UI/timelineContent").GetComponentsInChildren<ImageDrariTec>();
    static string[] Names() => Items().Select(i => Path.GetFileNameWithoutExtension(i.imageURL)).ToArray();
    /// <summary>
    /// Sorted by name, so the check does not depend on the order in which items were selected.
    /// </summary>
    static string[] Selected() => ImageSelector.currentlySelected.Select(i => Path.GetFileNameWithoutExtension(i.imageURL)).OrderBy(n => n).ToArray();
    /// <summary>
    /// Names the item LocalGallery holds as current.
    /// </summary>
    static string Current() => Path.GetFileNameWithoutExtension(LocalGallery.currentImageDrariTec.imageURL);

    /// <summary>The program with four imported images a, b, c, d (b and d bigger, c written last).</summary>
    static PlayerRun Gallery()
    {
        var run = new PlayerRun();
        // The files are written in the order a, b, d, c but dropped in the order a, b, c, d.
        string a = run.Image("a.jpg", 40, 30), b = run.Image("b.jpg", 80, 60), d = run.Image("d.jpg", 60, 40), c = run.Image("c.png", 20, 10);
        PlayerRun.Run("drop " + string.Join(" ", a, b, c, d), "wait 0.5");
        return run;
    }

    [Fact]
    public void ClicksSelectOneToggleOneOrARange()
    {
        using (Gallery())
        {
            PlayerRun.Run("click Thumbnail(Clone)#2");
            Assert.Equal("b", Current());
            // The shown texture is 80 wide, which matches b's size.
            Assert.Equal(80, PlayerRun.Ui<RawImage>("UI/rawImage").texture.width);
            Assert.Equal("b", PlayerRun.Ui<TMP_InputField>("UI/nameInputField").text);
            PlayerRun.Run("click Thumbnail(Clone)#4 ctrl");
            Assert.Equal(new[] { "b", "d" }, Selected());
            // A ctrl-click adds d and also makes it current.
            Assert.Equal("d", Current());
            PlayerRun.Run("wait 0.5");
            // After the wait the timeline order has not changed, so selecting does not move items.
            Assert.Equal(new[] { "a", "b", "c", "d" }, Items().Select(i => i.imageName));
            PlayerRun.Run("click Thumbnail(Clone)#4 ctrl");
            // Ctrl-clicking a selected item drops it, and the current item falls back to b.
            Assert.Equal(new[] { "b" }, Selected());
            Assert.Equal("b", Current());
            PlayerRun.Run("click Thumbnail(Clone)#3 shift");
            // Shift-click selects the range from the current item b through c.
            Assert.Equal(new[] { "b", "c" }, Selected());
            PlayerRun.Run("click selectAllButton");
            Assert.Equal(new[] { "a", "b", "c", "d" }, Selected());
        }
    }

    [Fact]
    public void KeysMoveTheCurrentItemAndDeleteClosesTheSelection()
    {
        using (Gallery())
        {
            // While the name field has focus, the arrow key does not move the current item.
            PlayerRun.Run("click Thumbnail(Clone)#2", "click nameInputField", "key RightArrow", "wait 0.05");
            Assert.Equal("b", Current());
            // Clicking the thumbnail again puts the keys back on the timeline.
            PlayerRun.Run("click Thumbnail(Clone)#2", "key RightArrow", "wait 0.05");
            Assert.Equal("c", Current());
            PlayerRun.Run("key LeftArrow", "wait 0.05", "key LeftArrow", "wait 0.05");
            Assert.Equal("a", Current());
            PlayerRun.Run("key LeftArrow", "wait 0.05");
            // LeftArrow on the first item stays on that item.
            Assert.Equal("a", Current());
            PlayerRun.Run("key End", "wait 0.05");
            Assert.Equal("d", Current());
            // Home goes to a, RightArrow to b, and shift+End selects from b to the last item.
            PlayerRun.Run("key Home", "wait 0.05", "key RightArrow", "wait 0.05", "key End shift", "wait 0.05");
            Assert.Equal(new[] { "b", "c", "d" }, Selected());
            PlayerRun.Run("key Delete", "wait 0.2");
            Assert.Equal(new[] { "a" }, Names());
            Assert.Equal("a", Current());
            // With only a left, ctrl+A selects just that one.
            PlayerRun.Run("key A ctrl", "wait 0.05");
            Assert.Equal(new[] { "a" }, Selected());
        }
    }

    [Fact]
    public void DraggingMovesTheSelectedThumbnailsAndResetsTheSortMarks()
    {
        using (Gallery())
        {
            PlayerRun.Run("click nameAscButton", "wait 0.1");
            Assert.True(Engine.FindByPath("UI/nameAscCheck").activeSelf);
            PlayerRun.Run("drag Thumbnail(Clone)#1 250 0", "wait 0.1");
            // Dragging a 250 px to the right puts it after c.
            Assert.Equal(new[] { "b", "c", "a", "d" }, Names());
            Assert.False(Engine.FindByPath("UI/nameAscCheck").activeSelf);
            // After the move the title ends with an asterisk.
            Assert.EndsWith("*", PlayerRun.Ui<TextMeshProUGUI>("UI/titleTextMesh").text);
        }
    }

    [Fact]
    public void ClosingHandsTheSelectionOnAndAnEmptyTimelineShowsTheImportScreen()
    {
        using (Gallery())
        {
            PlayerRun.Run("click Thumbnail(Clone)#2", "click Thumbnail(Clone)#2/Close", "wait 0.1");
            Assert.Equal(new[] { "a", "c", "d" }, Names());
            // Closing the current item b makes the next item, c, current.
            Assert.Equal("c", Current());
            // The Status light switches a off, and closeInactiveImages then removes it.
            PlayerRun.Run("click Thumbnail(Clone)#1/Status", "wait 0.3", "click closeInactiveImages", "wait 0.1");
            Assert.Equal(new[] { "c", "d" }, Names());
            PlayerRun.Run("click closeAllImages", "wait 0.1");
            Assert.Empty(Items());
            Assert.True(Engine.FindByPath("UI/importScreen").activeSelf);
        }
    }

    [Fact]
    public void AnInactiveItemIsSavedAndComesBackInactive()
    {
        using (var run = Gallery())
        {
            // The panel's button acts on the current item, the status light on its own.
            PlayerRun.Run("click Thumbnail(Clone)#1", "click activateAndDeactivateButton", "wait 0.1", "click Thumbnail(Clone)#3/Status", "wait 0.1");
            // The panel button switched off a and the Status light switched off c; inactive
            // thumbnails are no longer interactable.
            Assert.Equal(new[] { false, true, false, true }, Items().Select(i => i.imageTimelineActive));
            Assert.Equal(new[] { false, true, false, true }, Items().Select(i => i.GetComponent<Button>().interactable));
            string project = Path.Combine(run.DataPath, "trip");
            // "choose" answers the save dialog with the path.
            PlayerRun.Run("call ProjectManager.SaveProject", "choose " + project, "wait 0.2", "call ProjectManager.CloseProject", "wait 0.1");
            PlayerRun.Run("call ProjectManager.OpenLastProject", "wait 0.5");
            Assert.Equal(new[] { false, true, false, true }, Items().Select(i => i.GetComponent<Button>().interactable));
            // After reopening, the first item that is still active, b, is current.
            Assert.Equal("b", Current());
        }
    }

    [Fact]
    public void SortingFollowsNameFileDateAndCaptureDate()
    {
        using (Gallery())
        {
            PlayerRun.Run("click nameDescButton", "wait 0.1");
            Assert.Equal(new[] { "d", "c", "b", "a" }, Names());
            Assert.True(Engine.FindByPath("UI/nameDescCheck").activeSelf);
            PlayerRun.Run("click dateDescButton", "wait 0.1");
            // c was written last, so file date descending puts it first.
            Assert.Equal("c", Names()[0]);
            Assert.False(Engine.FindByPath("UI/nameDescCheck").activeSelf);
            // Gives the second item a capture year before the sort by capture date runs.
            Items()[1].captureTimeYear = 1999;
            PlayerRun.Run("click captureDateAscButton", "wait 0.1");
            Assert.True(Engine.FindByPath("UI/captureDateAscCheck").activeSelf);
        }
    }

    [Fact]
    public void HoverShowsThePathAndAfterTheDelayTheInfoPanel()
    {
        using (Gallery())
        {
            PlayerRun.Run("hover Thumbnail(Clone)#2", "wait 0.2");
            // Hovering shows the full path at once, and the info panel waits for a delay of more
            // than 0.2 s.
            Assert.Equal(Items()[1].imageURL, PlayerRun.Ui<TMP_InputField>("UI/displayImageName").text);
            Assert.False(Engine.FindByPath("UI/hoverPanel").activeSelf);
            PlayerRun.Run("wait 1");
            Assert.True(Engine.FindByPath("UI/hoverPanel").activeSelf);
            // b's 80×60 size appears as its resolution.
            Assert.StartsWith("80 × 60px", PlayerRun.Ui<TextMeshProUGUI>("UI/hoverPanel/Resolution/Number").text);
            PlayerRun.Run("leave Thumbnail(Clone)#2");
            Assert.False(Engine.FindByPath("UI/hoverPanel").activeSelf);
            // An info button of the panel shows its own tooltip after the delay.
            PlayerRun.Run("hover imageFormatInfo", "wait 1.1");
            Assert.True(Engine.FindByPath("UI/imageFormatInfo/Tooltip").activeSelf);
            Assert.False(Engine.FindByPath("UI/hoverPanel").activeSelf);
            PlayerRun.Run("leave imageFormatInfo");
            Assert.False(Engine.FindByPath("UI/imageFormatInfo/Tooltip").activeSelf);
        }
    }

    [Fact]
    public void TheTimelineScrollsByArrowsAndAtItsEdgesWhileThumbnailsAreDragged()
    {
        using (var run = Gallery())
        {
            // Eight more small images make the timeline longer than its view, so it can scroll.
            PlayerRun.Run("drop " + string.Join(" ", Enumerable.Range(1, 8).Select(i => run.Image("more" + i + ".jpg", 8, 8))), "wait 0.5");
            var bar = PlayerRun.Ui<Scrollbar>("UI/timelineScroll");
            PlayerRun.Run("click Timeline/Arrows/Right", "click Timeline/Arrows/Right", "click Timeline/Arrows/Left");
            // Two steps right and one step left leave the bar somewhere between the ends.
            Assert.InRange(bar.value, 0.01f, 0.5f);
            float stepped = bar.value;
            // Dragged onto the right edge, the thumbnail scrolls the timeline; its scroll rect is held only while it is dragged.
            PlayerRun.Run("drag Thumbnail(Clone)#1 1170 0");
            float scrolled = bar.value;
            Assert.True(scrolled > stepped);
            // Once the drag is over, every thumbnail's ScrollRect is enabled again.
            Assert.All(Items(), i => Assert.True(i.GetComponent<ScrollRect>().enabled));
            PlayerRun.Run("wait 0.1");
            // Scrolling stops when the drag ends; the bar does not move during the wait.
            Assert.Equal(scrolled, bar.value);
        }
    }
}
