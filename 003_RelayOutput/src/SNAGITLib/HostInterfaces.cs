using System;
using System.Runtime.InteropServices;

namespace SNAGITLib
{
#pragma warning disable 1591

    // The host's interfaces that both output plug-ins implement or call, with only the members
    // their code uses. Each plug-in compiles its own copy of this file.

    [Guid("D6A3C1E2-5B7F-4E0A-9C21-3F8E2B6A4D10")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [TypeIdentifier]
    public interface IComponent
    {
    }

    [Guid("D6A3C1E2-5B7F-4E0A-9C21-3F8E2B6A4D11")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [TypeIdentifier]
    public interface IComponentInitialize
    {
        /// <summary>
        /// obj is the host object: ISnagIt, and also ISnagItAsyncOutput and
        /// ISnagitStatusReporterOutput.
        /// </summary>
        void InitializeComponent([In][MarshalAs(UnmanagedType.IUnknown)] object obj, [In] IComponent component, [In] componentInitializeType type);
    }

    [Guid("D6A3C1E2-5B7F-4E0A-9C21-3F8E2B6A4D12")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [TypeIdentifier]
    public interface IComponentTerminate
    {
        void TerminateComponent([In] componentTerminateType termType);
    }

    [Guid("D6A3C1E2-5B7F-4E0A-9C21-3F8E2B6A4D13")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [TypeIdentifier]
    public interface SnagItOutputPreferences
    {
        /// <summary>The folder the package is installed in.</summary>
        string PackageDir { [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>The folder where the package keeps its settings files.</summary>
        string PreferencesDir { [return: MarshalAs(UnmanagedType.BStr)] get; }
    }

    [Guid("D6A3C1E2-5B7F-4E0A-9C21-3F8E2B6A4D14")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [TypeIdentifier]
    public interface IComponentWantsCategoryPreferences
    {
        void SetComponentCategoryPreferences([In] SnagItOutputPreferences prefs);
    }

    [Guid("D6A3C1E2-5B7F-4E0A-9C21-3F8E2B6A4D15")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [TypeIdentifier]
    public interface IOutput
    {
        void Output();
    }

    [Guid("D6A3C1E2-5B7F-4E0A-9C21-3F8E2B6A4D16")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [TypeIdentifier]
    public interface IOutput2
    {
        void CancelOutput();
    }

    [Guid("D6A3C1E2-5B7F-4E0A-9C21-3F8E2B6A4D17")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [TypeIdentifier]
    public interface IOutputMenu
    {
        /// <summary>The menu as XML: menuitem elements with label and id, and menuseparator.</summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetOutputMenuData();

        void SelectOutputMenuItem([In][MarshalAs(UnmanagedType.BStr)] string id);
    }

    [Guid("D6A3C1E2-5B7F-4E0A-9C21-3F8E2B6A4D18")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [TypeIdentifier]
    public interface IPackageOptionsUI
    {
        void ShowPackageOptionsUI();
    }

    [Guid("D6A3C1E2-5B7F-4E0A-9C21-3F8E2B6A4D19")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [TypeIdentifier]
    public interface IPackageSetup
    {
        void Install();

        void Uninstall();
    }

    [Guid("D6A3C1E2-5B7F-4E0A-9C21-3F8E2B6A4D1A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [TypeIdentifier]
    public interface ISnagItImageFileTypeOptions
    {
        snagImageFileType FileType { get; [param: In] set; }
    }

    [Guid("D6A3C1E2-5B7F-4E0A-9C21-3F8E2B6A4D1B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [TypeIdentifier]
    public interface ISnagIt
    {
        /// <summary>The host's main window (HWND), the owner of the plug-in's windows.</summary>
        int ParentWindowHandle { get; }

        /// <summary>The kind of the current capture.</summary>
        snagDocumentType CurrentDocumentType { get; }

        /// <summary>True when the output was started from the host's editor.</summary>
        bool IsOutputFromEditor { get; }

        /// <summary>How SaveCurrentDocument writes an image.</summary>
        ISnagItOutputImageOptions OutputImageOptions { [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// Saves the current capture to fileName: an image in OutputImageOptions' file type, a
        /// video as MP4.
        /// </summary>
        void SaveCurrentDocument([In][MarshalAs(UnmanagedType.BStr)] string fileName);
    }

    [Guid("D6A3C1E2-5B7F-4E0A-9C21-3F8E2B6A4D1C")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [TypeIdentifier]
    public interface ISnagitStatusReporterOutput
    {
        void StartOutputProgress([In] bool bCancelable, [In] bool bCancelEnabled);

        /// <summary>Progress in whole percent.</summary>
        void ReportOutputProgress([In] int percent);

        void FinishOutputProgress([In] bool bSucceeded, [In][Out][MarshalAs(UnmanagedType.BStr)] ref string outputUrl);

        /// <summary>
        /// Shows the host's toaster; when bClickable, a click opens url.
        /// </summary>
        void ShowToaster([In][Out][MarshalAs(UnmanagedType.BStr)] ref string caption, [In][Out][MarshalAs(UnmanagedType.BStr)] ref string text,
            [In][Out][MarshalAs(UnmanagedType.BStr)] ref string icon, [In] bool bClickable, [In][Out][MarshalAs(UnmanagedType.BStr)] ref string url);
    }

#pragma warning restore 1591
}
