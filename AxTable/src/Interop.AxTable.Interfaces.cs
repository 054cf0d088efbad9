/*
 * Declares managed views of COM interfaces so .NET code can drive a native table component through
 * the runtime's COM interop. They cover an attribute collection that can be added to, deleted
 * from, reordered and scrolled, records with per-attribute values and selection flags, and
 * iterators over records and query names. Error details, key event arguments and per-query
 * commands are covered too. Every member is an InternalCall stub, so the runtime forwards each
 * call to the native object and marshals strings as BSTRs, interface pointers as COM interfaces
 * and object values as VARIANTs. An interface that derives from another redeclares the inherited
 * members with new, so that they keep their slots at the start of its own layout.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace AxTable
{

    /// <summary>
    /// For an imported interface the runtime builds the call table from the declaration order, so
    /// inserting, removing or reordering members here would send calls to the wrong native slot.
    /// </summary>
    [ComImport, Guid("8AE63201-E8EC-4BD1-8354-CB2E40634F2A"), TypeLibType((short)0x1040)]
    public interface IAttributes : ICollectionBase
    {
        /// <summary>
        /// Redeclared with new because interop does not carry base-interface slots into a derived
        /// imported interface; this copy must stay first to line up with ICollectionBase.
        /// </summary>
        [DispId(1)]
        new int Count
        {
            [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        /// <summary>
        /// The custom marshaler from the CustomMarshalers assembly wraps the native enumerator in a
        /// .NET IEnumerator, which is what lets foreach walk the collection.
        /// </summary>
        [DispId(-4), TypeLibFunc((short)0x1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        /// <summary>
        /// DispId 0 makes this the default member, so late-bound callers can index the collection
        /// without naming a property.
        /// </summary>
        [DispId(0)]
        IAttributeBase this[[In] int idx]
        {
            [DispId(0), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Occurence defaults to 1 when omitted; C# copies optional defaults into each call site,
        /// so changing a default here only takes effect once callers are recompiled.
        /// </summary>
        [DispId(1610809345), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAttributeBase GetAttribute([In, MarshalAs(UnmanagedType.BStr)] string Name, [In] int Occurence = 1);

        [DispId(1610809346), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAttributeBase AddAttribute([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, MarshalAs(UnmanagedType.BStr)] string Format = "");

        /// <summary>
        /// Takes both an "of" attribute and a "per" attribute; AddSummaryOf below is the same
        /// request without the "per" argument, and Name and Format may be left at their defaults.
        /// </summary>
        [DispId(1610809347), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAttributeBase AddSummary([In] FunctionType FunctionType, [In, MarshalAs(UnmanagedType.Interface)] IAttribute pOfAttribute, [In, MarshalAs(UnmanagedType.Interface)] IAttributeBase pPerAttribute, [In, MarshalAs(UnmanagedType.BStr)] string Name = "", [In, MarshalAs(UnmanagedType.BStr)] string Format = "");

        [DispId(1610809348), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAttributeBase AddSummaryOf([In] FunctionType FunctionType, [In, MarshalAs(UnmanagedType.Interface)] IAttribute pOfAttribute, [In, MarshalAs(UnmanagedType.BStr)] string Name = "", [In, MarshalAs(UnmanagedType.BStr)] string Format = "");

        /// <summary>
        /// The expression text is passed to the native side unchanged as a BSTR; nothing in this
        /// declaration checks it.
        /// </summary>
        [DispId(1610809349), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAttributeBase AddExpression([In, MarshalAs(UnmanagedType.BStr)] string Expression, [In, MarshalAs(UnmanagedType.BStr)] string Name = "", [In, MarshalAs(UnmanagedType.BStr)] string Format = "");

        /// <summary>
        /// Only Format can be given here, not a Name.
        /// </summary>
        [DispId(1610809350), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAttributeBase AddLink([In, MarshalAs(UnmanagedType.Interface)] IAttribute pOriginalAttribute, [In, MarshalAs(UnmanagedType.BStr)] string Format = "");

        /// <summary>
        /// Takes an attribute group as IAttributeBase, whereas the summary and link methods take a
        /// plain IAttribute.
        /// </summary>
        [DispId(1610809351), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAttributeBase AddDrillDownAttribute([In, MarshalAs(UnmanagedType.Interface)] IAttributeBase pOriginalAttributeGroup);

        [DispId(1610809352), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAttributeBase AddAttributeGroup([In, MarshalAs(UnmanagedType.BStr)] string Name);

        /// <summary>
        /// Delete removes by reference, while DeleteItem below removes by position.
        /// </summary>
        [DispId(1610809353), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void Delete([In, MarshalAs(UnmanagedType.Interface)] IAttributeBase pAttribute);

        [DispId(1610809354), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void DeleteItem([In] int idx);

        [DispId(1610809355), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SelectAll([In] bool SelectionFlag);

        /// <summary>
        /// MoveBefore and MoveAfter each take the attribute to move plus an anchor, and each
        /// returns an IAttributeBase.
        /// </summary>
        [DispId(1610809356), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAttributeBase MoveBefore([In, MarshalAs(UnmanagedType.Interface)] IAttributeBase pMovedAttribute, [In, MarshalAs(UnmanagedType.Interface)] IAttributeBase pNextAttribute);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1610809357)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAttributeBase MoveAfter([In, MarshalAs(UnmanagedType.Interface)] IAttributeBase pMovedAttribute, [In, MarshalAs(UnmanagedType.Interface)] IAttributeBase pPreviousAttribute);

        /// <summary>
        /// Declared as a SpecialName get_ method because C# cannot declare a named property that
        /// takes an argument; COM still sees it as a property read with one parameter.
        /// </summary>
        [DispId(1610809358), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), SpecialName]
        int get_AttributeSubIndex([In, MarshalAs(UnmanagedType.Interface)] IAttributeBase pVal);

        /// <summary>
        /// ScrollToTop and ScrollToBottom take no argument and return an IAttributeBase, while
        /// ScrollAttributeToTop takes the attribute to bring to the top.
        /// </summary>
        [DispId(1610809359), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAttributeBase ScrollToTop();

        [DispId(1610809360), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ScrollAttributeToTop([In, MarshalAs(UnmanagedType.Interface)] IAttributeBase pAttribute);

        [DispId(1610809361), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAttributeBase ScrollToBottom();
    }

    /// <summary>
    /// Base shape for countable, enumerable collections; its two members must remain in this order
    /// because derived interfaces redeclare them in the same sequence.
    /// </summary>
    [ComImport, Guid("B4E0256B-E233-4389-8890-0E602AB2F0EB"), TypeLibType((short)0x1040)]
    public interface ICollectionBase : IEnumerable
    {
        [DispId(1)]
        int Count
        {
            [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        /// <summary>
        /// Redeclared with new so the COM-marshaled enumerator replaces IEnumerable.GetEnumerator
        /// for callers holding this interface.
        /// </summary>
        [DispId(-4), TypeLibFunc((short)0x1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }

    /// <summary>
    /// ErrorMessage can be read and written, ErrorCode is read-only, and the last three properties
    /// are write-only.
    /// </summary>
    [ComImport, Guid("50B033CE-5180-4419-B6F0-65A1297F7A30"), TypeLibType((short)0x1040)]
    public interface IError
    {
        [DispId(1610743808)]
        int ErrorCode { [DispId(1610743808), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }

        [DispId(1610743809)]
        string ErrorMessage
        {
            [DispId(1610743809), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            // The setter uses the same DispId as the getter, as COM requires for a property get
            // and put pair.
            [DispId(1610743809), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// With no getter, ErrorType, ReportError and SimulatedUserAction can be assigned from .NET
        /// but never read back through this interface.
        /// </summary>
        [DispId(1610743811)]
        int ErrorType { [DispId(1610743811), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: In] set; }

        [DispId(1610743812)]
        bool ReportError { [DispId(1610743812), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: In] set; }

        [DispId(1610743813)]
        int SimulatedUserAction { [DispId(1610743813), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: In] set; }
    }

    /// <summary>
    /// Each call names a query, and commands within it are addressed by CommandIndex;
    /// GetCommandCount gives the number to iterate over.
    /// </summary>
    [ComImport, Guid("EF0897EA-1BA8-4B53-A980-54AD0B9EFC9C"), TypeLibType((short)0x1040)]
    public interface IIZCommands
    {
        [DispId(1610743808), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int GetCommandCount([In, MarshalAs(UnmanagedType.BStr)] string QueryName);

        [DispId(1610743809), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetCommandName([In, MarshalAs(UnmanagedType.BStr)] string QueryName, [In] int CommandIndex);

        [DispId(1610743810), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetCommandParameter([In, MarshalAs(UnmanagedType.BStr)] string QueryName, [In] int CommandIndex);

        /// <summary>
        /// Pairs with GetCommandParameter, taking the same query name and index plus the new
        /// parameter text.
        /// </summary>
        [DispId(1610743811), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetCommandParameter([In, MarshalAs(UnmanagedType.BStr)] string QueryName, [In] int CommandIndex, [In, MarshalAs(UnmanagedType.BStr)] string Parameter);
    }

    /// <summary>
    /// Shift is read-only, while KeyCode can also be written back to the native event object.
    /// </summary>
    [ComImport, Guid("96E0C846-95EE-45B3-B8DB-7C31C2B1A4E1"), TypeLibType((short)0x1040)]
    public interface IIZKeyEvent
    {
        [DispId(1610743808)]
        int Shift { [DispId(1610743808), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }

        [DispId(1610743809)]
        int KeyCode { [DispId(1610743809), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [DispId(1610743809), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: In] set; }
    }

    /// <summary>
    /// CharCode is both readable and writable on the native event object.
    /// </summary>
    [ComImport, Guid("E2B342AF-1C26-4118-B041-FC942C23E69A"), TypeLibType((short)0x1040)]
    public interface IIZKeyPressEvent
    {
        [DispId(1610743808)]
        int CharCode { [DispId(1610743808), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [DispId(1610743808), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: In] set; }
    }

    /// <summary>
    /// Declared as explicit Start and MoveNext calls rather than IEnumerable, so callers step
    /// through query names by hand; what Start's result and the end of the sequence look like is
    /// left to the native implementation.
    /// </summary>
    [ComImport, Guid("BA15BD4D-5107-4E92-BBBE-FBA3BEA1A00D"), TypeLibType((short)0x1040)]
    public interface IQueryNameIterator
    {
        [DispId(1610743808), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        bool Start();

        [DispId(1610743809)]
        int Count { [DispId(1610743809), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }

        [DispId(1610743810), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string MoveNext();
    }

    /// <summary>
    /// Values are looked up by passing an IAttribute rather than an index or name.
    /// </summary>
    [ComImport, Guid("CA64ADAE-EC53-463C-8D4E-6E613813D681"), TypeLibType((short)0x1040)]
    public interface IRecord
    {
        /// <summary>
        /// IndexerName exposes the indexer as a property called Value, and DispId 0 also makes it
        /// the default member for late-bound callers; values cross as VARIANTs.
        /// </summary>
        [DispId(0), IndexerName("Value")]
        object this[[In, MarshalAs(UnmanagedType.Interface)] IAttribute pAttribute]
        {
            [DispId(0), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(0), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In, MarshalAs(UnmanagedType.Struct)]
            set;
        }

        /// <summary>
        /// Declared as a SpecialName method because the read needs the attribute argument; it
        /// returns a BSTR rather than a VARIANT.
        /// </summary>
        [DispId(1610743810), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), SpecialName]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_StringValue([In, MarshalAs(UnmanagedType.Interface)] IAttribute pAttribute);

        /// <summary>
        /// get_Selected and set_Selected share one DispId so that COM treats them as a single
        /// property with a get and a put side.
        /// </summary>
        [DispId(1610743811), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), SpecialName]
        bool get_Selected([In, MarshalAs(UnmanagedType.Interface)] IAttribute pAttribute);

        [SpecialName, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1610743811)]
        void set_Selected([In, MarshalAs(UnmanagedType.Interface)] IAttribute pAttribute, [In] bool pVal);

        /// <summary>
        /// Delete takes no argument and acts on this record.
        /// </summary>
        [DispId(1610743813), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void Delete();

        /// <summary>
        /// Another parameterized read, returning an int for the given attribute.
        /// </summary>
        [DispId(1610743814), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), SpecialName]
        int get_ValueColor([In, MarshalAs(UnmanagedType.Interface)] IAttribute pAttribute);
    }
    /// <summary>
    /// Follows the same explicit Start and MoveNext stepping as IQueryNameIterator, but yields
    /// IRecord objects.
    /// </summary>
    [ComImport, Guid("6E2EE864-9EDA-4CA6-B3D9-A8111B74E1B9"), TypeLibType((short)0x1040)]
    public interface IRecordIterator
    {
        [DispId(1610743808), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        bool Start();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1610743809)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IRecord MoveNext();

        [DispId(1610743810)]
        int Count { [DispId(1610743810), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }

        /// <summary>
        /// AddNew returns the new record as an IRecord, so its values can be set through the
        /// indexer right away.
        /// </summary>
        [DispId(1610743811), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IRecord AddNew();
    }
}
