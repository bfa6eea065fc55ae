/*
 * Wraps user32 window calls for the window that is active on the calling thread, with offsets
 * given as Unity Vector2 values. Every public method looks up the handle with GetActiveWindow at
 * call time, so no handle is cached and the target can change between calls. Style methods pass a
 * fixed index and value to SetWindowLong and then set the shared IsInteractive flag: true for the
 * On methods and false for the Off ones. ShowWindow methods pass a fixed show command. Move
 * methods read the current rectangle, shift its top-left corner and apply a new size. Invoke
 * methods only forward to a style method.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

// Controls the style, state and position of the active window
// through user32.dll.
public class WindowController
{
    /// <summary>
    /// Shared by every caller because it is static and starts as true. Only the SetWindowLong-based
    /// methods write it, each right after its call. ShowWindow and move methods leave it unchanged,
    /// and no method in this class reads it. It therefore records which kind of style method ran
    /// last, not the window's actual state.
    /// </summary>
    public static bool IsInteractive = true;

    #region Windows API

    /// <summary>
    /// Index passed to SetWindowLong to replace the window style. Only SetWindowStyleOff and
    /// SetWindowStyleOn use it; every other style method passes its own literal index.
    /// </summary>
    const int GWL_STYLE = -16;
    /// <summary>
    /// ShowWindow commands used by name in the ShowWindowCommand6*, 3* and 9 methods. The other
    /// ShowWindow methods pass literal numbers instead.
    /// </summary>
    const int SW_MINIMIZE = 6;
    const int SW_MAXIMIZE = 3;
    const int SW_RESTORE = 9;

    const uint WS_VISIBLE = 0x10000000;//创建一个可见的窗口。
    const uint WS_POPUP = 0x80000000;//创建一个弹出式窗口。
    const uint WS_BORDER = 0x00800000;//创建具有边框的窗口(它包括Border Style WS_BORDER样式)Border。
    /// <summary>
    /// Zero, so OR-ing it into a style adds no bits; an overlapped window is simply one without
    /// WS_POPUP.
    /// </summary>
    const uint WS_OVERLAPPED = 0x00000000;
    const uint WS_CAPTION = 0x00C00000;
    const uint WS_SYSMENU = 0x00080000;
    const uint WS_THICKFRAME = 0x00040000;//创建一个具有可调整大小边框的窗口。
    const uint WS_MINIMIZEBOX = 0x00020000;//创建一个带最小化按钮的窗口。
    const uint WS_MAXIMIZEBOX = 0x00010000;//创建一个带最大化按钮的窗口。
    /// <summary>
    /// Equals WS_CAPTION | WS_SYSMENU | WS_THICKFRAME | WS_MINIMIZEBOX | WS_MAXIMIZEBOX: 0x00C00000
    /// + 0x00080000 + 0x00040000 + 0x00020000 + 0x00010000 = 0x00CF0000.
    /// </summary>
    const uint WS_OVERLAPPEDWINDOW = 0x00CF0000;

    // Declare the GetActiveWindow method from the Windows DLL
    [DllImport("user32.dll")]
    static extern IntPtr GetActiveWindow();

    // Declare the ShowWindow method form the windows DLL
    [DllImport("user32.dll")]
    static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

    // Declare the GetWindowRect method
    [DllImport("user32.dll")]
    static extern bool GetWindowRect(IntPtr hWndw, out WindowRect rect);

    // Declare the MoveWindow method
    [DllImport("user32.dll")]
    static extern bool MoveWindow(IntPtr hWindow, int Xpos, int Ypos, int nWidth, int nHeight, bool bRePaint);

    // Declare the SetWindowLong method from the windows DLL
    [DllImport("user32.dll")]
    static extern int SetWindowLong(IntPtr hWnd, int nIndex, uint dwNewLong);

    // Rect type: holds information about window co-ordinates
    struct WindowRect
    {
        /// <summary>
        /// GetWindowRect fills these four ints by position, because a C# struct defaults to
        /// sequential layout. Keep the order Left, Top, Right, Bottom and the int type, or the
        /// fields receive the wrong values.
        /// </summary>
        public int Left;       // x-coordinate of top left corner 

        public int Top;        // y-coordinate of top left corner 

        public int Right;      // x-coordinate of bottom right corner 

        public int Bottom;     // y-coordinate of bottom right corner 
    }
    #endregion

    public static void SetWindowLongMinus53Off()
    {
        // The index and value are fixed literals and are passed unchanged. dwNewLong is declared
        // uint, so values such as 0xFFFFFF60 fit without a cast. The int that SetWindowLong
        // returns is discarded here and in every other style method.
        SetWindowLong(GetActiveWindow(), -53, 0xFFFFFF60);
        // Cleared whatever SetWindowLong returned, so the flag changes even when the call has no
        // effect on the window.
        IsInteractive = false;
    }

    public static void SetWindowLong102On()
    {
        // Same pattern as the Off methods, but the flag is set to true afterwards.
        SetWindowLong(GetActiveWindow(), 102, 0x5D);
        IsInteractive = true;
    }

    public static void ShowWindowCommand8()
    {
        // The command is a fixed literal. ShowWindow's bool result is ignored, and IsInteractive
        // is not touched.
        ShowWindow(GetActiveWindow(), 8);
    }

    // Moves the current window by the given offset and resizes it
    public static void MoveWindowByOffset(Vector2 offset, int width, int height)
    {
        // GetActiveWindow yields zero when the calling thread has no active window. The user32
        // calls that follow then fail, and the method returns without any error.
        IntPtr hWnd = GetActiveWindow();
        WindowRect rect;
        // Reads the window's current screen rectangle. Only Left and Top are used below, so the
        // new size does not depend on the old one.
        GetWindowRect(hWnd, out rect);

        // The float is truncated toward zero before adding. With Left = 100 and offset.x = 30.9,
        // xPos = 130; an offset.x of -0.7 moves nothing.
        int xPos = rect.Left + (int)offset.x;
        // Subtracted because window coordinates grow downward. With Top = 200 and offset.y = 40,
        // yPos = 160, so a positive y offset moves the window up.
        int yPos = rect.Top - (int)offset.y;
        // width and height become the absolute new size, not a change in size. Passing false for
        // bRePaint means the window is not repainted as part of the move.
        MoveWindow(hWnd, xPos, yPos, width, height, false);
    }

    public static void ShowWindowCommand4()
    {
        ShowWindow(GetActiveWindow(), 4);
    }

    public static void InvokeSetWindowLong79Off()
    {
        // Adds no work of its own. The window change and the IsInteractive update all come from
        // SetWindowLong79Off, as do the B and C variants further down.
        SetWindowLong79Off();
    }

    public static void ShowWindowCommandMinus80()
    {
        // Negative commands are passed through exactly as given. Nothing checks the value before
        // the call.
        ShowWindow(GetActiveWindow(), -80);
    }

    public static void SetWindowLong62Off()
    {
        SetWindowLong(GetActiveWindow(), 62, 0xFFFFFF68);
        IsInteractive = false;
    }

    public static void ShowWindowCommand1()
    {
        ShowWindow(GetActiveWindow(), 1);
    }

    public static void SetWindowLong33Off()
    {
        SetWindowLong(GetActiveWindow(), 33, 0xFFFFFF8E);
        IsInteractive = false;
    }

    public static void SetWindowLong79Off()
    {
        SetWindowLong(GetActiveWindow(), 79, 0xFFFFFFA5);
        IsInteractive = false;
    }

    public static void InvokeSetWindowLong91On()
    {
        SetWindowLong91On();
    }

    public static void SetWindowLong66On()
    {
        SetWindowLong(GetActiveWindow(), 66, 0xA0);
        IsInteractive = true;
    }

    public static void SetWindowLong111Off()
    {
        SetWindowLong(GetActiveWindow(), 111, 0xFFFFFFC7);
        IsInteractive = false;
    }

    public static void InvokeSetWindowLongMinus26On()
    {
        SetWindowLongMinus26On();
    }

    public static void ShowWindowCommand5()
    {
        ShowWindow(GetActiveWindow(), 5);
    }

    public static void ShowWindowCommandMinus62()
    {
        ShowWindow(GetActiveWindow(), -62);
    }

    public static void SetWindowLongMinus35On()
    {
        SetWindowLong(GetActiveWindow(), -35, 0xFFFFFFB1);
        IsInteractive = true;
    }

    public static void ShowWindowCommandMinus31()
    {
        ShowWindow(GetActiveWindow(), -31);
    }

    public static void InvokeSetWindowLong63On()
    {
        SetWindowLong63On();
    }

    public static void SetWindowLong63On()
    {
        SetWindowLong(GetActiveWindow(), 63, 0xFFFFFF8E);
        IsInteractive = true;
    }

    public static void MoveWindowByOffsetB(Vector2 offset, int width, int height)
    {
        // Same steps and arithmetic as MoveWindowByOffset, including the subtracted y and the
        // absent repaint. A change to one move method does not carry over to the others.
        IntPtr hWnd = GetActiveWindow();
        WindowRect rect;
        GetWindowRect(hWnd, out rect);

        int xPos = rect.Left + (int)offset.x;
        int yPos = rect.Top - (int)offset.y;
        MoveWindow(hWnd, xPos, yPos, width, height, false);
    }

    public static void MoveWindowByOffsetC(Vector2 offset, int width, int height)
    {
        IntPtr hWnd = GetActiveWindow();
        WindowRect rect;
        GetWindowRect(hWnd, out rect);

        int xPos = rect.Left + (int)offset.x;
        int yPos = rect.Top - (int)offset.y;
        MoveWindow(hWnd, xPos, yPos, width, height, false);
    }

    public static void InvokeSetWindowLongMinus124On()
    {
        SetWindowLongMinus124On();
    }

    public static void SetWindowLongMinus64On()
    {
        SetWindowLong(GetActiveWindow(), -64, 0xFFFFFFF8);
        IsInteractive = true;
    }

    public static void ShowWindowCommand1B()
    {
        ShowWindow(GetActiveWindow(), 1);
    }

    public static void InvokeSetWindowLong38Off()
    {
        SetWindowLong38Off();
    }

    public static void SetWindowLong35On()
    {
        SetWindowLong(GetActiveWindow(), 35, 0xBD);
        IsInteractive = true;
    }

    public static void ShowWindowCommand19()
    {
        ShowWindow(GetActiveWindow(), 19);
    }

    public static void InvokeSetWindowLong111Off()
    {
        SetWindowLong111Off();
    }

    public static void InvokeSetWindowLongMinus26OnB()
    {
        // Forwards to the same SetWindowLongMinus26On as InvokeSetWindowLongMinus26On, so the two
        // calls have identical effects.
        SetWindowLongMinus26On();
    }

    public static void InvokeSetWindowLongMinus59Off()
    {
        SetWindowLongMinus59Off();
    }

    public static void ShowWindowCommandMinus10()
    {
        ShowWindow(GetActiveWindow(), -10);
    }

    public static void SetWindowLong74Off()
    {
        SetWindowLong(GetActiveWindow(), 74, 0x4A);
        IsInteractive = false;
    }

    public static void ShowWindowCommand2()
    {
        ShowWindow(GetActiveWindow(), 2);
    }

    public static void ShowWindowCommand7()
    {
        ShowWindow(GetActiveWindow(), 7);
    }

    public static void ShowWindowCommand19B()
    {
        ShowWindow(GetActiveWindow(), 19);
    }

    public static void MoveWindowByOffsetD(Vector2 offset, int width, int height)
    {
        IntPtr hWnd = GetActiveWindow();
        WindowRect rect;
        GetWindowRect(hWnd, out rect);

        int xPos = rect.Left + (int)offset.x;
        int yPos = rect.Top - (int)offset.y;
        MoveWindow(hWnd, xPos, yPos, width, height, false);
    }

    public static void ShowWindowCommandMinus111()
    {
        ShowWindow(GetActiveWindow(), -111);
    }

    public static void ShowWindowCommand7B()
    {
        ShowWindow(GetActiveWindow(), 7);
    }

    public static void SetWindowLongMinus59Off()
    {
        SetWindowLong(GetActiveWindow(), -59, 0xAA);
        IsInteractive = false;
    }

    public static void SetWindowLong56On()
    {
        SetWindowLong(GetActiveWindow(), 56, 0xFFFFFF49);
        IsInteractive = true;
    }

    public static void SetWindowLong70Off()
    {
        SetWindowLong(GetActiveWindow(), 70, 0xFFFFFF47);
        IsInteractive = false;
    }

    public static void InvokeSetWindowLongMinus59OffB()
    {
        SetWindowLongMinus59Off();
    }

    public static void SetWindowLong38Off()
    {
        SetWindowLong(GetActiveWindow(), 38, 0x42);
        IsInteractive = false;
    }

    public static void InvokeSetWindowLong79OffB()
    {
        SetWindowLong79Off();
    }

    public static void SetWindowLongMinus124On()
    {
        SetWindowLong(GetActiveWindow(), -124, 0xFFFFFF97);
        IsInteractive = true;
    }

    public static void MoveWindowByOffsetAndRedraw(Vector2 offset, int width, int height)
    {
        // Computes the position exactly as MoveWindowByOffset does. The only difference is that
        // true is passed for bRePaint below.
        IntPtr hWnd = GetActiveWindow();
        WindowRect rect;
        GetWindowRect(hWnd, out rect);

        int xPos = rect.Left + (int)offset.x;
        int yPos = rect.Top - (int)offset.y;
        // true asks MoveWindow to repaint the window after moving it; the methods named without
        // Redraw pass false.
        MoveWindow(hWnd, xPos, yPos, width, height, true);
    }

    public static void ShowWindowCommandMinus90()
    {
        ShowWindow(GetActiveWindow(), -90);
    }

    public static void ShowWindowCommand1K()
    {
        ShowWindow(GetActiveWindow(), 1);
    }

    public static void ShowWindowCommand6F()
    {
        // Uses the named SW_MINIMIZE constant. ShowWindowCommand6 and 6B to 6E send the same
        // value.
        ShowWindow(GetActiveWindow(), SW_MINIMIZE);
    }

    public static void InvokeSetWindowLong33Off()
    {
        SetWindowLong33Off();
    }

    public static void ShowWindowCommand5F()
    {
        ShowWindow(GetActiveWindow(), 5);
    }

    public static void ShowWindowCommand5E()
    {
        ShowWindow(GetActiveWindow(), 5);
    }

    public static void InvokeSetWindowLong33OffB()
    {
        SetWindowLong33Off();
    }

    public static void MoveWindowByOffsetAndRedrawB(Vector2 offset, int width, int height)
    {
        IntPtr hWnd = GetActiveWindow();
        WindowRect rect;
        GetWindowRect(hWnd, out rect);

        int xPos = rect.Left + (int)offset.x;
        int yPos = rect.Top - (int)offset.y;
        MoveWindow(hWnd, xPos, yPos, width, height, true);
    }

    public static void ShowWindowCommand18()
    {
        ShowWindow(GetActiveWindow(), 18);
    }

    public static void InvokeSetWindowLongMinus124OnB()
    {
        SetWindowLongMinus124On();
    }

    public static void SetWindowLongMinus87Off()
    {
        SetWindowLong(GetActiveWindow(), -87, 0xFFFFFF62);
        IsInteractive = false;
    }

    public static void ShowWindowCommand6()
    {
        ShowWindow(GetActiveWindow(), SW_MINIMIZE);
    }

    public static void ShowWindowCommand4B()
    {
        ShowWindow(GetActiveWindow(), 4);
    }

    public static void ShowWindowCommand0()
    {
        ShowWindow(GetActiveWindow(), 0);
    }

    public static void ShowWindowCommand1C()
    {
        ShowWindow(GetActiveWindow(), 1);
    }

    public static void ShowWindowCommand2B()
    {
        ShowWindow(GetActiveWindow(), 2);
    }

    public static void ShowWindowCommandMinus77()
    {
        ShowWindow(GetActiveWindow(), -77);
    }

    public static void MoveWindowByOffsetE(Vector2 offset, int width, int height)
    {
        IntPtr hWnd = GetActiveWindow();
        WindowRect rect;
        GetWindowRect(hWnd, out rect);

        int xPos = rect.Left + (int)offset.x;
        int yPos = rect.Top - (int)offset.y;
        MoveWindow(hWnd, xPos, yPos, width, height, false);
    }

    public static void SetWindowLongMinus26On()
    {
        SetWindowLong(GetActiveWindow(), -26, 0x8B);
        IsInteractive = true;
    }

    public static void ShowWindowCommand1D()
    {
        ShowWindow(GetActiveWindow(), 1);
    }

    public static void InvokeSetWindowLong79OffC()
    {
        SetWindowLong79Off();
    }

    public static void ShowWindowCommand6B()
    {
        ShowWindow(GetActiveWindow(), SW_MINIMIZE);
    }

    public static void ShowWindowCommand7C()
    {
        ShowWindow(GetActiveWindow(), 7);
    }

    public static void MoveWindowByOffsetAndRedrawC(Vector2 offset, int width, int height)
    {
        IntPtr hWnd = GetActiveWindow();
        WindowRect rect;
        GetWindowRect(hWnd, out rect);

        int xPos = rect.Left + (int)offset.x;
        int yPos = rect.Top - (int)offset.y;
        MoveWindow(hWnd, xPos, yPos, width, height, true);
    }

    public static void ShowWindowCommand5B()
    {
        ShowWindow(GetActiveWindow(), 5);
    }

    public static void ShowWindowCommand1E()
    {
        ShowWindow(GetActiveWindow(), 1);
    }

    public static void ShowWindowCommand4C()
    {
        ShowWindow(GetActiveWindow(), 4);
    }

    public static void SetWindowLongMinus69Off()
    {
        SetWindowLong(GetActiveWindow(), -69, 0x3B);
        IsInteractive = false;
    }

    public static void InvokeSetWindowStyleOff()
    {
        // Forwards to SetWindowStyleOff, so it also clears IsInteractive. InvokeSetWindowStyleOffB
        // does the same.
        SetWindowStyleOff();
    }

    public static void InvokeSetWindowLongMinus35On()
    {
        SetWindowLongMinus35On();
    }

    public static void MoveWindowByOffsetAndRedrawD(Vector2 offset, int width, int height)
    {
        IntPtr hWnd = GetActiveWindow();
        WindowRect rect;
        GetWindowRect(hWnd, out rect);

        int xPos = rect.Left + (int)offset.x;
        int yPos = rect.Top - (int)offset.y;
        MoveWindow(hWnd, xPos, yPos, width, height, true);
    }

    public static void ShowWindowCommand5C()
    {
        ShowWindow(GetActiveWindow(), 5);
    }

    public static void ShowWindowCommand7D()
    {
        ShowWindow(GetActiveWindow(), 7);
    }

    // Switches the current window to a borderless popup style
    public static void SetWindowStyleOff()
    {
        // WS_POPUP | WS_VISIBLE = 0x80000000 | 0x10000000 = 0x90000000. The whole style is
        // replaced, so any caption, system menu, sizing frame and minimize or maximize boxes the
        // window had are dropped in the same call.
        SetWindowLong(GetActiveWindow(), GWL_STYLE, WS_POPUP | WS_VISIBLE);
        // Cleared together with the switch to the popup style; SetWindowStyleOn sets it back to
        // true.
        IsInteractive = false;
    }

    public static void ShowWindowCommand3()
    {
        // Uses SW_MAXIMIZE by name, as do the 3B to 3E variants.
        ShowWindow(GetActiveWindow(), SW_MAXIMIZE);
    }

    public static void ShowWindowCommand108()
    {
        ShowWindow(GetActiveWindow(), 108);
    }

    public static void ShowWindowCommand98()
    {
        ShowWindow(GetActiveWindow(), 98);
    }

    public static void InvokeSetWindowLong91OnB()
    {
        SetWindowLong91On();
    }

    public static void SetWindowLongMinus103On()
    {
        SetWindowLong(GetActiveWindow(), -103, 0xFFFFFF71);
        IsInteractive = true;
    }

    public static void InvokeSetWindowLongMinus77Off()
    {
        SetWindowLongMinus77Off();
    }

    public static void SetWindowLong12On()
    {
        SetWindowLong(GetActiveWindow(), 12, 0xFFFFFFA3);
        IsInteractive = true;
    }

    public static void SetWindowLong125Off()
    {
        SetWindowLong(GetActiveWindow(), 125, 0xFFFFFFEF);
        IsInteractive = false;
    }

    public static void MoveWindowByOffsetF(Vector2 offset, int width, int height)
    {
        IntPtr hWnd = GetActiveWindow();
        WindowRect rect;
        GetWindowRect(hWnd, out rect);

        int xPos = rect.Left + (int)offset.x;
        int yPos = rect.Top - (int)offset.y;
        MoveWindow(hWnd, xPos, yPos, width, height, false);
    }

    public static void SetWindowLong61On()
    {
        SetWindowLong(GetActiveWindow(), 61, 0xFFFFFF63);
        IsInteractive = true;
    }

    public static void SetWindowLong6Off()
    {
        SetWindowLong(GetActiveWindow(), 6, 0x58);
        IsInteractive = false;
    }

    public static void ShowWindowCommandMinus110()
    {
        ShowWindow(GetActiveWindow(), -110);
    }

    public static void ShowWindowCommand2C()
    {
        ShowWindow(GetActiveWindow(), 2);
    }

    public static void ShowWindowCommand1F()
    {
        ShowWindow(GetActiveWindow(), 1);
    }

    public static void MoveWindowByOffsetAndRedrawE(Vector2 offset, int width, int height)
    {
        IntPtr hWnd = GetActiveWindow();
        WindowRect rect;
        GetWindowRect(hWnd, out rect);

        int xPos = rect.Left + (int)offset.x;
        int yPos = rect.Top - (int)offset.y;
        MoveWindow(hWnd, xPos, yPos, width, height, true);
    }

    public static void SetWindowLong91On()
    {
        SetWindowLong(GetActiveWindow(), 91, 0x60);
        IsInteractive = true;
    }

    public static void ShowWindowCommand93()
    {
        ShowWindow(GetActiveWindow(), 93);
    }

    public static void SetWindowLong46Off()
    {
        SetWindowLong(GetActiveWindow(), 46, 0x72);
        IsInteractive = false;
    }

    public static void ShowWindowCommand101()
    {
        ShowWindow(GetActiveWindow(), 101);
    }

    public static void ShowWindowCommand6C()
    {
        ShowWindow(GetActiveWindow(), SW_MINIMIZE);
    }

    public static void ShowWindowCommand3B()
    {
        ShowWindow(GetActiveWindow(), SW_MAXIMIZE);
    }

    public static void InvokeSetWindowStyleOffB()
    {
        SetWindowStyleOff();
    }

    public static void ShowWindowCommand0B()
    {
        ShowWindow(GetActiveWindow(), 0);
    }

    public static void ShowWindowCommand44()
    {
        ShowWindow(GetActiveWindow(), 44);
    }

    public static void SetWindowLong30On()
    {
        SetWindowLong(GetActiveWindow(), 30, 0xFFFFFF40);
        IsInteractive = true;
    }

    public static void SetWindowLong66Off()
    {
        // Uses the same index as SetWindowLong66On but a different value and clears the flag.
        // Whichever of the two runs last decides both the stored value and IsInteractive.
        SetWindowLong(GetActiveWindow(), 66, 0x88);
        IsInteractive = false;
    }

    public static void ShowWindowCommand98B()
    {
        ShowWindow(GetActiveWindow(), 98);
    }

    public static void SetWindowLongMinus45Off()
    {
        SetWindowLong(GetActiveWindow(), -45, 0x1E);
        IsInteractive = false;
    }

    public static void InvokeSetWindowLongMinus32On()
    {
        SetWindowLongMinus32On();
    }

    // Switches the current window to the normal framed style
    public static void SetWindowStyleOn()
    {
        // WS_OVERLAPPEDWINDOW | WS_VISIBLE = 0x00CF0000 | 0x10000000 = 0x10CF0000. This replaces
        // the whole style, so a WS_POPUP bit set by SetWindowStyleOff is removed.
        SetWindowLong(GetActiveWindow(), GWL_STYLE, WS_OVERLAPPEDWINDOW | WS_VISIBLE);
        // Set back to true, mirroring SetWindowStyleOff.
        IsInteractive = true;
    }

    public static void ShowWindowCommand6D()
    {
        ShowWindow(GetActiveWindow(), SW_MINIMIZE);
    }

    public static void ShowWindowCommand3C()
    {
        ShowWindow(GetActiveWindow(), SW_MAXIMIZE);
    }

    public static void SetWindowLong84On()
    {
        SetWindowLong(GetActiveWindow(), 84, 0xFFFFFFAB);
        IsInteractive = true;
    }

    public static void SetWindowLong104Off()
    {
        SetWindowLong(GetActiveWindow(), 104, 0xFFFFFF67);
        IsInteractive = false;
    }

    public static void MoveWindowByOffsetG(Vector2 offset, int width, int height)
    {
        IntPtr hWnd = GetActiveWindow();
        WindowRect rect;
        GetWindowRect(hWnd, out rect);

        int xPos = rect.Left + (int)offset.x;
        int yPos = rect.Top - (int)offset.y;
        MoveWindow(hWnd, xPos, yPos, width, height, false);
    }

    public static void SetWindowLongMinus63On()
    {
        SetWindowLong(GetActiveWindow(), -63, 0xFFFFFF3C);
        IsInteractive = true;
    }

    public static void ShowWindowCommand0C()
    {
        ShowWindow(GetActiveWindow(), 0);
    }

    public static void InvokeSetWindowLongMinus32OnB()
    {
        SetWindowLongMinus32On();
    }

    public static void ShowWindowCommand5D()
    {
        ShowWindow(GetActiveWindow(), 5);
    }

    public static void SetWindowLongMinus77Off()
    {
        SetWindowLong(GetActiveWindow(), -77, 0x92);
        IsInteractive = false;
    }

    public static void SetWindowLongMinus32Off()
    {
        // Same index as SetWindowLongMinus32On with another value. The flag ends up false here and
        // true there.
        SetWindowLong(GetActiveWindow(), -32, 0xFFFFFFF2);
        IsInteractive = false;
    }

    public static void SetWindowLongMinus45OffB()
    {
        // Same index as SetWindowLongMinus45Off but sends a different value. Both versions clear
        // IsInteractive.
        SetWindowLong(GetActiveWindow(), -45, 0x14);
        IsInteractive = false;
    }

    public static void ShowWindowCommand1G()
    {
        ShowWindow(GetActiveWindow(), 1);
    }

    public static void InvokeSetWindowLong111OffB()
    {
        SetWindowLong111Off();
    }

    public static void ShowWindowCommand2D()
    {
        ShowWindow(GetActiveWindow(), 2);
    }

    public static void ShowWindowCommand85()
    {
        ShowWindow(GetActiveWindow(), 85);
    }

    public static void MoveWindowByOffsetAndRedrawF(Vector2 offset, int width, int height)
    {
        IntPtr hWnd = GetActiveWindow();
        WindowRect rect;
        GetWindowRect(hWnd, out rect);

        int xPos = rect.Left + (int)offset.x;
        int yPos = rect.Top - (int)offset.y;
        MoveWindow(hWnd, xPos, yPos, width, height, true);
    }

    public static void ShowWindowCommand1H()
    {
        ShowWindow(GetActiveWindow(), 1);
    }

    public static void InvokeSetWindowLong74Off()
    {
        SetWindowLong74Off();
    }

    public static void ShowWindowCommand8B()
    {
        ShowWindow(GetActiveWindow(), 8);
    }

    public static void MoveWindowByOffsetH(Vector2 offset, int width, int height)
    {
        IntPtr hWnd = GetActiveWindow();
        WindowRect rect;
        GetWindowRect(hWnd, out rect);

        int xPos = rect.Left + (int)offset.x;
        int yPos = rect.Top - (int)offset.y;
        MoveWindow(hWnd, xPos, yPos, width, height, false);
    }

    public static void ShowWindowCommand32()
    {
        ShowWindow(GetActiveWindow(), 32);
    }

    public static void MoveWindowByOffsetI(Vector2 offset, int width, int height)
    {
        IntPtr hWnd = GetActiveWindow();
        WindowRect rect;
        GetWindowRect(hWnd, out rect);

        int xPos = rect.Left + (int)offset.x;
        int yPos = rect.Top - (int)offset.y;
        MoveWindow(hWnd, xPos, yPos, width, height, false);
    }

    public static void ShowWindowCommand3D()
    {
        ShowWindow(GetActiveWindow(), SW_MAXIMIZE);
    }

    public static void ShowWindowCommand3E()
    {
        ShowWindow(GetActiveWindow(), SW_MAXIMIZE);
    }

    public static void ShowWindowCommand6E()
    {
        ShowWindow(GetActiveWindow(), SW_MINIMIZE);
    }

    public static void ShowWindowCommand7E()
    {
        ShowWindow(GetActiveWindow(), 7);
    }

    public static void ShowWindowCommand2E()
    {
        ShowWindow(GetActiveWindow(), 2);
    }

    public static void ShowWindowCommand7F()
    {
        ShowWindow(GetActiveWindow(), 7);
    }

    public static void ShowWindowCommandMinus31B()
    {
        ShowWindow(GetActiveWindow(), -31);
    }

    public static void SetWindowLongMinus101On()
    {
        SetWindowLong(GetActiveWindow(), -101, 0xFFFFFFF4);
        IsInteractive = true;
    }

    public static void SetWindowLongMinus21Off()
    {
        SetWindowLong(GetActiveWindow(), -21, 0x90);
        IsInteractive = false;
    }

    public static void ShowWindowCommand1I()
    {
        ShowWindow(GetActiveWindow(), 1);
    }

    public static void SetWindowLongMinus124Off()
    {
        // Shares its index with SetWindowLongMinus124On, which the two Invoke methods call.
        // Running this one afterwards overwrites that value and clears the flag.
        SetWindowLong(GetActiveWindow(), -124, 0xFFFFFFD2);
        IsInteractive = false;
    }

    public static void ShowWindowCommand2F()
    {
        ShowWindow(GetActiveWindow(), 2);
    }

    public static void ShowWindowCommand1J()
    {
        ShowWindow(GetActiveWindow(), 1);
    }

    public static void SetWindowLongMinus32On()
    {
        SetWindowLong(GetActiveWindow(), -32, 0xFFFFFF67);
        IsInteractive = true;
    }

    public static void ShowWindowCommand9()
    {
        // SW_RESTORE is the one named command used only here.
        ShowWindow(GetActiveWindow(), SW_RESTORE);
    }

    public static void MoveWindowByOffsetAndRedrawG(Vector2 offset, int width, int height)
    {
        // Repeats the redraw-variant arithmetic: new left = Left + (int)offset.x and new top = Top
        // - (int)offset.y. The window is repainted because true is passed below.
        IntPtr hWnd = GetActiveWindow();
        WindowRect rect;
        GetWindowRect(hWnd, out rect);

        int xPos = rect.Left + (int)offset.x;
        int yPos = rect.Top - (int)offset.y;
        MoveWindow(hWnd, xPos, yPos, width, height, true);
    }
}
