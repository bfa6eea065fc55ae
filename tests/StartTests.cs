/*
 * Starts the player and checks what it logs and shows at start, reading export toggles from
 * PlayerPrefs, and opening a project file passed as an argument. Prefs are written and saved
 * before run.Start, so the restarted program reads them. The last test runs the program as a
 * process and parses the text its show commands print.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheProgramStartsWholeAndLogsItsVersion()
    {
        // Each entry is the log type followed by the message, so "Log Version..." is a plain Log
        // entry.
        var log = new List<string>();
        using (var run = new PlayerRun(() => Application.logMessageReceived += (text, stack, type) => log.Add(type + " " + text)))
        {
            PlayerRun.Run("wait 0.1");
            Assert.Contains("Log Version: 1.0 12 2026-08-16", log);
            Assert.Contains("Log Garbage Collector is: Enabled", log);
            // Without a web server the version check at start fails, and says so.
            Assert.DoesNotContain(log, l => l.StartsWith("Exception") || l.StartsWith("Error") && !l.StartsWith("Error Version check request failed: "));
            Assert.Equal("Program 1.0", PlayerConsole.WindowTitle());
            Assert.Equal("Untitled.immerGallery", PlayerRun.Ui<TextMeshProUGUI>("UI/titleTextMesh").text);
            Assert.Contains("Program", PlayerRun.Ui<TextMeshProUGUI>("UI/aboutScreen/aboutImmerGeneratorText").text);
            // The header's menu titles must appear in this order.
            Assert.Equal(new[] { "File", "Tools", "Help" }, Engine.FindByPath("UI/header").GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text));
        }
    }

    [Fact]
    public void ExportTogglesComeFromThePlayerPrefs()
    {
        using (var run = new PlayerRun())
        {
            PlayerPrefs.SetInt("DeletePreviousExports", 1);
            PlayerPrefs.SetInt("RenameImages", 0);
            PlayerPrefs.Save();
            run.Start();
            Assert.True(PlayerRun.Ui<Toggle>("UI/deletionToggle").isOn);
            Assert.False(PlayerRun.Ui<Toggle>("UI/renameToggle").isOn);
        }
    }

    [Fact]
    public void AProjectFileArgumentOpensThatProject()
    {
        using (var run = new PlayerRun())
        {
            string a = run.Image("a.jpg", 64, 48), b = run.Image("b.png", 32, 20);
            string project = Path.Combine(run.DataPath, "trip.immerGallery");
            // The project file holds a comment line and then one image path per line.
            File.WriteAllText(project, "// project\n" + a + "\n" + b + "\n");
            string output = run.Process(new[] { project }, "wait 1", "show timelineContent", "show titleTextMesh", "show displayImageName");
            Assert.Contains("UI/titleTextMesh: trip.immerGallery", output);
            Assert.Contains("UI/displayImageName: " + a, output);
            // Each loaded image shows up as one Thumbnail(Clone) child in the printed timeline.
            Assert.Equal(2, output.Split('\n').Count(l => l.Trim() == "child Thumbnail(Clone)"));
            // Opening a project records its path in the prefs as the last project.
            Assert.Contains("lastProjectFilenameAndPath\tstring\t" + project, File.ReadAllText(Path.Combine(run.DataPath, "PlayerPrefs.txt")));
        }
    }
}
