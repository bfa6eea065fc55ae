/*
 * Drives exports through scripted UI commands in a PlayerRun and checks the files written, the zip
 * entries, the on-screen texts and the output captured by PlayerRun.Printed. The Files and Entries
 * helpers both give relative paths with forward slashes, sorted ordinally, so a folder listing and
 * a zip listing compare directly as arrays. Setting swaps an environment variable and puts the old
 * value back on Dispose, so the nesting of using blocks decides what each run sees. The later
 * tests pin the naming rules, the refusal of zip entries that escape their target and the CSV
 * merge.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zip = ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Exports through the main scene: the project folder, a PC folder, Dropbox, the Quest over the adb
/// stand-in, the CSV form and the zip extraction calls; then the rules they rest on.
/// </summary>
public class ExportTests
{
    /// <summary>
    /// CallerFilePath gives this source file's path at compile time, so Here is the tests source
    /// folder and not the build output.
    /// </summary>
    static string Here([CallerFilePath] string here = "") => Path.GetDirectoryName(here);
    /// <summary>
    /// The adb executable kept beside the tests, resolved from this source folder.
    /// </summary>
    static readonly string Adb = Path.Combine(Here(), "..", "stubs", "adb", "adb.exe");

    /// <summary>
    /// Reads a label when the object has one and otherwise falls back to its input field.
    /// </summary>
    static string Text(string name) => Engine.FindByPath(name).GetComponent<TextMeshProUGUI>()?.text ?? Engine.FindByPath(name).GetComponent<TMP_InputField>().text;
    static bool Active(string name) => Engine.FindByPath(name).activeSelf;
    /// <summary>The files under a folder, relative and with forward slashes, sorted.</summary>
    static string[] Files(string folder) =>
        Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(f => f.Substring(folder.Length + 1).Replace('\\', '/')).OrderBy(f => f, StringComparer.Ordinal).ToArray();
    static string[] Entries(string zip)
    {
        // Directory entries are skipped through IsFile, so only files are compared.
        using (var archive = new Zip.ZipFile(zip))
            return archive.Cast<Zip.ZipEntry>().Where(e => e.IsFile).Select(e => e.Name).OrderBy(f => f, StringComparer.Ordinal).ToArray();
    }

    /// <summary>A zip of text entries (each holds its name), with a password when one is given.</summary>
    static void WriteZip(string path, string password, params string[] names)
    {
        // A null password writes plain entries, and any other value encrypts them.
        using (var zip = new Zip.ZipOutputStream(File.Create(path)) { Password = password })
            foreach (var name in names)
            {
                zip.PutNextEntry(new Zip.ZipEntry(name));
                // Each entry's content is its own name in UTF-8, so an extracted file can be
                // checked by reading it back, as the check on c.txt in the G6 test does.
                var bytes = System.Text.Encoding.UTF8.GetBytes(name);
                zip.Write(bytes, 0, bytes.Length);
            }
    }

    static string Wav(PlayerRun run, string name)
    {
        string path = Path.Combine(run.DataPath, name);
        using (var w = new BinaryWriter(File.Create(path)))
        {
            // BinaryWriter writes char arrays through its UTF-8 encoding, so these ASCII tags take
            // one byte per character.
            w.Write("RIFF".ToCharArray()); w.Write(36 + 800); w.Write("WAVEfmt ".ToCharArray());
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
            // The 800 zero bytes are 400 silent mono 16-bit frames, or 0.05 seconds at 8000 Hz.
            w.Write("data".ToCharArray()); w.Write(800); w.Write(new byte[800]);
        }
        return path;
    }

    /// <summary>An environment setting for the length of a test.</summary>
    sealed class Setting : IDisposable
    {
        readonly string name, old;
        /// <summary>
        /// The old value is null when the variable was unset. Dispose then passes null back, which
        /// removes the variable.
        /// </summary>
        public Setting(string name, string value) { this.name = name; old = Environment.GetEnvironmentVariable(name); Environment.SetEnvironmentVariable(name, value); }
        public void Dispose() => Environment.SetEnvironmentVariable(name, old);
    }

    // ---- one run each ----

    [Fact]
    public void G1_ExportSavesFirstThenFillsTheDatedProjectFolder()
    {
        using (var run = new PlayerRun())
        {
            string beach = run.Image("beach.jpg", 40, 30), sunset = run.Image("sunset.png", 20, 10), wind = Wav(run, "wind.wav");
            string video = Path.Combine(run.DataPath, "quad.mp4"), project = Path.Combine(run.DataPath, "trip");
            File.Copy(Path.Combine(Here(), "data", "quad.mp4"), video);
            // With the deletion toggle on, the test later expects exactly one folder under Export,
            // so this earlier folder must be gone after the export.
            Directory.CreateDirectory(Path.Combine(project, "Export", "2000-01-01---00-00-00"));
            PlayerRun.Run("drop " + beach + " " + sunset + " " + video, "wait 0.5");
            // Polls for up to 10 seconds (100 × 0.1) until the Export button becomes usable.
            for (int i = 0; i < 100 && !PlayerRun.Ui<Button>("UI/ExportButton").interactable; i++) PlayerRun.Run("wait 0.1");
            // Only the first thumbnail gets the wind sound, and then the zip and send-gallery
            // options are switched on.
            PlayerRun.Run("click Thumbnail(Clone)#1", "type backgroundAudioPath " + wind, "set deletionToggle true", "set zipToggle true", "set sendGalleryToggle true", "click ExportButton");
            // The project has never been saved, so the file-menu export asks for a project file
            // first.
            string printed = PlayerRun.Printed("click fileMenuButton", "click fileMenuPanel/exportButtonFileMenu", "choose " + project + ".immerGallery", "wait 0.3");

            Assert.True(File.Exists(project + ".immerGallery"), printed);
            string folder = Directory.GetDirectories(Path.Combine(project, "Export")).Single();
            // Media are numbered in sorted-name order as beach, quad, sunset. The audio is copied
            // under backgroundAudio, and the zip takes the project's name.
            Assert.Equal(new[] { "01 beach.jpg", "01 beach.jpg.caldeVel", "02 quad.mp4", "02 quad.mp4.caldeVel", "03 sunset.png", "03 sunset.png.caldeVel",
                "backgroundAudio/wind.wav", "trip.zip" }, Files(folder));
            // The exported sidecar points to the copied audio by its relative path.
            Assert.Contains("audioBackgroundFile backgroundAudio/wind.wav", File.ReadAllText(Path.Combine(folder, "01 beach.jpg.caldeVel")));
            // The zip holds every exported file except itself.
            Assert.Equal(Files(folder).Where(f => f != "trip.zip"), Entries(Path.Combine(folder, "trip.zip")));
            // The folder is opened with backslash separators, which the printed OpenURL line
            // shows.
            Assert.Contains("OpenURL: \"" + folder.Replace('/', '\\') + "\"", printed);
            Assert.Equal("Export completed: 3 media files", Text("exportSummaryFiles"));
            Assert.True(Active("UI/sendGalleryDialogue"));
            Assert.False(Active("UI/exportScreen"));
            Assert.False(Active("UI/fileMenuPanel"));
        }
    }

    [Fact]
    public void G2_ThePcExportFillsTheFolderNamedInTheSaveDialog()
    {
        using (var run = new PlayerRun())
        {
            string beach = run.Image("beach.jpg", 40, 30), target = Path.Combine(run.DataPath, "pc", "MyGallery");
            // Choosing a target in the save dialog names the folder that the export fills.
            string printed = PlayerRun.Printed("drop " + beach, "wait 0.5", "click ExportButton", "click exportScreen/exportToPCButton", "choose " + target, "wait 0.3");
            Assert.Contains("DIALOG save: Save file", printed);
            Assert.Equal(new[] { "01 beach.jpg", "01 beach.jpg.caldeVel" }, Files(target));
            // A PC export writes no project file next to the target.
            Assert.False(File.Exists(target + ".immerGallery"));
            Assert.Contains("OpenURL: \"" + target.Replace('/', '\\') + "\"", printed);
        }
    }

    [Fact]
    public void G3_TheDropboxExportLeavesOnlyTheZipWhenAskedAndIsOffWithoutDropbox()
    {
        // A unique temporary home keeps runs apart, and the finally block removes it.
        string home = Path.Combine(Path.GetTempPath(), "program-dropbox-" + Guid.NewGuid().ToString("N")), dropbox = Path.Combine(home, "My Dropbox");
        Directory.CreateDirectory(Path.Combine(home, "share", "Dropbox"));
        Directory.CreateDirectory(dropbox);
        // The info.json placed under the XDG data folder names the Dropbox folder through
        // personal.path.
        File.WriteAllText(Path.Combine(home, "share", "Dropbox", "info.json"), "{\"personal\": {\"path\": \"" + dropbox + "\", \"host\": 1}}");
        try
        {
            // The using blocks dispose the run first and then restore the two variables.
            using (new Setting("XDG_DATA_HOME", Path.Combine(home, "share")))
            using (new Setting("XDG_CONFIG_HOME", Path.Combine(home, "config")))
            using (var run = new PlayerRun())
            {
                string beach = run.Image("beach.jpg", 40, 30);
                // With the Dropbox zip toggle on, only the zip should remain in the export folder.
                string printed = PlayerRun.Printed("drop " + beach, "wait 0.5", "set dropboxZipToggle true", "click exportToDropbox", "choose " + Path.Combine(run.DataPath, "trip"), "wait 0.3");
                string exports = Path.Combine(dropbox, "immerGenerator", "trip");
                string zip = Directory.GetFileSystemEntries(exports).Single();
                // The zip is named after the project, then an underscore and the export time
                // stamp.
                Assert.Matches(@"trip_\d{4}-\d\d-\d\d---\d\d-\d\d-\d\d\.zip$", zip);
                Assert.Equal(new[] { "01 beach.jpg", "01 beach.jpg.caldeVel" }, Entries(zip));
                Assert.Contains("OpenURL: \"" + exports.Replace('/', '\\') + "\"", printed);

                // The data home now points to a folder that does not exist, and the run is
                // restarted so the scene looks for Dropbox again. Setting still restores the
                // original value later.
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(home, "none"));
                run.Start();
                Assert.False(PlayerRun.Ui<Button>("UI/exportToDropbox").interactable);
                Assert.Equal("Dropbox folder not found", Text("UI/exportToDropboxStatus/Text"));
            }
        }
        finally { Directory.Delete(home, true); }
    }

    [Fact]
    public void G4_TheQuestExportPushesTheFolderDeletesItAndCanBeCancelled()
    {
        // This Setting is made after the run and is disposed before it. adb reads the variable as
        // the device's root, so pushed files appear under quest.
        using (var run = new PlayerRun())
        using (new Setting("ADB_DEVICE_DIR", Path.Combine(run.DataPath, "quest")))
        {
            string beach = run.Image("beach.jpg", 40, 30), project = Path.Combine(run.DataPath, "trip");
            string pictures = Path.Combine(run.DataPath, "quest", "storage", "emulated", "0", "Pictures"), exports = Path.Combine(project, "Export");
            // Saves the project, opens the ADB dialog from the second menu item, chooses the adb
            // executable and opens the export screen. The wait gives the device check time to
            // report.
            PlayerRun.Run("drop " + beach, "wait 0.5", "call ProjectManager.SaveProject", "choose " + project, "wait 0.3", "set zipToggle true",
                "click menuBarItemTemplate(Clone)#2", "click \"Android Debug Bridge (ADB)...\"", "choose " + Path.GetFullPath(Adb),
                "click adbDialogue/browseButton", "click adbDialogue/Close", "click ExportButton", "wait 1.3");
            Assert.Equal("Meta Quest connected", Text("connectedDeviceText"));
            string printed = PlayerRun.Printed("click vrExportButton", "wait 1");
            // Polls for up to 5 seconds until the headset export reports a result.
            for (int i = 0; i < 50 && !Text("exportSummaryFiles").StartsWith("Meta Quest export "); i++) PlayerRun.Run("wait 0.1");

            Assert.Equal("Meta Quest export completed: 1 media files", Text("exportSummaryFiles"));
            string pushed = Directory.GetDirectories(pictures).Single();
            Assert.Matches(@"trip \d{4}-\d\d-\d\d---\d\d-\d\d-\d\d$", pushed);
            Assert.Equal(new[] { "01 beach.jpg", "01 beach.jpg.caldeVel" }, Files(pushed));
            // The temporary export folder in the project is removed once the push completes.
            Assert.Empty(Directory.GetFileSystemEntries(exports));
            // A headset export opens no folder on the PC.
            Assert.DoesNotContain("OpenURL", printed);

            // A headset that takes its time: the push is cancelled and the temporary folder still removed.
            string slow = Path.Combine(run.DataPath, "slow", "adb.exe");
            Directory.CreateDirectory(Path.GetDirectoryName(slow));
            // The script sleeps for 30 seconds on push and forwards every other command with all
            // its arguments to the real adb.
            File.WriteAllText(slow, "#!/bin/sh\n[ \"$1\" = push ] && exec sleep 30\nexec \"" + Path.GetFullPath(Adb) + "\" \"$@\"\n");
            // ACCESSPERMS grants every permission bit, so the script can be run.
            Mono.Unix.Native.Syscall.chmod(slow, Mono.Unix.Native.FilePermissions.ACCESSPERMS);
            PlayerRun.Run("call ADBManager.OpenADBDialogue", "type adbInputPath " + slow, "click adbDialogue/Close", "click vrExportButton", "wait 0.5");
            Assert.Equal("Copying export to Meta Quest...", Text("exportSummaryFiles"));
            // Closing the export screen while the push hangs cancels it.
            PlayerRun.Run("click exportScreen/Close", "wait 0.5");
            Assert.Equal("Meta Quest export was cancelled. Export again to retry.", Text("exportSummaryFiles"));
            Assert.Empty(Directory.GetFileSystemEntries(exports));
            // The cancelled push adds nothing, so only the folder from the first export remains.
            Assert.Single(Directory.GetDirectories(pictures));
        }
    }

    [Fact]
    public void G5_TheCsvFormIsWrittenToTheProjectAndReadBack()
    {
        using (var run = new PlayerRun())
        {
            string project = Path.Combine(run.DataPath, "trip");
            // The typed values contain a comma and quotes so that the CSV escaping is exercised.
            // The icon dropdown is set to index 3.
            PlayerRun.Run("drop " + run.Image("beach.jpg", 40, 30), "wait 0.5", "call ProjectManager.SaveProject", "choose " + project, "wait 0.3",
                "type galleryNameInputField \"Trip, 2024\"", "type galleryDescriptionInputField A \"quoted\" walk", "type authorInputField Alice",
                "set icon2Dropdown 3", "type shortTitleInputField Trip", "click ExportButton", "click exportCsvButton");
            var lines = File.ReadAllLines(Path.Combine(project, "trip.csv"));
            // The file holds three lines: column titles, column types and one record.
            Assert.Equal(3, lines.Length);
            Assert.StartsWith("Name,Author,Description,Language,Age,", lines[0]);
            Assert.StartsWith("string,string,string,string,int,", lines[1]);
            // Fields that contain a comma or a quote are wrapped in quotes, and inner quotes are
            // doubled. Dropdown index 3 is written as its text, VR180.
            Assert.Equal("\"Trip, 2024\",Alice,\"A \"\"quoted\"\" walk\",,,,,,,None,VR180,None" + new string(',', 31) + "Trip" + new string(',', 10), lines[2]);
            // Writing the CSV leaves the current item unchanged.
            Assert.Equal("beach", LocalGallery.currentImageDrariTec.imageName);

            // Reopening the project empties the form, so the import below must restore every field
            // from trip.csv.
            PlayerRun.Run("call ProjectManager.OpenLastProject", "wait 0.5");
            Assert.Equal(("", ""), (Text("galleryNameInputField"), Text("authorInputField")));
            PlayerRun.Run("click importCsvButton");
            Assert.Equal(("Trip, 2024", "A \"quoted\" walk", "Alice", "VR180", "Trip"), (Text("galleryNameInputField"), Text("galleryDescriptionInputField"),
                Text("authorInputField"), PlayerRun.Ui<TMP_Dropdown>("UI/icon2Dropdown").options[PlayerRun.Ui<TMP_Dropdown>("UI/icon2Dropdown").value].text, Text("shortTitleInputField")));
        }
    }

    [Fact]
    public void G6_TheExtractCallsUnpackPlainAndPasswordZipsAndStopWhenCancelled()
    {
        using (var run = new PlayerRun())
        {
            string plain = Path.Combine(run.DataPath, "plain.zip"), locked = Path.Combine(run.DataPath, "locked.zip"), outputs = Path.Combine(run.DataPath, "out");
            WriteZip(plain, null, "a.txt", "sub/b.txt");
            WriteZip(locked, "secret", "c.txt");
            // The escaped empty quotes pass an empty password. Each call extracts into its own
            // numbered folder.
            PlayerRun.Run("call ZipManager.ExtractZipContentSpecificOutputFolder " + plain + " \"\" " + outputs + "/1",
                "call ZipManager.ExtractZipContentSpecificOutputFolder " + locked + " secret " + outputs + "/2",
                "call ZipManager.ExtractZipContentSpecificOutputFolderDotNetZipArchive " + plain + " \"\" " + outputs + "/3",
                "call ZipManager.ExtractZipContentSpecificOutputFolderDotNetZipArchiveParallel " + plain + " \"\" " + outputs + "/4");
            Assert.Equal(new[] { "a.txt", "sub/b.txt" }, Files(outputs + "/1"));
            Assert.Equal("c.txt", File.ReadAllText(outputs + "/2/c.txt"));
            Assert.Equal(new[] { "a.txt", "sub/b.txt" }, Files(outputs + "/3"));
            Assert.Equal(new[] { "a.txt", "sub/b.txt" }, Files(outputs + "/4"));

            string log = ""; int count = 0;
            // The token is already cancelled, so the call returns -46 with completed set to true
            // and creates no output folder.
            Assert.Equal(-46, ZipManager.ExtractZipContentSpecificOutputFolderDotNetZipArchiveParallel(plain, "", outputs + "/5", ref log, ref count, out bool completed, new CancellationToken(true)));
            Assert.True(completed);
            Assert.False(Directory.Exists(outputs + "/5"));
        }
    }

    // ---- The rules the exports rest on ----

    /// <summary>The media names of the one export folder under the project's Export folder.</summary>
    static string[] Exported(string project)
    {
        string folder = Directory.GetDirectories(Path.Combine(project, "Export")).Single();
        // Sidecars are dropped, which leaves only the media names.
        return Files(folder).Where(f => !f.EndsWith(".caldeVel")).ToArray();
    }
    /// <summary>
    /// Sorting is ordinal to match the order Files returns.
    /// </summary>
    static string[] Sorted(params string[] names) => names.OrderBy(n => n, StringComparer.Ordinal).ToArray();

    [Fact]
    public void ExportNamesFollowTheRenameAndPrefixToggles()
    {
        using (var run = new PlayerRun())
        {
            string project = Path.Combine(run.DataPath, "trip");
            // Each path is quoted because the names contain spaces.
            var files = new[] { "1 a.jpg", "2 a.jpg", "03 - Sunset.jpg", "0012.png" }.Select(n => "\"" + run.Image(n, 16, 8) + "\"");
            PlayerRun.Run("drop " + string.Join(" ", files), "wait 0.5", "call ProjectManager.SaveProject", "choose " + project, "wait 0.3",
                "set deletionToggle true", "set renameToggle false", "click ExportButton", "click exportToProjectButton");
            // With renaming off and no trim, the originals keep their names.
            Assert.Equal(Sorted("1 a.jpg", "2 a.jpg", "03 - Sunset.jpg", "0012.png"), Exported(project));
            Assert.Contains("trimFilenameStart True", File.ReadAllText(Path.Combine(Directory.GetDirectories(Path.Combine(project, "Export")).Single(), "1 a.jpg.caldeVel")));

            // Trimming the leading digits, spaces, '-' and '_': equal results get " (2)", an empty one the bare index.
            PlayerRun.Run("set trimOriginalPrefixToggle true", "click exportToProjectButton");
            // "2 a.jpg" trims to the same name as "1 a.jpg" and becomes "a (2).jpg". "0012.png"
            // trims to nothing and becomes its index, 04.
            Assert.Equal(Sorted("a.jpg", "a (2).jpg", "Sunset.jpg", "04.png"), Exported(project));

            // Numbering: two digits at least, after the trimmed name.
            PlayerRun.Run("set renameToggle true", "click exportToProjectButton");
            // Each trimmed name gets a two-digit index and a space in front.
            Assert.Equal(Sorted("01 a.jpg", "02 a.jpg", "03 Sunset.jpg", "04 04.png"), Exported(project));

            // Two items whose names differ only in case: every item is numbered, renaming on or off.
            PlayerRun.Run("set renameToggle false", "set trimOriginalPrefixToggle false", "click Thumbnail(Clone)#2", "type nameInputField \"1 A\"", "wait 0.3",
                "click exportToProjectButton");
            // Trimming is off again, so the names keep their digits, and every one gets numbered
            // because "1 a" and "1 A" differ only in case.
            Assert.Equal(Sorted("01 1 a.jpg", "02 1 A.jpg", "03 03 - Sunset.jpg", "04 0012.png"), Exported(project));
        }
    }

    [Fact]
    public void ZipEntriesOutsideTheTargetAreRefused()
    {
        // A unique temporary root is used, and the finally block removes it.
        string root = Path.Combine(Path.GetTempPath(), "program-zips-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(root);
        try
        {
            // Each path climbs out of the target, one to a file beside it and one into a sibling
            // folder.
            foreach (var escape in new[] { "../evil.txt", "../in2/evil.txt" })
            {
                string zip = Path.Combine(root, "evil.zip");
                WriteZip(zip, null, "ok.txt", escape);
                // The three extractors are called with the same arguments, so only their entry
                // handling differs.
                var extractors = new Func<string, int>[] {
                    target => { string log = ""; int n = 0; return ZipManager.ExtractZipContentSpecificOutputFolder(zip, "", target, ref log, ref n, out _); },
                    target => { string log = ""; int n = 0; return ZipManager.ExtractZipContentSpecificOutputFolderDotNetZipArchive(zip, "", target, ref log, ref n, out _); },
                    target => { string log = ""; int n = 0; return ZipManager.ExtractZipContentSpecificOutputFolderDotNetZipArchiveParallel(zip, "", target, ref log, ref n, out _); } };
                for (int i = 0; i < extractors.Length; i++)
                {
                    string target = Path.Combine(root, "in");
                    // Each extractor returns -43 for a zip with an escaping entry.
                    Assert.Equal(-43, extractors[i](target));
                    // Nothing may be written outside the target, whether a file beside it or a
                    // sibling folder.
                    Assert.False(File.Exists(Path.Combine(root, "evil.txt")) || Directory.Exists(Path.Combine(root, "in2")));
                    // The parallel call checks every entry before it writes any; the others stop at the bad one.
                    Assert.Equal(i < 2, File.Exists(Path.Combine(target, "ok.txt")));
                    // The target is removed so that the next extractor starts empty.
                    Directory.Delete(target, true);
                }
            }
        }
        finally { Directory.Delete(root, true); }
    }

    [Fact]
    public void ACsvMergeKeepsTheChosenHeaderAndPutsTheNewRecordFirst()
    {
        using (var run = new PlayerRun())
        {
            string project = Path.Combine(run.DataPath, "trip"), csv = Path.Combine(project, "trip.csv"), chosen = Path.Combine(run.DataPath, "catalogue.csv");
            // The header is built from the program's column titles and types, each ordered by key,
            // which is the layout the merge expects.
            string header = string.Join(",", YadeCommon.ColumnTitles.OrderBy(c => c.Key).Select(c => c.Value)) + "\n"
                + string.Join(",", YadeCommon.ColumnDataTypes.OrderBy(c => c.Key).Select(c => c.Value)) + "\n";
            // Two older records, each of 53 columns (52 commas).
            string old = header + "Older" + new string(',', 52) + "\nOldest" + new string(',', 52) + "\n";
            File.WriteAllText(chosen, old);
            PlayerRun.Run("drop " + run.Image("beach.jpg", 16, 8), "wait 0.5", "call ProjectManager.SaveProject", "choose " + project, "wait 0.3",
                "type galleryNameInputField Newest", "choose " + chosen, "click appendCsvButton", "click exportCsvButton");
            // The header comes from the chosen file, the new record goes first and the older
            // records follow in their order.
            Assert.Equal(header + "Newest,,,,,,,,,None,None,None" + new string(',', 41) + "\nOlder" + new string(',', 52) + "\nOldest" + new string(',', 52) + "\n",
                File.ReadAllText(csv));
            // The chosen file is only read, never rewritten.
            Assert.Equal(old, File.ReadAllText(chosen));
            PlayerRun.Run("type galleryNameInputField \"\"", "click importCsvButton");
            Assert.Equal("Newest", Text("galleryNameInputField"));

            // A chosen file without its two header lines is not merged: nothing is written.
            File.WriteAllText(chosen, "Name");
            PlayerRun.Run("type galleryNameInputField Other", "click exportCsvButton");
            // trip.csv still begins with the earlier merge, so this export wrote nothing.
            Assert.StartsWith(header + "Newest,", File.ReadAllText(csv));
        }
    }
}
