/*
 * Declares a handle-and-lParam filter callback and a struct carrying one window message's fields.
 */
using System;

public delegate bool MessageFilterHandler(IntPtr handle, IntPtr lParam);

public struct MessageHookData
{
    public IntPtr LParam;
    public IntPtr WParam;
    public WindowMessage Message;
    public IntPtr Hwnd;
}
