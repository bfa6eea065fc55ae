/// <summary>
/// Hook ids for SetWindowsHookEx.
/// </summary>
public enum HookType : int
{
    WH_GETMESSAGE = 3
}
