/*
 * Declares Win32 P/Invoke signatures for installing and chaining Windows hooks and for shell
 * drag-and-drop of files, with the hook callback delegate and message struct. SetWindowsHookEx
 * takes a HookProc and returns a hook handle, which CallNextHookEx and UnhookWindowsHookEx then
 * take. DragQueryFile, DragQueryPoint and DragFinish all act on the same drop handle.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

/// <summary>
/// The native side keeps only a function pointer, so the delegate instance must stay referenced
/// while the hook is installed or the garbage collector may reclaim it.
/// </summary>
public delegate IntPtr HookProc(int code, IntPtr wParam, ref HookEventData lParam);

public enum BitDepth
{
    Bit8 = 8,
    Bit16 = 16
}

public static class NativeWindowMethods
{
    [DllImport("shell32.dll")]
    public static extern void DragQueryPoint(IntPtr hDrop, out Point point);
    [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
    public static extern uint DragQueryFile(IntPtr hDrop, uint fileIndex, StringBuilder fileName, uint bufferSize);
    [DllImport("kernel32.dll")]
    public static extern uint GetCurrentThreadId();
    /// <summary>
    /// SetLastError lets Marshal.GetLastWin32Error report why a zero handle came back.
    /// </summary>
    [DllImport("user32.dll", SetLastError = true)]
    public static extern IntPtr SetWindowsHookEx(HookType hookType, HookProc hookProc, IntPtr moduleHandle, uint threadId);
    [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
    public static extern IntPtr GetModuleHandle(string moduleName);
    [DllImport("shell32.dll")]
    public static extern void DragFinish(IntPtr hDrop);
    [DllImport("user32.dll")]
    public static extern IntPtr CallNextHookEx(IntPtr hook, int code, IntPtr wParam, ref HookEventData lParam);
    [DllImport("user32.dll", SetLastError = true)]
    public static extern bool UnhookWindowsHookEx(IntPtr hook);
    [DllImport("shell32.dll")]
    public static extern void DragAcceptFiles(IntPtr hwnd, bool accept);
}

/// <summary>
/// Fields marshal in declaration order, so reordering them changes what native code reads.
/// </summary>
public struct HookEventData
{
    public IntPtr Hwnd;
    public WindowMessage Message;
    public IntPtr WParam;
    public IntPtr LParam;
    public ushort Time;
    public Point CursorPosition;
}
