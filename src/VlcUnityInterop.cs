/*
 * Exposes the native VLCUnityPlugin library through public static wrappers: fetching its render
 * event function pointer, attaching a Vulkan texture to a media player handle, and setting that
 * player's output bit depth.
 */
using System;
using System.Runtime.InteropServices;
public static class VlcUnityInterop
{
    private const string PluginName = "VLCUnityPlugin";

    public static IntPtr GetRenderEventFunction()
    {
        return NativeGetRenderEventFunc();
    }

    public static bool SetUnityTextureVulkan(IntPtr mediaPlayer, IntPtr texture)
    {
        return NativeSetUnityTextureVulkan(mediaPlayer, texture);
    }

    public static void SetBitDepthFormat(IntPtr mediaPlayer, BitDepth bitDepth)
    {
        // The enum is cast so the native side receives its plain numeric value, 8 or 16.
        NativeSetBitDepthFormat(mediaPlayer, (int)bitDepth);
    }

    /// <summary>
    /// EntryPoint binds each private method to the exported symbol name, so the managed names can
    /// differ from the native ones.
    /// </summary>
    [DllImport(PluginName, EntryPoint = "libvlc_unity_set_unity_texture_vulkan", CallingConvention = CallingConvention.Cdecl)]
    private static extern bool NativeSetUnityTextureVulkan(IntPtr mediaPlayer, IntPtr texture);

    [DllImport(PluginName, EntryPoint = "libvlc_unity_set_bit_depth_format", CallingConvention = CallingConvention.Cdecl)]
    private static extern void NativeSetBitDepthFormat(IntPtr mediaPlayer, int bitDepth);

    [DllImport(PluginName, EntryPoint = "GetRenderEventFunc", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr NativeGetRenderEventFunc();
}
