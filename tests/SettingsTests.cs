/*
 * Checks that settings typed into the UI are written to the PlayerPrefs file and read back after a
 * restart, and when a name change is written. Each run's prefs live under its DataPath, and
 * run.Start restarts the program on that same data.
 */
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void ToggleAndNameSurviveARestart()
    {
        using (var run = new PlayerRun())
        {
            PlayerRun.Run("call GlobalConfig.setIncludeZipFiles true", "type UI/Settings/userNameInputField Alice", "quit");
            // A true toggle is stored as an int of 1, one tab-separated name, type and value per
            // line.
            Assert.Contains("IncludeZipFiles\tint\t1", File.ReadAllText(Path.Combine(run.DataPath, "PlayerPrefs.txt")));
            run.Start();
            Assert.Equal("Alice", PlayerRun.Ui<TMP_InputField>("UI/Settings/userNameInputField").text);
            // The restored name also fills the gallery author field.
            Assert.Equal("Alice", PlayerRun.Ui<TMP_InputField>("UI/sendGalleryAuthorInputField").text);
        }
    }

    [Fact]
    public void OnlyATrimmedChangeOfTheNameIsSaved()
    {
        using (var run = new PlayerRun())
        {
            PlayerRun.Run("type UI/Settings/userNameInputField Bob");
            PlayerPrefs.SetString("name", "changed elsewhere");
            // The padded text trims to the name already typed, so nothing is saved and the change
            // made elsewhere stays.
            PlayerRun.Run("type UI/Settings/userNameInputField \"  Bob \"");
            Assert.Equal("changed elsewhere", PlayerPrefs.GetString("name"));
        }
    }

    [Fact]
    public void ASavedEmptyMarkerIsNotRestored()
    {
        using (var run = new PlayerRun())
        {
            PlayerPrefs.SetString("email", "empty");
            PlayerPrefs.SetString("author", "Carol");
            PlayerPrefs.SetString("name", "Dan");
            PlayerPrefs.Save();
            run.Start();
            // The stored value "empty" counts as a marker for no email, so the field stays blank.
            Assert.Equal("", PlayerRun.Ui<TMP_InputField>("UI/emailInputField").text);
            // With both present, the author field takes the stored author and not the name.
            Assert.Equal("Carol", PlayerRun.Ui<TMP_InputField>("UI/sendGalleryAuthorInputField").text);
        }
    }
}
