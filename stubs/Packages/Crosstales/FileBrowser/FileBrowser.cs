// Stand-in for the Crosstales FileBrowser package (namespace Crosstales.FB: FileBrowser, ExtensionFilter; asset
// store, not served), written from what the callers use. There is no native file dialog here: each dialog is answered
// by the user from the player's console.
//
// - When a dialog opens it prints `DIALOG open: <title>` (open-file dialogs) or `DIALOG save: <title>` (save dialog).
// - Console commands (registered in PlayerConsole.Commands when this assembly loads):
//     `choose <path>[|<path>…]`  the user picks these files (relative paths are made absolute; quotes are stripped);
//     `cancel`                   the user closes the dialog.
//   Each answer goes to a queue; the oldest open dialog takes the oldest answer. An answer given while no dialog is
//   open waits for the next dialog and prints `DIALOG answer queued for the next dialog`. When a dialog takes its
//   answer it prints what it hands back: `DIALOG chosen: <path>[|<path>…]` or `DIALOG cancelled`.
// - Asynchronous calls (OpenFilesAsync, OpenSingleFileAsync, SaveFileAsync) fire their Start event, print DIALOG and
//   return; the answer completes the dialog when the user gives it (`choose`/`cancel` run between frames), or, when it
//   was queued before the dialog opened, on the next frame (this object's Update), never inside the opening call.
//   Completion fires OnOpenFilesComplete(selected, first path or "", paths) or OnSaveFileComplete(selected, path or "").
// - The synchronous call (OpenSingleFile returns the path) would hold the player loop like the real modal dialog,
//   but the console is read between frames, so it takes an answer given before it opened (`choose …` on the line
//   before the command that opens it); with none queued it prints `DIALOG: no answer was given before this dialog…`
//   and is answered as cancelled (returns ""). It fires
//   OnOpenFilesStart and OnOpenFilesComplete as well.
// - Single-file dialogs keep the first chosen path. A save answer that is an existing folder gets the default name;
//   a save answer without one of the dialog's extensions gets the first one appended (as the Windows save dialog
//   appends the default extension). Paths are handed on as typed, not checked.
// - The folder events (OnOpenFoldersStart/Complete) exist for their subscribers; no caller opens a folder dialog.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Crosstales.Common.Util;
using UnityEngine;

namespace Crosstales.FB
{
    /// <summary>One entry of a dialog's file type list: its label and its extensions (without the dot).</summary>
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;

