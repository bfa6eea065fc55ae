/*
 * Runs the main scene in PlayerRun against a python3 web server that serves and stores files in a
 * temp folder, with PLAYER_WEB_ROOT pointed at it. This checks the new-version pop-up, the bug
 * report upload, the gallery submission, the web-page buttons, the debug panel and the idle frame
 * rate. Setting changes an environment variable for one block and puts the old value back, and
 * ClosedRoot supplies an address with nothing listening, to take the scene offline. Until steps
 * frames until the scene reaches a state, and Posts reads back each stored POST as a folder with
 * one file per field.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Online and help and the idle frame rate through the main scene, with the web host stand-in on a
/// free loopback port; then the rules they rest on: the version comparison and the gallery form's checks.
/// </summary>
public class OnlineTests
{
    /// <summary>
    /// Path of the upload script on the web host; its POSTs are stored under this path plus .posts.
    /// </summary>
    const string Upload = "upload.example/upload_log.php";

    /// <summary>
    /// CallerFilePath fills in this source file's path at compile time, so Here is the tests folder
    /// and the server script is found relative to it.
    /// </summary>
    static string Here([CallerFilePath] string here = "") => Path.GetDirectoryName(here);
    /// <summary>
    /// Returns the label's text when a TMP_Text is present, otherwise the TMP_InputField's text.
    /// </summary>
    static string Text(string name) => Engine.FindByPath(name).GetComponent<TMP_Text>()?.text ?? Engine.FindByPath(name).GetComponent<TMP_InputField>().text;
    static bool Active(string name) => Engine.FindByPath(name).activeSelf;

    /// <summary>Runs frames until the condition holds (at most ten seconds).</summary>
    static void Until(Func<bool> condition)
    {
        var clock = Stopwatch.StartNew();
        while (!condition() && clock.Elapsed.TotalSeconds < 10) PlayerRun.Run("wait 0.05");
        Assert.True(condition());
    }

    /// <summary>A loopback address where nothing answers.</summary>
    static string ClosedRoot()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // Port 0 lets the system choose a free port; stopping the listener then leaves that port
        // closed, so requests to it are refused.
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return "http://127.0.0.1:" + port;
    }

    /// <summary>An environment setting for the length of a test.</summary>
    sealed class Setting : IDisposable
    {
        readonly string name, old;
        /// <summary>
        /// The old value is null when the variable was unset, and setting null in Dispose removes
        /// it again.
        /// </summary>
        public Setting(string name, string value) { this.name = name; old = Environment.GetEnvironmentVariable(name); Environment.SetEnvironmentVariable(name, value); }
        public void Dispose() => Environment.SetEnvironmentVariable(name, old);
    }

    /// <summary>stubs/webhost on a free loopback port over a temp folder, with PLAYER_WEB_ROOT pointing at it.</summary>
    sealed class WebHost : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "program-web-" + Guid.NewGuid().ToString("N"));
        readonly Process server;
        readonly Setting root;

        public WebHost()
        {
            Directory.CreateDirectory(Folder);
            // Script path and folder are quoted so either may contain spaces.
            var info = new ProcessStartInfo("python3", "\"" + Path.Combine(Here(), "..", "stubs", "webhost", "webhost.py") + "\" \"" + Folder + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            server = Process.Start(info);
            server.ErrorDataReceived += (s, e) => { };
            // Error output is read and discarded in the background so a full pipe cannot stall the
            // server.
            server.BeginErrorReadLine();
            // The server's first output line is WEBHOST followed by its address; ReadLine waits
            // for it, and the rest after the prefix becomes PLAYER_WEB_ROOT. If the process exits
            // first, ReadLine returns null and Substring throws.
            root = new Setting("PLAYER_WEB_ROOT", server.StandardOutput.ReadLine().Substring("WEBHOST ".Length));
        }

        public void Serve(string path, string text)
        {
            // Parent folders are created so nested paths, such as a host folder holding a page,
            // can be served.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Folder, path)));
            File.WriteAllText(Path.Combine(Folder, path), text);
        }

        /// <summary>The stored POSTs to a path, oldest first, each a folder of its fields.</summary>
        public string[] Posts(string path)
        {
            string folder = Path.Combine(Folder, path + ".posts");
            // Folders are sorted by their numeric names, because as strings 10 would come before
            // 2. With nothing posted the result is empty.
            return Directory.Exists(folder) ? Directory.GetDirectories(folder).OrderBy(d => int.Parse(Path.GetFileName(d))).ToArray() : new string[0];
        }

        public void Dispose()
        {
            root.Dispose();
            // Kill throws InvalidOperationException when the process has already exited; waiting
            // for exit before deleting keeps the server from writing into the folder being
            // removed.
            try { server.Kill(); } catch (InvalidOperationException) { }
            server.WaitForExit();
            Directory.Delete(Folder, true);
        }
    }

    static string Field(string post, string name) => File.ReadAllText(Path.Combine(post, name));

    // ---- one run each ----

    [Fact]
    public void H1_ANewerVersionOnTheServerShowsThePopupForTenSeconds()
    {
        using (var web = new WebHost())
        {
            // The page names 1.2 while the running version is 1.0, so the pop-up is expected.
            web.Serve("downloads.example/latest.html", "<p>Download immerGenerator 1.2 for Microsoft Windows</p>");
            using (new PlayerRun())
            {
                Until(() => Active("UI/newVersionPopUp"));
                Assert.Equal("There is a new version 1.2 of immerGenerator available. Your version is: 1.0. Download it at https://downloads.example/latest.html",
                    Text("UI/newVersionPopUp/versionText"));
                Assert.Contains("OpenURL: https://gallery-maker.example/generator.html", PlayerRun.Printed("click newVersionPopUp/downloadButton"));
                PlayerRun.Run("wait 9.5");
                Assert.True(Active("UI/newVersionPopUp"));
                // The pop-up is still shown after 9.5 s and gone 0.8 s later, which brackets the
                // ten seconds.
                PlayerRun.Run("wait 0.8");
                Assert.False(Active("UI/newVersionPopUp"));
            }
        }
    }

    [Fact]
    public void H2_ABugReportPostsTheMessageWithTheFullLogOnlyWhenOnlineAndOnceInItsCooldown()
    {
        using (var web = new WebHost())
        using (new PlayerRun())
        {
            var button = PlayerRun.Ui<Button>("UI/reportBugScreen/emailButton");
            PlayerRun.Run("type inputFieldName Ann", "type inputFieldEmail ann@example.com", "type inputFieldMessage \"The export stops\"");
            using (new Setting("PLAYER_WEB_ROOT", ClosedRoot()))
                PlayerRun.Run("call Screenshotter.sendEmail", "wait 0.3");
            Assert.Empty(web.Posts(Upload));
            Assert.True(button.interactable);
            Assert.True(PlayerRun.Ui<AudioSource>("UI/soundDenied").isPlaying);

            // This line must reach the uploaded message, which carries the full log.
            UnityEngine.Debug.Log("a line of the log");
            PlayerRun.Run("call Screenshotter.sendEmail");
            Until(() => Active("UI/reportBugScreen/successNotif"));
            Assert.True(PlayerRun.Ui<AudioSource>("UI/soundLogSent").isPlaying);
            string post = web.Posts(Upload).Single();
            Assert.Equal("Bug report", Field(post, "subject"));
            string message = Field(post, "message");
            Assert.StartsWith("Company: DefaultCompany\nProduct: Program\nVersion: 1.0 12 2026-08-16\n", message);
            Assert.Contains("EMAIL ==============================\nSender name: Ann\nSender email address: ann@example.com\nMessage: The export stops\n\n", message);
            Assert.Contains("a line of the log", message);
            // _request holds the request line, so this checks the path and its token query.
            Assert.Contains("POST /" + Upload + "?token=YOUR_SECRET_TOKEN", Field(post, "_request"));
            // After a successful send the button is disabled for the cooldown, and a third call
            // within it stores no second POST.
            Assert.False(button.interactable);

            PlayerRun.Run("call Screenshotter.sendEmail", "wait 0.3");
            Assert.Single(web.Posts(Upload));
        }
    }

    [Fact]
    public void H3_AfterAnExportTheGalleryIsSentFromThePrefilledDialogAndAnErrorLetsItBeSentAgain()
    {
        using (var web = new WebHost())
        using (var run = new PlayerRun())
        {
            var button = PlayerRun.Ui<Button>("UI/sendGalleryDialogue/emailButton");
            // The image drop, the export with sendGalleryToggle on and the folder choice are what
            // open the prefilled send dialog.
            PlayerRun.Run("type UI/Settings/userNameInputField Ann", "type emailInputField ann@example.com", "drop " + run.Image("beach.jpg", 16, 8), "wait 0.5",
                "set sendGalleryToggle true", "call ProjectManager.ExportProjectToPC", "choose " + Path.Combine(run.DataPath, "pc", "Beaches"), "wait 0.3");
            Assert.True(Active("UI/sendGalleryDialogue"));
            // The author field starts from the user name.
            Assert.Equal(new[] { "Ann", "ann@example.com", "Ann" }, new[] { "sendGalleryNameInputField", "sendGalleryEmailInputField", "sendGalleryAuthorInputField" }.Select(f => Text("UI/" + f)));

            PlayerRun.Run("type sendGalleryAuthorInputField \"Ann & Bo\"", "type galleryTitle Beaches",
                "type galleryURL \"https://www.dropbox.com/scl/fi/x1/beaches.zip?rlkey=k2&dl=0\"", "set acceptTermsAndConditions true");
            // A plain file where the upload host's folder would go keeps the server from storing
            // the POST, so the send ends in the error message.
            File.WriteAllText(Path.Combine(web.Folder, "upload.example"), "a file where the upload folder would go");
            PlayerRun.Run("call GallerySubmitter.SendEmail");
            Until(() => Active("UI/errorMessage"));
            Assert.True(button.interactable);
            Assert.False(Active("UI/successMessage"));

            File.Delete(Path.Combine(web.Folder, "upload.example"));
            // With the file gone, a second send after the error succeeds.
            PlayerRun.Run("call GallerySubmitter.SendEmail");
            Until(() => Active("UI/successMessage"));
            Assert.False(Active("UI/errorMessage"));
            Assert.False(button.interactable);
            string post = web.Posts(Upload).Single();
            Assert.Equal("Gallery submission \"Beaches\"", Field(post, "subject"));
            // The link was typed with dl=0 and arrives with dl=1.
            Assert.StartsWith("Ann would like to submit their gallery for publishing!\nE-Mail: ann@example.com\n Gallery Author: Ann & Bo\n Gallery Title: Beaches\n "
                + "Gallery URL: https://www.dropbox.com/scl/fi/x1/beaches.zip?rlkey=k2&dl=1\n Date and time: ", Field(post, "message"));
            // The sent name, email and author are kept in PlayerPrefs.
            Assert.Equal(new[] { "Ann", "ann@example.com", "Ann & Bo" }, new[] { "name", "email", "author" }.Select(k => PlayerPrefs.GetString(k)));
        }
    }

    [Fact]
    public void H4_TheWebPageButtonsOpenTheirPages()
    {
        using (new PlayerRun())
        {
            // The download page's button is in the new-version pop-up.
            string printed = PlayerRun.Printed("click menuBarItemTemplate(Clone)#2", "click \"immerConverter for 3D Canon...\"", "click dualFisheyeScreen/nallicButton",
                "click menuBarItemTemplate(Clone)#2", "click \"Android Debug Bridge (ADB)...\"", "click adbDialogue/adbWebsiteButton",
                "click dualFisheyeScreen/stereoAutoAlignButton", "click menuBarItemTemplate(Clone)#3", "click \"About immerGenerator...\"", "click aboutScreen/websiteButton");
            // Only OpenURL lines are kept; Substring(9) drops the nine characters of that prefix
            // and TrimEnd strips a carriage return left by Windows line endings.
            Assert.Equal(new[] { "https://vr-tools.example/convert_VR180", "https://androidmtk.com/download-minimal-adb-and-fastboot-tool",
                "https://stereo-tools.example/stereoautoalign/index_wine.html", "https://gallery-maker.example" },
                printed.Split('\n').Where(l => l.StartsWith("OpenURL: ")).Select(l => l.Substring(9).TrimEnd('\r')));
        }
    }

    [Fact]
    public void H5_TheLogoOpensTheDebugPanelFromItsFourthPressWhileTheNameHoldsTheWord()
    {
        PlayerRun run = null;
        // The run is built inside Printed so its start-up output, where the debugger reports
        // ready, is captured; using then disposes it.
        Assert.Contains("SRDEBUGGER ready", PlayerRun.Printed(() => run = new PlayerRun()));
        using (run)
        {
            // Three presses with the word in the name, then a fourth after the name changes, show
            // no panel, so the name is checked at each press.
            Assert.DoesNotContain("debug panel shown", PlayerRun.Printed("type inputFieldName \"Team CaldeVel\"", "click logo",
                "click logo", "click logo", "type inputFieldName Ann", "click logo"));
            // The lower-case word on the fifth press opens the panel, so the name check ignores
            // case.
            Assert.Contains("SRDEBUGGER debug panel shown", PlayerRun.Printed("type inputFieldName \"team caldevel\"", "click logo"));
        }
    }

    [Fact]
    public void A5_IdleOrUnfocusedLowersTheFrameRateButNotWhileAFileDialogIsOpen()
    {
        // Compares target frame rate, vSync count and render interval as one tuple, so a failure
        // shows all three.
        void Rate(int target, int vSync, int interval) =>
            Assert.Equal((target, vSync, interval), (Application.targetFrameRate, QualitySettings.vSyncCount, OnDemandRendering.renderFrameInterval));
        using (new PlayerRun())
        {
            try
            {
                Rate(-1, 1, 1);
                PlayerRun.Run("wait 9.5");
                Rate(-1, 1, 1);
                PlayerRun.Run("wait 0.7");
                // About ten seconds without input drops to 30 fps with vSync off and every third
                // frame rendered; a key press restores the full rate.
                Rate(30, 0, 3);
                PlayerRun.Run("key Space");
                Rate(-1, 1, 1);
                Application.SetFocus(false);
                PlayerRun.Run("wait 0.05");
                // Losing focus sets 20 fps and an interval of 4.
                Rate(20, 0, 4);
                Application.SetFocus(true);
                PlayerRun.Run("call FileDialogAsync.OpenFiles");
                Application.SetFocus(false);
                PlayerRun.Run("wait 0.05");
                // While the file dialog is open, losing focus keeps the full rate; cancelling it
                // lets the unfocused rate apply.
                Rate(-1, 1, 1);
                PlayerRun.Run("cancel");
                Rate(20, 0, 4);
            }
            finally { Application.SetFocus(true); }
        }
    }

    // ---- The rules these rest on ----

    [Fact]
    public void VersionsCompareSegmentBySegmentAndOnlyANewerOneShowsThePopup()
    {
        using (var web = new WebHost())
        using (var run = new PlayerRun())
        {
            var checker = UnityEngine.Object.FindObjectOfType<VersionChecker>();
            // IsVersionGreater is private and is called by reflection.
            var greater = typeof(VersionChecker).GetMethod("IsVersionGreater", BindingFlags.Instance | BindingFlags.NonPublic);
            // Segments compare as numbers: 1.10 beats 1.9, a longer version beats its own prefix,
            // and 1.2 does not beat 1.2.0.
            foreach (var (left, right, newer) in new[] { ("1.10", "1.9", true), ("1.2.1", "1.2", true), ("2", "1.99", true),
                ("1.2", "1.2.0", false), ("1.9", "1.10", false), ("1.0", "1.0", false) })
                Assert.Equal(newer, (bool)greater.Invoke(checker, new object[] { left, right }));

            // An equal version on the page: the pop-up stays hidden and the checker stops.
            web.Serve("downloads.example/latest.html", "<p>Download immerGenerator 1.0.0 for Microsoft Windows</p>");
            // The run is started again so the checker reads the page just served.
            run.Start();
            Until(() => !UnityEngine.Object.FindObjectOfType<VersionChecker>().enabled);
            Assert.False(Active("UI/newVersionPopUp"));

            // No server: the failed request is logged.
            using (new Setting("PLAYER_WEB_ROOT", ClosedRoot()))
            {
                var output = new StringWriter();
                var console = Console.Out;
                Console.SetOut(output);
                // Console output is captured to find the logged failure and is restored in
                // finally.
                try { run.Start(); Until(() => output.ToString().Contains("Version check request failed: ")); } finally { Console.SetOut(console); }
                Assert.False(Active("UI/newVersionPopUp"));
            }
        }
    }

    [Fact]
    public void TheGalleryFormNeedsItsFieldsAValidEmailAFileLinkAndTheTerms()
    {
        using (var web = new WebHost())
        using (new PlayerRun())
        {
            var submitter = UnityEngine.Object.FindObjectOfType<GallerySubmitter>();
            // The cases require exactly one @, no spaces, and a dotted domain whose last part has
            // at least two letters.
            foreach (var good in new[] { "ann@example.com", "ann.lee-bo@mail.example.co.uk", "ann+gallery@example.com", "ann@studio.photography" })
                Assert.True(submitter.IsValidEmail(good), good);
            foreach (var bad in new[] { "ann", "ann@", "@example.com", "ann@example", "ann @example.com", "ann@example.c", "ann@@example.com" })
                Assert.False(submitter.IsValidEmail(bad), bad);

            // Each check shows its own message and stops the sending.
            string Stops(params string[] commands)
            {
                PlayerRun.Run(commands.Concat(new[] { "call GallerySubmitter.SendEmail", "wait 0.2" }).ToArray());
                // Single also checks that exactly one of the five messages is showing.
                return new[] { "incompleteSubmissionMessage", "dropboxFolderWarning", "acceptTermsMessage", "successMessage", "errorMessage" }.Single(m => Active("UI/" + m));
            }
            // All fields are filled but the email has no top-level domain, so the form counts as
            // incomplete.
            Assert.Equal("incompleteSubmissionMessage", Stops("type sendGalleryNameInputField Ann", "type sendGalleryEmailInputField ann@example",
                "type sendGalleryAuthorInputField Ann", "type galleryTitle Beaches", "type galleryURL https://www.dropbox.com/scl/fi/x1/beaches.zip"));
            // A folder link is caught even with mixed-case host and path.
            Assert.Equal("dropboxFolderWarning", Stops("type sendGalleryEmailInputField ann@example.com", "type galleryURL https://www.DropBox.com/scl/FO/x1/beaches"));
            // Earlier fields carry over, so with a file link the terms toggle is the only check
            // left.
            Assert.Equal("acceptTermsMessage", Stops("type galleryURL https://www.dropbox.com/scl/fi/x1/beaches.zip"));
            // None of the stopped sends reached the server.
            Assert.Empty(web.Posts(Upload));
        }
    }
}
