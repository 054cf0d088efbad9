#pragma warning disable 1591

namespace AxTable
{
    /// <summary>
    /// The Guid is the interface ID the runtime passes to QueryInterface when a COM object is cast
    /// to IAttribute, so it must equal the native interface's ID or every cast fails. FDual with
    /// FDispatchable makes the interface reachable both through its vtable and through IDispatch by
    /// DispId. Early-bound C# calls use the vtable, whose slots follow the order of the
    /// declarations below, so reordering, inserting or removing a member moves every later call
    /// onto the wrong native method.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.Guid("5C2A4AE0-DDEC-41AD-84AF-E5C15AEA641D")]
    public interface IAttribute : IAttributeBase
    {
        /// <summary>
        /// Getter and setter share one DispId, as every read-write property here does. A late-bound
        /// caller tells them apart by the invoke kind (property get versus property put), not by
        /// number.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610743808)]
        string Name
        {
            // BStr marshaling turns the returned native BSTR into a managed string and frees the
            // native copy; a null BSTR arrives as null.
            [System.Runtime.InteropServices.DispId(1610743808)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            // In makes the string one-way: the marshaler allocates a BSTR for the call and frees
            // it afterwards, and nothing the native side writes is copied back.
            [System.Runtime.InteropServices.DispId(1610743808)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Read-only: with no setter declared, assigning BaseType does not compile, and the enum
        /// value crosses as its numeric value.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610743810)]
        AttributeBaseType BaseType
        {
            [System.Runtime.InteropServices.DispId(1610743810)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Like every bool in these interfaces, the value crosses as a COM VARIANT_BOOL (true is
        /// -1, false is 0), and default marshaling converts it in both directions. Because no
        /// member uses PreserveSig, each native call returns an HRESULT, and a failing one is
        /// thrown as an exception rather than returned.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610743811)]
        bool Selected
        {
            [System.Runtime.InteropServices.DispId(1610743811)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispId(1610743811)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In]
            set;
        }

        /// <summary>
        /// In this run the DispIds rise by two after each read-write property and by one after each
        /// read-only property or method, from Name at 1610743808 through SetTag at 1610743823.
        /// Late-bound callers depend on these exact numbers.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610743813)]
        bool Visible
        {
            [System.Runtime.InteropServices.DispId(1610743813)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispId(1610743813)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In]
            set;
        }

        [System.Runtime.InteropServices.DispId(1610743815)]
        bool Shown
        {
            [System.Runtime.InteropServices.DispId(1610743815)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispId(1610743815)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In]
            set;
        }

        [System.Runtime.InteropServices.DispId(1610743817)]
        bool AllowEditComment
        {
            [System.Runtime.InteropServices.DispId(1610743817)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispId(1610743817)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In]
            set;
        }

        [System.Runtime.InteropServices.DispId(1610743819)]
        string Comment
        {
            [System.Runtime.InteropServices.DispId(1610743819)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispId(1610743819)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Read-only string: managed code can read Uuid but cannot assign it, since only a getter
        /// is declared.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610743821)]
        string Uuid
        {
            [System.Runtime.InteropServices.DispId(1610743821)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Redeclared with new at the same DispId as IAttributeBase.GetTag, because the IAttribute
        /// vtable holds only members declared in this interface; new only silences the hiding
        /// warning. A call through an IAttribute reference binds to this slot, and a call through
        /// an IAttributeBase reference binds to the base interface's slot.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610743822)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        new string GetTag([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Key);

        /// <summary>
        /// Both key and value go in as one-way BSTRs. How an existing or unknown key is handled is
        /// up to the native object, and a failure surfaces as an exception.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610743823)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void SetTag([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Key, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Value);

        /// <summary>
        /// Starts a second run of DispIds well above the first. These numbers must match the native
        /// type library for late-bound callers, while early-bound calls depend only on declaration
        /// order.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809344)]
        string Format
        {
            [System.Runtime.InteropServices.DispId(1610809344)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispId(1610809344)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }

        [System.Runtime.InteropServices.DispId(1610809346)]
        bool UnclearFormat
        {
            [System.Runtime.InteropServices.DispId(1610809346)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispId(1610809346)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In]
            set;
        }

        [System.Runtime.InteropServices.DispId(1610809348)]
        AttributeLeafType LeafType
        {
            [System.Runtime.InteropServices.DispId(1610809348)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        [System.Runtime.InteropServices.DispId(1610809349)]
        bool IsDimension
        {
            [System.Runtime.InteropServices.DispId(1610809349)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// An int crosses as a 32-bit signed value, so nothing above 2,147,483,647 can be
        /// expressed. A value the native setter rejects comes back as an exception.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809350)]
        int NrOfLines
        {
            [System.Runtime.InteropServices.DispId(1610809350)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispId(1610809350)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In]
            set;
        }

        /// <summary>
        /// The marshaler does not range-check enums, so an integer cast to EvalType outside its
        /// declared members still reaches the native setter unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809352)]
        EvalType EvalMode
        {
            [System.Runtime.InteropServices.DispId(1610809352)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispId(1610809352)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In]
            set;
        }

        [System.Runtime.InteropServices.DispId(1610809354)]
        bool UndefinedAsZero
        {
            [System.Runtime.InteropServices.DispId(1610809354)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispId(1610809354)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In]
            set;
        }

        [System.Runtime.InteropServices.DispId(1610809356)]
        bool HasMultipleValues
        {
            [System.Runtime.InteropServices.DispId(1610809356)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Same int rules as NrOfLines: 32-bit signed, and a rejected value throws instead of
        /// returning a code.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809357)]
        int AttributeMaxSize
        {
            [System.Runtime.InteropServices.DispId(1610809357)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispId(1610809357)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In]
            set;
        }

        [System.Runtime.InteropServices.DispId(1610809359)]
        string DataType
        {
            [System.Runtime.InteropServices.DispId(1610809359)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Returns an interface pointer that the runtime wraps in a runtime callable wrapper, and a
        /// null pointer comes back as null. The native iterator stays referenced until that wrapper
        /// is collected or released with Marshal.ReleaseComObject, so a loop over many attributes
        /// can keep native objects alive past the loop.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809360)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        IAttrValueIterator GetValues();

        [System.Runtime.InteropServices.DispId(1610809361)]
        bool Hidden
        {
            [System.Runtime.InteropServices.DispId(1610809361)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispId(1610809361)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In]
            set;
        }

        [System.Runtime.InteropServices.DispId(1610809363)]
        string ImportName
        {
            [System.Runtime.InteropServices.DispId(1610809363)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispId(1610809363)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }

        [System.Runtime.InteropServices.DispId(1610809365)]
        int ImportIndex
        {
            [System.Runtime.InteropServices.DispId(1610809365)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispId(1610809365)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In]
            set;
        }

        [System.Runtime.InteropServices.DispId(1610809367)]
        string ValueListTitle
        {
            [System.Runtime.InteropServices.DispId(1610809367)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispId(1610809367)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Each Allow flag from here through AllowInspectDefinition is a separate read-write bool
        /// in this declaration. How any of them affects the operation it names is decided by the
        /// native object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809369)]
        bool AllowEdit
        {
            [System.Runtime.InteropServices.DispId(1610809369)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispId(1610809369)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In]
            set;
        }

        [System.Runtime.InteropServices.DispId(1610809371)]
        bool AllowRename
        {
            [System.Runtime.InteropServices.DispId(1610809371)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispId(1610809371)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In]
            set;
        }

        [System.Runtime.InteropServices.DispId(1610809373)]
        bool AllowDelete
        {
            [System.Runtime.InteropServices.DispId(1610809373)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispId(1610809373)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In]
            set;
        }

        [System.Runtime.InteropServices.DispId(1610809375)]
        bool AllowChangeFormat
        {
            [System.Runtime.InteropServices.DispId(1610809375)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispId(1610809375)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In]
            set;
        }

        [System.Runtime.InteropServices.DispId(1610809377)]
        bool AllowMove
        {
            [System.Runtime.InteropServices.DispId(1610809377)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispId(1610809377)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In]
            set;
        }

        [System.Runtime.InteropServices.DispId(1610809379)]
        bool AllowRedefine
        {
            [System.Runtime.InteropServices.DispId(1610809379)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispId(1610809379)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In]
            set;
        }

        [System.Runtime.InteropServices.DispId(1610809381)]
        bool AllowInspectDefinition
        {
            [System.Runtime.InteropServices.DispId(1610809381)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispId(1610809381)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In]
            set;
        }

        /// <summary>
        /// Value is marshaled as a VARIANT (UnmanagedType.Struct on object), so the managed type
        /// picks the variant type: an int goes as VT_I4, a double as VT_R8, a string as VT_BSTR and
        /// null as VT_EMPTY. bValue is optional: SelectValue(v) sends true, SelectValue(v, false)
        /// sends false.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809383)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SelectValue([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Value, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bValue);

        /// <summary>
        /// Omitting the argument sends true. The C# compiler reads the Optional and
        /// DefaultParameterValue pair as an optional parameter and writes the default into the
        /// calling code.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809384)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SelectAllValues([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bValue);

        /// <summary>
        /// IndexerName makes IsValueSelected the metadata name of this indexer, which late-bound
        /// and other-language callers see; C# callers write attr[value]. Only a getter exists, so
        /// attr[value] = x does not compile, and the key crosses as a VARIANT like SelectValue's
        /// argument.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("IsValueSelected")]
        [System.Runtime.InteropServices.DispId(1610809385)]
        bool this[[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Value]
        {
            [System.Runtime.InteropServices.DispId(1610809385)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        [System.Runtime.InteropServices.DispId(1610809386)]
        bool HasSelectedValues
        {
            [System.Runtime.InteropServices.DispId(1610809386)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Returns the same kind of result as GetValues, a fresh wrapper around whatever iterator
        /// the native side hands back. The two calls differ here only in DispId and slot.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809387)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        IAttrValueIterator GetQualifiedValues();

        [System.Runtime.InteropServices.DispId(1610809388)]
        bool IsCoupled
        {
            [System.Runtime.InteropServices.DispId(1610809388)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// The get_ prefix with SpecialName declares the getter of a parameterized property, which
        /// C# can express only as an ordinary method, so C# callers write
        /// attr.get_IsSameCoupledBlock(other). The argument goes as an IAttribute interface
        /// pointer, and null is passed as a null pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809389)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        bool get_IsSameCoupledBlock([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IAttribute pCoupledAttribute);

        [System.Runtime.InteropServices.DispId(1610809390)]
        bool IsLeaderOfCoupledBlock
        {
            [System.Runtime.InteropServices.DispId(1610809390)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        [System.Runtime.InteropServices.DispId(1610809391)]
        bool IsLeaderSortedReverse
        {
            [System.Runtime.InteropServices.DispId(1610809391)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Every parameter is optional. SetExplicitColoring() sends red 255, green 0, blue 0 and
        /// true for both flags, and SetExplicitColoring(0, 0, 255) sends blue 255 with both flags
        /// still true. The channels are plain ints, and nothing in this declaration limits them to
        /// 0 through 255.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809392)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetExplicitColoring([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(255)] int ValueRed, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(0)] int ValueGreen, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(0)] int ValueBlue, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bRefreshTable, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bAddToHistory);

        /// <summary>
        /// Takes only the trailing refresh and history pair that every coloring call here ends
        /// with. C# fills defaults by position, so to send false for bAddToHistory alone, write
        /// SetFrequencyColoring(bAddToHistory: false); bRefreshTable still goes as true.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809393)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetFrequencyColoring([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bRefreshTable, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bAddToHistory);

        /// <summary>
        /// A leading bAllAttributesColored comes before the shared pair. A single positional false
        /// here lands on that flag, whereas SetFrequencyColoring(false) puts it on bRefreshTable.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809394)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetNumericValueColoring([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bAllAttributesColored, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bRefreshTable, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bAddToHistory);

        /// <summary>
        /// Same two-flag shape as SetFrequencyColoring, so DisableColoring() sends true for both.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809395)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void DisableColoring([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bRefreshTable, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bAddToHistory);

        /// <summary>
        /// The two leading flags default to false, unlike the trailing pair, so
        /// SetColoringOptions(true) sends true, false, true, true.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809396)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetColoringOptions([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(false)] bool bSuppressCompression, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(false)] bool bBoldValues, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bRefreshTable, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bAddToHistory);

        /// <summary>
        /// With no arguments this sends red 255, green 0, blue 0 plus true for both trailing flags.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809397)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetLowColor([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(255)] int ValueRed, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(0)] int ValueGreen, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(0)] int ValueBlue, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bRefreshTable, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bAddToHistory);

        /// <summary>
        /// With no arguments this sends red 255, green 255, blue 0, differing from SetLowColor's
        /// default only in green.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809398)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetMediumColor([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(255)] int ValueRed, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(255)] int ValueGreen, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(0)] int ValueBlue, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bRefreshTable, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bAddToHistory);

        /// <summary>
        /// With no arguments this sends red 0, green 255, blue 0.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809399)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetHighColor([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(0)] int ValueRed, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(255)] int ValueGreen, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(0)] int ValueBlue, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bRefreshTable, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bAddToHistory);

        /// <summary>
        /// LowMark and HighMark are required, making this the only coloring call here that cannot
        /// be made with no arguments. Both cross as 64-bit doubles, and the marshaler does not
        /// check their relative order.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809400)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetColoringRange([System.Runtime.InteropServices.In] double LowMark, [System.Runtime.InteropServices.In] double HighMark, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bRefreshTable, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bAddToHistory);

        /// <summary>
        /// The name has a lowercase t, and C# binds by exact name, so SetColoringThreshold does not
        /// compile. With no arguments this sends threshold 0.5 and YellowPercent 33;
        /// SetColoringthreshold(0.8) sends 0.8 and 33.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809401)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetColoringthreshold([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(0.5)] double threshold, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(33)] int YellowPercent, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bRefreshTable, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bAddToHistory);

        /// <summary>
        /// Shares SetColoringthreshold's YellowPercent default of 33 but puts a bool first.
        /// SetShareOfMediumColor(false) therefore changes only bDynamicColorRanges and still sends
        /// 33.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809402)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetShareOfMediumColor([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bDynamicColorRanges, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(33)] int YellowPercent, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bRefreshTable, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool bAddToHistory);

        [System.Runtime.InteropServices.DispId(1610809403)]
        bool HasColoredValues
        {
            [System.Runtime.InteropServices.DispId(1610809403)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Read-only from managed code, like Uuid; only the getter is declared, so the string can
        /// be read but not assigned through this interface.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809404)]
        string Formula
        {
            [System.Runtime.InteropServices.DispId(1610809404)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }

        [System.Runtime.InteropServices.DispId(1610809405)]
        bool ReversedOrder
        {
            [System.Runtime.InteropServices.DispId(1610809405)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        [System.Runtime.InteropServices.DispId(1610809406)]
        bool SortLeader
        {
            [System.Runtime.InteropServices.DispId(1610809406)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// As the last declaration, this takes the last IAttribute slot. Any further member must
        /// follow the native interface's order, not be placed by name or topic, or later slots
        /// shift.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809407)]
        bool IsDrillDownAttribute
        {
            [System.Runtime.InteropServices.DispId(1610809407)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }

    /// <summary>
    /// The type that IAttributeIterator.MoveNext returns items as. It holds only the tag pair, so
    /// code receiving an IAttributeBase casts to IAttribute or IAttributeGroup. A direct cast
    /// throws InvalidCastException when the native object does not support that interface, while
    /// the as operator yields null.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.Guid("81D6C864-C29D-4179-BBD9-296A48A5C998")]
    public interface IAttributeBase
    {
        /// <summary>
        /// These DispIds equal those of the redeclared copies in IAttribute and IAttributeGroup, so
        /// a late-bound GetTag call uses the same DispId whichever of the three interfaces the
        /// caller holds.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610743822)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetTag([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Key);

        /// <summary>
        /// Early-bound calls through this declaration go through the IAttributeBase interface
        /// pointer, which the wrapper obtains by QueryInterface. That pointer is separate from the
        /// IAttribute or IAttributeGroup pointer on the same object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610743823)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetTag([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Key, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Value);
    }

    /// <summary>
    /// Adds nothing beyond the tag pair, which it redeclares for the same slot-layout reason as
    /// IAttribute. Its own Guid is what a cast to IAttributeGroup queries, which lets a caller tell
    /// a group from an attribute after MoveNext.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.Guid("58D1D92E-8ED9-47DF-B289-28610AED23D5")]
    public interface IAttributeGroup : IAttributeBase
    {
        [System.Runtime.InteropServices.DispId(1610743822)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        new string GetTag([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Key);

        [System.Runtime.InteropServices.DispId(1610743823)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void SetTag([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Key, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Value);
    }

    /// <summary>
    /// Does not derive from IAttributeBase, so an iterator has no tag calls. The managed wrapper
    /// keeps no position of its own: Start, Count and MoveNext each go straight to the native
    /// object, whose implementation holds any iteration state.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.Guid("216794E1-99E1-4464-A560-FE1B0B56F8F6")]
    public interface IAttributeIterator
    {
        /// <summary>
        /// The bool comes back through the native call's return-value slot. Its meaning, and any
        /// required order relative to MoveNext, are set by the native implementation.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610743808)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool Start();

        /// <summary>
        /// Read-only int. A native failure while producing it is thrown as an exception rather than
        /// returned as a sentinel such as -1.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610743809)]
        int Count
        {
            [System.Runtime.InteropServices.DispId(1610743809)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Each returned pointer is wrapped as an IAttributeBase, reusing the existing wrapper if
        /// the same native object was returned before, and a null pointer comes back as null. A
        /// cast such as item as IAttribute then queries the native object and yields null when it
        /// does not implement that interface.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610743810)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        IAttributeBase MoveNext();
    }
}
#pragma warning restore 1591
