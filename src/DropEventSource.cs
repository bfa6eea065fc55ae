using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

/// <summary>
/// Files dropped on the program's window (Windows): a WH_GETMESSAGE hook on the main thread picks up
/// WM_DROPFILES and hands the dropped paths and the drop point to OnDroppedFiles.
/// </summary>
public static class DropEventSource
{
    /// <summary>
    /// Called on the main thread with the dropped file paths and the drop point (client coordinates).
    /// </summary>
    public static event Action<List<string>, Point> OnDroppedFiles;

    [DllImport("user32.dll")]
    private static extern IntPtr GetActiveWindow();

    private static IntPtr hook = IntPtr.Zero;
    // Native code holds the hook procedure, so the delegate is kept here while the hook is installed.
    private static HookProc hookProc;

    /// <summary>
    /// Hooks the messages of this thread and lets the window accept dropped files.
    /// </summary>
    public static void InstallHook()
    {
        if (hook != IntPtr.Zero) {
            return;
        }
        hookProc = OnMessage;
        hook = NativeWindowMethods.SetWindowsHookEx(HookType.WH_GETMESSAGE, hookProc, NativeWindowMethods.GetModuleHandle(null), NativeWindowMethods.GetCurrentThreadId());
        if (hook == IntPtr.Zero) {
            hookProc = null;
            Debug.LogWarning("DropEventSource: SetWindowsHookEx failed, error " + Marshal.GetLastWin32Error());
            return;
        }
        NativeWindowMethods.DragAcceptFiles(GetActiveWindow(), true);
    }

    /// <summary>
    /// Removes the hook; does nothing when none is installed.
    /// </summary>
    public static void UninstallHook()
    {
        if (hook == IntPtr.Zero) {
            return;
        }
        NativeWindowMethods.UnhookWindowsHookEx(hook);
        hook = IntPtr.Zero;
        hookProc = null;
    }

    private static IntPtr OnMessage(int code, IntPtr wParam, ref HookEventData lParam)
    {
        if (code == 0 && lParam.Message == WindowMessage.WM_DROPFILES) {
            IntPtr hDrop = lParam.WParam;
            uint count = NativeWindowMethods.DragQueryFile(hDrop, 0xFFFFFFFF, null, 0);
            List<string> files = new List<string>((int)count);
            for (uint i = 0; i < count; i++) {
                uint length = NativeWindowMethods.DragQueryFile(hDrop, i, null, 0);
                StringBuilder name = new StringBuilder((int)length + 1);
                NativeWindowMethods.DragQueryFile(hDrop, i, name, (uint)name.Capacity);
                files.Add(name.ToString());
            }
            Point position;
            NativeWindowMethods.DragQueryPoint(hDrop, out position);
            NativeWindowMethods.DragFinish(hDrop);
            // An exception must not unwind through the native caller: it is logged, as Unity logs a script's.
            try {
                if (OnDroppedFiles != null) {
                    OnDroppedFiles(files, position);
                }
            } catch (Exception e) {
                Debug.LogException(e);
            }
        }
        return NativeWindowMethods.CallNextHookEx(hook, code, wParam, ref lParam);
    }
}