        public ExtensionFilter(string filterName, params string[] filterExtensions)
        {
            Name = filterName;
            Extensions = filterExtensions ?? new string[0];
        }
    }

    public class FileBrowser : Singleton<FileBrowser>
    {
        public delegate void OpenFilesStart();
        public delegate void OpenFilesComplete(bool selected, string singleFile, string[] files);
        public delegate void OpenFoldersStart();
        public delegate void OpenFoldersComplete(bool selected, string singleFolder, string[] folders);
        public delegate void SaveFileStart();
        public delegate void SaveFileComplete(bool selected, string file);

        public event OpenFilesStart OnOpenFilesStart;
        public event OpenFilesComplete OnOpenFilesComplete;
        public event OpenFoldersStart OnOpenFoldersStart;
        public event OpenFoldersComplete OnOpenFoldersComplete;
        public event SaveFileStart OnSaveFileStart;
        public event SaveFileComplete OnSaveFileComplete;

        /// <summary>The user's answers not taken yet; null stands for `cancel`.</summary>
        static readonly Queue<string[]> answers = new Queue<string[]>();
        /// <summary>Open asynchronous dialogs, oldest first, each waiting for an answer.</summary>
        static readonly Queue<Action<string[]>> openDialogs = new Queue<Action<string[]>>();

        internal static void RegisterCommands()
        {
            PlayerConsole.Commands["choose"] = rest => Answer(ParsePaths(rest));
            PlayerConsole.Commands["cancel"] = rest => Answer(null);
        }

        static void Answer(string[] paths)
        {
            if (paths != null && paths.Length == 0)
            {
                Console.WriteLine("DIALOG: choose needs a path");
                return;
            }
            answers.Enqueue(paths);
            if (openDialogs.Count == 0) Console.WriteLine("DIALOG answer queued for the next dialog");
            else DeliverAnswers();
        }

        /// <summary>Hands answers to the open asynchronous dialogs, oldest first.</summary>
        static void DeliverAnswers()
        {
            while (openDialogs.Count > 0 && answers.Count > 0)
            {
                var complete = openDialogs.Dequeue();
                complete(answers.Dequeue());
            }
        }

        static string[] ParsePaths(string rest) =>
            (rest ?? "").Split('|').Select(p => p.Trim().Trim('"').Trim()).Where(p => p.Length > 0).Select(FullPath).ToArray();

        static string FullPath(string path)
        {
            bool windowsRooted = path.Length > 1 && path[1] == ':';
            return windowsRooted || Path.IsPathRooted(path) ? path : Path.GetFullPath(path);
        }

        /// <summary>Prints what the dialog hands back: the chosen paths, or cancelled when there are none.</summary>
        static void Report(string[] result) =>
            Console.WriteLine(result.Length == 0 ? "DIALOG cancelled" : "DIALOG chosen: " + string.Join("|", result));

        static void Open(string kind, string title, Action<string[]> complete)
        {
            Console.WriteLine("DIALOG " + kind + ": " + title);
            openDialogs.Enqueue(complete);
        }

        protected override void Awake()
        {
            base.Awake();
            RegisterCommands();
        }

        /// <summary>An asynchronous dialog that opened with an answer already queued gets it on the next frame.</summary>
        void Update() => DeliverAnswers();

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Nothing can answer the open dialogs any more (a new scene starts with no dialog open).
            openDialogs.Clear();
            answers.Clear();
        }

        public string OpenSingleFile(string title, string directory, string defaultName, params string[] extensions)
        {
            OnOpenFilesStart?.Invoke();
            Console.WriteLine("DIALOG open: " + title);
            string[] files = null;
            if (answers.Count > 0) files = answers.Dequeue();
            else Console.WriteLine("DIALOG: no answer was given before this dialog (give `choose <path>` or `cancel` first)");
            files = files == null ? new string[0] : files.Take(1).ToArray();
            Report(files);
            string single = files.Length > 0 ? files[0] : string.Empty;
            OnOpenFilesComplete?.Invoke(files.Length > 0, single, files);
            return single;
        }

        public void OpenSingleFileAsync(string title, string directory, string defaultName, params ExtensionFilter[] extensions) =>
            OpenFilesAsync(title, directory, defaultName, false, extensions);

        public void OpenFilesAsync(string title, string directory, string defaultName, bool multiselect, params ExtensionFilter[] extensions)
        {
            OnOpenFilesStart?.Invoke();
            Open("open", title, answer =>
            {
                var files = answer == null ? new string[0] : multiselect ? answer : answer.Take(1).ToArray();
                Report(files);
                OnOpenFilesComplete?.Invoke(files.Length > 0, files.Length > 0 ? files[0] : string.Empty, files);
            });
        }

        public void SaveFileAsync(string title, string directory, string defaultName, params string[] extensions)
        {
            OnSaveFileStart?.Invoke();
            Open("save", title, answer =>
            {
                string file = answer == null ? string.Empty : SavePath(answer[0], defaultName, extensions);
                Report(file.Length > 0 ? new[] { file } : new string[0]);
                OnSaveFileComplete?.Invoke(file.Length > 0, file);
            });
        }

        static string SavePath(string path, string defaultName, string[] extensions)
        {
            if (Directory.Exists(path) && !string.IsNullOrEmpty(defaultName)) path = Path.Combine(path, defaultName);
            var exts = (extensions ?? new string[0]).Select(e => (e ?? "").TrimStart('.')).Where(e => e.Length > 0 && e != "*").ToArray();
            if (exts.Length > 0 && !exts.Any(e => path.EndsWith("." + e, StringComparison.OrdinalIgnoreCase)))
                path += "." + exts[0];
            return path;
        }
    }

    /// <summary>Registers `choose` and `cancel` when the program's assembly loads, so that an answer can be given before
    /// the first dialog opens.</summary>
    static class FileBrowserConsoleCommands
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register() => FileBrowser.RegisterCommands();
    }
}

namespace System.Runtime.CompilerServices
{
    // The compiler's module initializer marker (not in Mono's 4.5 class library): the method it marks runs when the
    // assembly is loaded.
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}
