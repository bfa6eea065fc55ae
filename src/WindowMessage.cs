/// <summary>
/// Window message ids the hooks look at.
/// </summary>
public enum WindowMessage : uint
{
    WM_DROPFILES = 0x0233
}
