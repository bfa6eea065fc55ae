/*
 * Drives the player through PlayerRun to check the on-screen debug log, how it cuts long lines,
 * the minimum window size and the window buttons. Each test opens a run in a using block, so the
 * run is disposed when the test ends. Inside it the test sends console commands and then reads UI
 * text or Screen state.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class ScreenAndLogTests
{
    [Fact]
    public void LogLinesShowOnScreenAndTheFullLogKeepsThemAll()
    {
        using (new PlayerRun())
        {
            // Forty lines are more than the screen log shows. The early lines must leave the
            // screen, while fullLog still keeps every one.
            for (int i = 0; i < 40; i++) Debug.Log("line " + i);
            PlayerRun.Run("wait 0.1");
            var text = PlayerRun.Ui<TextMeshProUGUI>("UI/DebugLog").text;
            Assert.Contains("[Log] : line 39", text);
            Assert.DoesNotContain("line 5\n", text + "\n");
            Assert.Contains("line 0", Object.FindObjectOfType<DebugLogToScreen>().fullLog.ToString());
        }
    }

    [Fact]
    public void ALongLogLineIsCutInto290CharacterPieces()
    {
        using (new PlayerRun())
        {
            Debug.Log(new string('x', 700));
            PlayerRun.Run("wait 0.1");
            var pieces = PlayerRun.Ui<TextMeshProUGUI>("UI/DebugLog").text.Split('\n').Where(l => l.Contains("xxx")).ToArray();
            // The three counts add up to 700: a first piece of 280, a full piece of 290 and the
            // 130 left over.
            Assert.Equal(new[] { 280, 290, 130 }, pieces.Select(p => p.Count(c => c == 'x')).ToArray());
        }
    }

    [Fact]
    public void ATooSmallWindowIsSetBackToTheMinimum()
    {
        using (new PlayerRun())
        {
            PlayerRun.Run("window 1000 600", "wait 0.1");
            Assert.Equal(1280, Screen.width);
            Assert.Equal(720, Screen.height);
            // The debug text reports the height that was asked for, before it was raised to the
            // minimum.
            Assert.Contains("Screen height before change: 600", PlayerRun.Ui<TextMeshProUGUI>("UI/debugTextMesh").text);
        }
    }

    [Fact]
    public void TheWindowButtonsToggleFullScreenRestoringTheWindowedSizeAndClose()
    {
        using (new PlayerRun())
        {
            PlayerRun.Run("window 1500 900", "wait 0.05", "click windowButtons/toggleWindowModeButton");
            Assert.True(Screen.fullScreen);
            Assert.Equal(Screen.currentResolution.width, Screen.width);
            PlayerRun.Run("click windowButtons/toggleWindowModeButton");
            Assert.False(Screen.fullScreen);
            // Leaving full screen brings back the windowed size that was set before.
            Assert.Equal(1500, Screen.width);
            Assert.Equal(900, Screen.height);
            PlayerRun.Run("click windowButtons/closeWindowButton");
            Assert.True(Engine.QuitRequested);
        }
    }
}
