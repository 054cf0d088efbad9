/*
 * Declares COM interface and enum definitions through which the program drives an external table
 * component. An IManager creates an ITable, which loads a file and exposes its attributes by
 * global index or as a leaf-attribute iterator. Each attribute comes back as IAttributeBase, whose
 * BaseType tells leaf from group, and IAttribute adds a name and comment. Every member is an
 * InternalCall stub, so calls go through COM interop and string arguments and results are
 * marshaled as BSTRs.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace InfoZoomTable
{
    /// <summary>
    /// TypeIdentifier lets the runtime treat this enum as the same type as a matching definition
    /// elsewhere; the values start at 1, so a default-initialised value matches neither named
    /// member.
    /// </summary>
    [CompilerGenerated]
    [TypeIdentifier("3119c9bf-2622-44b8-8b38-90d2f7c5354f", "InfoZoomTable.AttributeBaseType")]
    public enum AttributeBaseType
    {
        attrLeaf = 1,
        attrGroup = 2
    }
}
namespace InfoZoomTable
{
    /// <summary>
    /// Guid and TypeIdentifier give type equivalence: the runtime treats this interface as the same
    /// type as any equivalent declaration with this identity, which is why the GUID must stay
    /// unchanged.
    /// </summary>
    [ComImport]
    [Guid("5C2A4AE0-DDEC-41AD-84AF-E5C15AEA641D")]
    [TypeIdentifier]
    [CompilerGenerated]
    public interface IAttribute : IAttributeBase
    {
        /// <summary>
        /// The getter and setter share one DispId, as a COM property get and put do; changing the
        /// ID on only one accessor would split them.
        /// </summary>
        [DispId(1610743808)]
        string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1610743808)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1610743808)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(1610743819)]
        string Comment
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1610743819)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1610743819)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }

    [ComImport]
    [CompilerGenerated]
    [Guid("81D6C864-C29D-4179-BBD9-296A48A5C998")]
    [TypeIdentifier]
    public interface IAttributeBase
    {
        /// <summary>
        /// Read-only; callers use it to decide whether an IAttributeBase can be treated as a leaf
        /// or a group.
        /// </summary>
        [DispId(1610743810)]
        AttributeBaseType BaseType
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1610743810)]
            get;
        }
    }

    [ComImport]
    [CompilerGenerated]
    [Guid("216794E1-99E1-4464-A560-FE1B0B56F8F6")]
    [TypeIdentifier]
    public interface IAttributeIterator
    {
        /// <summary>
        /// Only the element count is declared here, so this iterator can report how many leaf
        /// attributes exist but not step through them.
        /// </summary>
        [DispId(1610743809)]
        int Count
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1610743809)]
            get;
        }
    }

    [ComImport]
    [CompilerGenerated]
    [Guid("9434383A-6EA0-4FA1-A279-25B450CAA6F3")]
    [TypeIdentifier]
    public interface ITable
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1610743812)]
        void Refresh();

        [DispId(1610743813)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void Clear();

        /// <summary>
        /// Returns the leaf attributes as an iterator rather than an array, so its size is read
        /// through IAttributeIterator.Count.
        /// </summary>
        [DispId(1610743987)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAttributeIterator GetAllLeafAttributes();

        [DispId(1610743988)]
        int CountAttributes
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1610743988)]
            get;
        }

        /// <summary>
        /// The result is typed as the base interface; callers check BaseType before treating it as
        /// a named IAttribute.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1610743989)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAttributeBase GetAttributeAtIndex([In] int GlobalIndex);

        /// <summary>
        /// Returns the component's bool verdict instead of throwing, so callers must check it
        /// themselves.
        /// </summary>
        [DispId(1610744005)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        bool SetLicenseCode([In][MarshalAs(UnmanagedType.BStr)] string LicenseCode);

        [DispId(1610744006)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        bool SetRegistryPath([In][MarshalAs(UnmanagedType.BStr)] string RegistryEntry);

        [DispId(1610744025)]
        string ImportDelimiter
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1610744025)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1610744025)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(1610744027)]
        string ImportQuote
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1610744027)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1610744027)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// With the defaults, LoadFile(name) analyses the file, keeps values, shows no import
        /// dialog and does not import the data source.
        /// </summary>
        [DispId(1610744039)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void LoadFile([In][MarshalAs(UnmanagedType.BStr)] string filename, [In] bool bAnalyse = true, [In] bool bIgnoreValues = false, [In] bool bShowImportDialog = false, [In] bool bImportDataSource = false);
    }
}
namespace Table2COM
{
    [ComImport]
    [CompilerGenerated]
    [Guid("D89F49DA-BAA3-475D-A392-536F3A9A4986")]
    [TypeIdentifier]
    public interface IManager
    {
        /// <summary>
        /// The license key is optional; the call hands back a new ITable from the external
        /// component.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1610743808)]
        [return: MarshalAs(UnmanagedType.Interface)]
        InfoZoomTable.ITable CreateNew([In][MarshalAs(UnmanagedType.BStr)] string LicenseKey = "");
    }
}
