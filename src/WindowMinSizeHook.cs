/*
 * Enforces a minimum window size on Windows by replacing the active window's procedure with
 * WndProc. SetMinTrackSize stores the limits and installs the hook once. WndProc then writes those
 * limits into each WM_GETMINMAXINFO request and passes every other message to the saved original
 * procedure. ClearMinTrackSize puts the original procedure back and resets the limits to -1.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public static class WindowMinSizeHook
{
    private delegate IntPtr WindowProcDelegate(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
    private const int InvalidValue = -1;
    private const uint WM_GETMINMAXINFO = 36;
    private const int GWL_WNDPROC = -4;
    private struct ScreenPoint
    {
        public int X;
        public int Y;
    }
    /// <summary>
    /// Field order follows the Win32 MINMAXINFO layout of five points, so PtrToStructure and
    /// StructureToPtr read and write the native block in place.
    /// </summary>
    private struct MinMaxInfo
    {
        public ScreenPoint Reserved;
        public ScreenPoint MaxSize;
        public ScreenPoint MaxPosition;
        public ScreenPoint MinTrackSize;
        public ScreenPoint MaxTrackSize;
    }
    [DllImport("user32.dll", EntryPoint = "CallWindowProcA")]
    private static extern IntPtr CallWindowProc(IntPtr previousWndProc, IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
    [DllImport("user32.dll", EntryPoint = "GetActiveWindow")]
    private static extern IntPtr GetActiveWindow();
    [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
    private static extern IntPtr SetWindowLongPtr(HandleRef hWnd, int index, IntPtr newValue);
    [DllImport("user32.dll", EntryPoint = "DefWindowProcA")]
    private static extern IntPtr DefWindowProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
    [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
    private static extern int SetWindowLong(HandleRef hWnd, int index, int newValue);
    static private int minWidth;
    static private int minHeight;
    static private bool isHooked = false;
    static private HandleRef windowHandle;
    static private IntPtr oldWndProc;
    static private IntPtr newWndProc;
    /// <summary>
    /// Held in a static field so the delegate behind newWndProc stays reachable and is not
    /// garbage-collected while Windows still calls it.
    /// </summary>
    private static WindowProcDelegate wndProcDelegate;
    private static IntPtr WndProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
    {
        if (msg == WM_GETMINMAXINFO)
        {
            MinMaxInfo info = (MinMaxInfo)Marshal.PtrToStructure(lParam, typeof(MinMaxInfo));
            info.MinTrackSize = new ScreenPoint() { X = minWidth, Y = minHeight };
            Marshal.StructureToPtr(info, lParam, false);
            return DefWindowProc(hWnd, msg, wParam, lParam);
        }
        return CallWindowProc(oldWndProc, hWnd, msg, wParam, lParam);
    }
    private static IntPtr SetWindowLongPtrSafe(HandleRef hWnd, int index, IntPtr newValue)
    {
        // An IntPtr.Size of 8 means a 64-bit process; otherwise the 32-bit SetWindowLong is called
        // with the pointer converted to an int.
        if (IntPtr.Size == 8)
            return SetWindowLongPtr(hWnd, index, newValue);
        else
            return new IntPtr(SetWindowLong(hWnd, index, newValue.ToInt32()));
    }

    public static void SetMinTrackSize(int width, int height)
    {
        minWidth = width;
        minHeight = height;
        // Later calls only change the limits, which WndProc reads on the next WM_GETMINMAXINFO;
        // the hook itself is installed once.
        if (isHooked) return;
        // Hooks whichever window is active at this call, and keeps its handle for
        // ClearMinTrackSize.
        windowHandle = new HandleRef(null, GetActiveWindow());
        wndProcDelegate = WndProc;
        newWndProc = Marshal.GetFunctionPointerForDelegate(wndProcDelegate);
        // The previous procedure returned here is what WndProc forwards to and what
        // ClearMinTrackSize restores.
        oldWndProc = SetWindowLongPtrSafe(windowHandle, GWL_WNDPROC, newWndProc);
        isHooked = true;
    }

    public static void ClearMinTrackSize()
    {
        if (!isHooked) return;
        // After the saved procedure is restored, WndProc stops receiving this window's messages.
        SetWindowLongPtrSafe(windowHandle, GWL_WNDPROC, oldWndProc);
        minWidth = minHeight = InvalidValue;
        isHooked = false;
    }
}
