/*
 * Exercises project handling through the player console: menu rows, importing by dialog and by
 * drop, saving, reopening, closing, unsaved-change prompts, missing files and undecodable images.
 * Timeline lists the imageURL of each item under timelineContent in child order, so the assertions
 * on it check import order. Title reads the title text, where a trailing asterisk marks unsaved
 * changes. Dialog answers are queued with choose, before or after the call that opens the dialog.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class ProjectTests
{
    static string[] Timeline() =>
        Engine.FindByPath("UI/timelineContent").GetComponentsInChildren<ImageDrariTec>().Select(t => t.imageURL).ToArray();
    static bool Active(string path) => Engine.FindByPath(path).activeSelf;
    static string Title() => PlayerRun.Ui<TextMeshProUGUI>("UI/titleTextMesh").text;

    /// <summary>
    /// Row #3 of the menu bar opens a menu, and clicking its About entry shows the about screen.
    /// </summary>
    [Fact]
    public void AMenuRowReachesTheMenuHandler()
    {
        using (new PlayerRun())
        {
            Assert.False(Active("UI/aboutScreen"));
            PlayerRun.Run("click menuBarItemTemplate(Clone)#3", "click \"About immerGenerator...\"");
            Assert.True(Active("UI/aboutScreen"));
            Assert.True(Engine.FindByPath("UI/aboutScreen/aboutImmerGeneratorText").activeInHierarchy);
            // The entry can no longer be found by name afterwards, so the menu closed.
            Assert.Null(Engine.FindByPath("About immerGenerator..."));
        }
    }

    [Fact]
    public void ImportedFilesBecomeThumbnailsInOrderAndAfterTheSelection()
    {
        using (var run = new PlayerRun())
        {
            string a = run.Image("a.jpg", 40, 30), b = run.Image("b.png", 20, 10), c = run.Image("c.jpg", 30, 30);
            // Files keep the order in which they were picked, b then a. The first becomes the
            // shown item and the title gains an asterisk.
            PlayerRun.Run("call FileDialogAsync.OpenFiles", "choose " + b + "|" + a, "wait 0.3");
            Assert.Equal(new[] { b, a }, Timeline());
            Assert.Equal("Untitled.immerGallery*", Title());
            Assert.False(Active("UI/importScreen"));
            Assert.Equal(b, LocalGallery.currentImageDrariTec.imageURL);
            // Import after selection inserts c right after the shown b instead of at the end.
            PlayerRun.Run("click menuBarItemTemplate(Clone)#1", "click \"Import media after selection...\"", "choose " + c, "wait 0.3");
            Assert.Equal(new[] { b, c, a }, Timeline());
            // A single sound chosen in the media dialog imports nothing, and the dialog opens again.
            string sound = Path.Combine(run.DataPath, "s.mp3");
            PlayerRun.Run("click menuBarItemTemplate(Clone)#1", "click \"Import media...\"", "choose " + sound, "wait 0.3");
            Assert.Equal(new[] { b, c, a }, Timeline());
            // Printed captures the console output during a cancelled reopen of the dialog.
            Assert.Contains("DIALOG open: Open files", PlayerRun.Printed("click menuBarItemTemplate(Clone)#1", "click \"Import media...\"", "cancel"));
        }
    }

    [Fact]
    public void SaveWritesTheProjectFileAndOneSidecarPerItem()
    {
        using (var run = new PlayerRun())
        {
            string a = run.Image("a.jpg", 40, 30), b = run.Image("b.png", 20, 10);
            string project = Path.Combine(run.DataPath, "out", "trip");
            PlayerRun.Run("drop " + a + " " + b, "wait 0.3", "call ProjectManager.SaveProject", "choose " + project, "wait 0.3");
            // The project file is a comment line followed by one media path per line, in timeline
            // order.
            var lines = File.ReadAllLines(project + ".immerGallery");
            Assert.StartsWith("//", lines[0]);
            Assert.Equal(new[] { a, b }, lines.Skip(1));
            // The sidecars go into a folder named after the project without extension, one per
            // item.
            Assert.Equal(2, Directory.GetFiles(project, "*.caldeVel").Length);
            Assert.Equal("trip.immerGallery", Title());
            // After saving, both the title and the window title lose the asterisk.
            Assert.Equal("Program 1.0", PlayerConsole.WindowTitle());
        }
    }

    [Fact]
    public void OpeningLoadsTheSidecarsAndClosingEmptiesTheTimeline()
    {
        using (var run = new PlayerRun())
        {
            string a = run.Image("a.jpg", 40, 30);
            string project = Path.Combine(run.DataPath, "trip");
            PlayerRun.Run("drop " + a, "wait 0.3", "type nameInputField Sunset", "call ProjectManager.SaveProject", "choose " + project, "wait 0.3");
            // Closing empties the timeline. openLastProjectButton reopens the saved project, and
            // the sidecar restores the name.
            PlayerRun.Run("call ProjectManager.RequestCloseProject", "wait 0.1");
            Assert.Empty(Timeline());
            PlayerRun.Run("click openLastProjectButton", "wait 0.3");
            Assert.Equal(new[] { a }, Timeline());
            Assert.Equal("Sunset", LocalGallery.currentImageDrariTec.imageName);
            Assert.Equal("trip.immerGallery", Title());
            // Here the file is chosen before the open request. The opened path is remembered in
            // PlayerPrefs as the last project.
            PlayerRun.Run("choose " + project + ".immerGallery", "call ProjectManager.RequestOpenProject", "wait 0.3");
            Assert.Equal(new[] { a }, Timeline());
            Assert.Equal(project + ".immerGallery", PlayerPrefs.GetString("lastProjectFilenameAndPath"));
        }
    }

    [Fact]
    public void EditsAfterReopeningAProjectAreUnsavedChanges()
    {
        using (var run = new PlayerRun())
        {
            string project = Path.Combine(run.DataPath, "trip");
            PlayerRun.Run("drop " + run.Image("a.jpg", 40, 30) + " " + run.Image("b.png", 20, 10), "wait 0.3", "call ProjectManager.SaveProject", "choose " + project, "wait 0.3");
            // An edit after reopening brings the asterisk back to the title.
            PlayerRun.Run("click openLastProjectButton", "wait 0.5", "type nameInputField Edited");
            Assert.Equal("trip.immerGallery*", Title());
        }
    }

    [Fact]
    public void UnsavedChangesAskBeforeANewProject()
    {
        using (var run = new PlayerRun())
        {
            // With unsaved changes, a new-project request shows the dialog and leaves the timeline
            // as it is until DontSave.
            PlayerRun.Run("drop " + run.Image("a.jpg", 40, 30), "wait 0.3", "call ProjectManager.RequestNewProject");
            Assert.True(Active("UI/saveBeforeNewProjectDialogue"));
            Assert.Single(Timeline());
            PlayerRun.Run("click saveBeforeNewProjectDialogue/DontSave", "wait 0.1");
            Assert.Empty(Timeline());
            Assert.Equal("Untitled.immerGallery", Title());
        }
    }

    [Fact]
    public void QuittingWithUnsavedChangesAsksFirst()
    {
        using (var run = new PlayerRun())
        {
            PlayerRun.Run("drop " + run.Image("a.jpg", 40, 30), "wait 0.3");
            Assert.Equal("*Program 1.0", PlayerConsole.WindowTitle());
            // Quitting with unsaved changes shows the dialog instead. Only DontSave sets
            // QuitRequested.
            PlayerRun.Run("quit");
            Assert.False(Engine.QuitRequested);
            Assert.True(Active("UI/saveBeforeClosingDialogue"));
            PlayerRun.Run("click saveBeforeClosingDialogue/DontSave");
            Assert.True(Engine.QuitRequested);
        }
    }

    [Fact]
    public void AMissingFileCanBeRemovedOrTheOpeningCancelled()
    {
        using (var run = new PlayerRun())
        {
            string a = run.Image("a.jpg", 40, 30), b = run.Image("b.png", 20, 10), missing = Path.Combine(run.DataPath, "gone.jpg");
            string project = Path.Combine(run.DataPath, "trip.immerGallery");
            // The project lists a missing file between two existing ones.
            File.WriteAllText(project, "// project\n" + a + "\n" + missing + "\n" + b + "\n");
            PlayerRun.Run("choose " + project, "call ProjectManager.OpenProject", "wait 0.1");
            Assert.True(Active("UI/fileNotFoundScreen"));
            Assert.Contains(missing, PlayerRun.Ui<TextMeshProUGUI>("UI/fileNotFoundText").text);
            // Remove drops only the missing entry and keeps the others in order.
            PlayerRun.Run("click fileNotFoundScreen/Remove", "wait 0.3");
            Assert.Equal(new[] { a, b }, Timeline());
            // Cancel abandons the whole opening, leaving an empty timeline and a hidden screen.
            PlayerRun.Run("call ProjectManager.CloseProject", "choose " + project, "call ProjectManager.OpenProject", "click fileNotFoundScreen/Cancel", "wait 0.1");
            Assert.Empty(Timeline());
            Assert.False(Active("UI/fileNotFoundScreen"));
        }
    }

    [Fact]
    public void DroppedMediaComeInNaturalOrderAndADroppedProjectAsksToSaveFirst()
    {
        using (var run = new PlayerRun())
        {
            string i10 = run.Image("img10.jpg", 8, 8), i2 = run.Image("img2.jpg", 8, 8), txt = Path.Combine(run.DataPath, "notes.txt");
            string project = Path.Combine(run.DataPath, "other.immerGallery");
            File.WriteAllText(project, "// project\n" + i2 + "\n");
            // The text file adds no item, and the images arrive in natural order, img2 before
            // img10, not in drop order.
            PlayerRun.Run("drop " + i10 + " " + txt + " " + i2, "wait 0.3");
            Assert.Equal(new[] { i2, i10 }, Timeline());
            // Dropping a project file while there are unsaved changes asks first. DontSave then
            // opens that project in place of the current timeline.
            PlayerRun.Run("drop " + project, "wait 0.1");
            Assert.True(Active("UI/saveBeforeDragOpenOtherProjectDialogue"));
            PlayerRun.Run("click saveBeforeDragOpenOtherProjectDialogue/DontSave", "wait 0.3");
            Assert.Equal(new[] { i2 }, Timeline());
            Assert.Equal("other.immerGallery", Title());
        }
    }

    [Fact]
    public void AFileThatFailsToDecodeKeepsThePlaceholderAndShowsTheImportWarning()
    {
        using (var run = new PlayerRun())
        {
            string good = run.Image("good.jpg", 40, 30), bad = Path.Combine(run.DataPath, "bad.jpg");
            File.WriteAllText(bad, "not a picture");
            PlayerRun.Run("drop " + bad + " " + good, "wait 0.5");
            var thumbs = Engine.FindByPath("UI/timelineContent").GetComponentsInChildren<UnityEngine.UI.Button>().Where(b => b.name == "Thumbnail(Clone)").ToArray();
            // The undecodable file keeps a non-interactable thumbnail with a placeholder image 2
            // pixels wide. The good image becomes the shown item, and the import warning appears.
            Assert.Equal(new[] { false, true }, thumbs.Select(b => b.interactable));
            Assert.Equal(2, thumbs[0].GetComponent<ImageDrariTec>().image.width);
            Assert.Equal(good, LocalGallery.currentImageDrariTec.imageURL);
            Assert.True(Active("UI/importWarningScreen"));
        }
    }
}
