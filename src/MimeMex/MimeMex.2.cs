using System;

using System.Collections;

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


using System.Security.Cryptography;

internal class SettingsCache
{
    internal static Hashtable Entries;
}

namespace MimeMex
{
    [ComImport, Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IObjectSafety
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetInterfaceSafetyOptions(ref Guid riid, out int pdwSupportedOptions, out int pdwEnabledOptions);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions);
    }

#region Public enums
    public enum Enum_VideoFormat: int
    {
        Pal,                                                                    // Pal video format
        Ntsc                                                                    // Ntsc video format
    }
    public enum Enum_CompressionQuality: int
    {
        eCQ_HIGH,
        eCQ_STANDARD,
        Low,
        eCQ_AUTOMATIC                                                           // Best guess given the size on the media
    }
    public enum Enum_AudioFormat : int
    {
        eAF_MPEG,
        Lpcm,
        Ac3Stereo,                                                              // 2.0 stereo channels
        Ac3Surround                                                             // 5.1 surround channels
    }


    public enum Enum_SettingsType                                               // The general sections available in the xml settings
    {
        eST_None,

        eST_VideoFormat,
        eST_VideoCompressionQuality,
        eST_VideoAudioFormat,
        eST_VideoDiscType,

        eST_SlideshowFormat,
        eST_SlideshowCompressionQuality,
        eST_SlideshowAudioFormat,
        eST_SlideshowDiscType,

        eST_MenuTemplate,
        eST_DataDiscConversion,
        eST_DiscRecoder,
        eST_MenuThumbnailPath
    }

    public enum Enum_VideoDiscType : int
    {
        Vcd,
        Svcd
    }
    public enum Enum_DiscConversionSetting
    {
        eDCS_None,                                                              // Don't make any conversions when burning a data disc. Copy tracks as shown
        Mp3,                                                                    // Convert the audio tracks to mp3 format
        Nda,                                                                    // Convert the audio tracks to nda format
        Wma                                                                     // Convert the audio tracks to wma format
    }
#endregion
}
