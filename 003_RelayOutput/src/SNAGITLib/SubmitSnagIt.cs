/*
 * Declares local COM interop definitions, marked as embedded type identifiers, for an asynchronous
 * output interface, an image-output options interface and the enums they exchange. Both interfaces
 * derive straight from IUnknown, so their members map to vtable slots in declared order.
 */
using System;
using System.Runtime.InteropServices;

namespace SNAGITLib
{
#pragma warning disable 1591

    [Guid("A89B3151-8548-4514-891C-124D655A3583")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [TypeIdentifier]
    public interface ISnagItAsyncOutput
    {

        void StartAsyncOutput();

        /// <summary>
        /// With no MarshalAs, this Boolean crosses the COM boundary as VARIANT_BOOL, the default
        /// for COM interface methods.
        /// </summary>
        void FinishAsyncOutput([In] Boolean bOutputSucceeded);
    }

    [Guid("54D2C93D-CC52-4BCF-9C19-F5247D4EFE5A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [TypeIdentifier]
    public interface ISnagItOutputImageOptions
    {

        /// <summary>
        /// The getter's slot comes before the setter's, and both pass the options object as a COM
        /// interface pointer of its declared type.
        /// </summary>
        ISnagItImageFileTypeOptions FileTypeOptions { [return: MarshalAs(UnmanagedType.Interface)] get; [param: In][param: MarshalAs(UnmanagedType.Interface)] set; }
    }

    /// <summary>
    /// The scope GUID and name let the runtime treat this enum as equivalent to the same type
    /// embedded in other assemblies.
    /// </summary>
    [TypeIdentifier("49a23f8b-91b7-49ab-8dc3-8e4f56fcb17a", "SNAGITLib.componentInitializeType")]
    [Guid("6C962202-5635-4F42-8BDE-45F2F96A9763")]
    public enum componentInitializeType
    {

        cirUnused,
    }

    [TypeIdentifier("49a23f8b-91b7-49ab-8dc3-8e4f56fcb17a", "SNAGITLib.componentTerminateType")]
    [Guid("DC65AC70-E543-4FC5-AF27-4106487B6834")]
    public enum componentTerminateType
    {

        ctrHostShutdown,

        ctrPackageUninstall,
    }

    [TypeIdentifier("49a23f8b-91b7-49ab-8dc3-8e4f56fcb17a", "SNAGITLib.snagDocumentType")]
    [Guid("8B281084-D9BB-4DFF-8FAD-6CC6B357828D")]
    public enum snagDocumentType
    {

        sdtImage,

        sdtVideo,
    }

    [TypeIdentifier("49a23f8b-91b7-49ab-8dc3-8e4f56fcb17a", "SNAGITLib.snagImageFileType")]
    [Guid("B98CEF66-B0A7-4A4E-B670-A3EBBFEC62B1")]
    public enum snagImageFileType
    {

        /// <summary>
        /// Explicit values keep numbering aligned with the library despite gaps such as 1 and 8.
        /// </summary>
        siftUnknown = -1,

        siftBMP = 0,

        siftTIFF = 2,

        siftJPEG = 3,

        siftGIF = 4,

        siftPNG = 5,

        siftTGA = 6,

        siftRAS = 7,

        siftWMF = 9,

        siftEPS = 11,

        siftOS2 = 17,

        siftWFX = 18,

        siftEMF = 19,

        siftWPG = 20,

        siftPSD = 21,

        siftICO = 22,

        siftCUR = 23,

        siftPDF = 24,

        siftSNAG = 25,

        siftMHT = 27
    }

    [TypeIdentifier("49a23f8b-91b7-49ab-8dc3-8e4f56fcb17a", "SNAGITLib.snagVideoFileType")]
    [Guid("AE9BDC3A-1FFD-4B42-8FAF-B408FCC269B9")]
    public enum snagVideoFileType
    {

        /// <summary>
        /// Uses -1 for unknown, matching the image enum.
        /// </summary>
        svftUnknown = -1,

        svftMP4 = 0,
    }

#pragma warning restore 1591
}
