/*
 * Declares the COM contract for a table component so managed code can call it through the
 * runtime's COM interop layer. Every member is a call into the COM object that implements the
 * interface; none has a body here. Results come back as strings, numbers, enums, SAFEARRAY-backed
 * Arrays or further wrapped interfaces such as attribute, record and query-name iterators. The
 * declaration order of members and their DispId values have to match the component's type library,
 * because calls made through the interface's vtable depend on slot order and calls made through
 * IDispatch depend on the numbers.
 */
namespace AxTable
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;
	
	
	/// <summary>
	/// The Guid is the interface id the runtime asks for with QueryInterface when a COM object is
	/// cast to ITable, so the cast throws InvalidCastException if the object does not expose that
	/// id. FDual means the component offers the members both as vtable slots and through IDispatch.
	/// ComImport means the runtime builds the calls from the declaration itself, so members must
	/// stay in their current order. Inserting, removing or moving one shifts every later vtable
	/// slot, and each early-bound call after it would then land on the wrong native function
	/// without any error.
	/// </summary>
	[Guid("9434383A-6EA0-4FA1-A279-25B450CAA6F3")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible)]
	[ComImport()]
	public interface ITable
	{
		
		/// <summary>
		/// In a dual interface the first seven vtable slots belong to IUnknown and IDispatch, so
		/// this getter is the first slot after them. The DispIds rise by one per accessor from here
		/// to the end, and the next member's number is always computed from the slots above it.
		/// </summary>
		[DispId(1610743808)]
		string Name
		{
			// The returned BSTR is copied into a new managed string and then freed by the
			// marshaler, so the caller owns only the managed copy and has nothing to release.
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743808)]
			get;
		}
		
		/// <summary>
		/// A property with both get and set uses two vtable slots and two consecutive DispIds. This
		/// one is numbered 1610743809 and the next member, Attributes, is 1610743811, so the gap of
		/// one is expected after every settable property. Both accessors repeat the property's own
		/// number.
		/// </summary>
		[DispId(1610743809)]
		bool UserDialogsEnabled
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743809)]
			get;
			// In a COM interface a bool is marshaled as a two-byte VARIANT_BOOL, where true is
			// sent as -1 and false as 0. The conversion happens in the marshaler, so the caller
			// simply passes a managed bool.
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743809)]
			[param: In()]
			set;
		}
		
		/// <summary>
		/// The returned pointer is wrapped in a runtime callable wrapper that holds a COM reference
		/// until it is garbage-collected or released with Marshal.ReleaseComObject. Repeated reads
		/// may hand back the same wrapper for the same native object.
		/// </summary>
		[DispId(1610743811)]
		AxTable.IAttributes Attributes
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743811)]
			get;
		}
		
		/// <summary>
		/// The method has no return value, and it is not marked PreserveSig. A failing HRESULT from
		/// the component is therefore thrown as an exception, usually a COMException, rather than
		/// being returned.
		/// </summary>
		[DispId(1610743812)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Refresh();

		[DispId(1610743813)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Clear();

		/// <summary>
		/// The caller's compiler fills in the default values, and they are fixed in the caller's
		/// compiled code. For example, Sort(a) sends (a, false, true, true) to the component, and
		/// editing a default here changes only callers that are recompiled. The first argument is
		/// typed IAttributeBase, so an IAttribute wrapper has to be cast before it can be passed.
		/// </summary>
		[DispId(1610743814)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Sort([MarshalAs(UnmanagedType.Interface)] [In] AxTable.IAttributeBase attribute, [In()] bool bToggleOrder = false, [In()] bool bRefreshTable = true, [In()] bool bAddToHistory = true);

		/// <summary>
		/// Read-only; there is no setter slot, so the next DispId follows directly at 1610743816.
		/// </summary>
		[DispId(1610743815)]
		string Path
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743815)]
			get;
		}
		
		/// <summary>
		/// Array is passed by reference as a SAFEARRAY. The [In] marking asks the marshaler to send
		/// it only toward the callee, unlike GetRecordsAsArray, which is marked both In and Out.
		/// </summary>
		[DispId(1610743816)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void AppendRecords([In()] ref Array records);

		/// <summary>
		/// Its signature is identical to AppendRecords, and only the DispId and vtable slot tell
		/// the two apart. Swapping their order in this declaration would compile cleanly but send
		/// every call to the other method.
		/// </summary>
		[DispId(1610743817)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void AppendStringArray([In()] ref Array records);

		/// <summary>
		/// This and the next two methods return a fresh IRecordIterator wrapper on each call. They
		/// take no arguments, so the component alone decides which records are included in each
		/// one.
		/// </summary>
		[DispId(1610743818)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AxTable.IRecordIterator GetSelectedRecords();

		[DispId(1610743819)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AxTable.IRecordIterator GetQualifiedRecords();

		[DispId(1610743820)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AxTable.IRecordIterator GetAllRecords();

		/// <summary>
		/// All parameters except filename have defaults. Load("x") sends ("x", true, false, false,
		/// true, "", false). The delimiter default is an empty managed string, which is marshaled
		/// as an empty BSTR and not as a null one. LoadFile, further down, is a separate method
		/// with its own DispId and parameter list.
		/// </summary>
		[DispId(1610743821)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Load([MarshalAs(UnmanagedType.BStr)] [In()] string filename, [In()] bool bAnalyse = true, [In()] bool bReserved = false, [In()] bool bOrientationKnown = false, [In()] bool bTransposed = true, [MarshalAs(UnmanagedType.BStr)] [In()] string delimiter = "", [In()] bool bIgnoreValues = false);

		/// <summary>
		/// Takes no file name, so the target is whatever the component holds at the time of the
		/// call. Save and SaveFile further down are separate DispIds and are not aliases of each
		/// other at this level.
		/// </summary>
		[DispId(1610743822)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Save();

		/// <summary>
		/// SaveAs takes the same first four parameters as SaveFileAs below, in the same order with
		/// the same defaults, plus a trailing delimiter string. Passing arguments by position works
		/// the same way for the shared four in both methods.
		/// </summary>
		[DispId(1610743823)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void SaveAs([MarshalAs(UnmanagedType.BStr)] [In()] string filename, [MarshalAs(UnmanagedType.BStr)] [In()] string Format = "", [MarshalAs(UnmanagedType.BStr)] [In()] string FoxFormatVersion = "", [In()] bool bFullTable = true, [MarshalAs(UnmanagedType.BStr)] [In()] string delimiter = "");

		/// <summary>
		/// This command and the read-only IsCompressedView getter below it are separate slots.
		/// Reading the getter is the only state query this interface offers for this view.
		/// </summary>
		[DispId(1610743824)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void CompressedView();

		[DispId(1610743825)]
		bool IsCompressedView
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743825)]
			get;
		}
		
		/// <summary>
		/// These are two no-argument commands with adjacent DispIds and no state getter of their
		/// own.
		/// </summary>
		[DispId(1610743826)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void ShowAll();

		[DispId(1610743827)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void ResetAll();

		/// <summary>
		/// The command and its IsOverview getter occupy two slots. TableView and IsTableView below
		/// use the same command-then-getter layout.
		/// </summary>
		[DispId(1610743828)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Overview();

		[DispId(1610743829)]
		bool IsOverview
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743829)]
			get;
		}
		
		[DispId(1610743830)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void TableView();

		[DispId(1610743831)]
		bool IsTableView
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743831)]
			get;
		}
		
		/// <summary>
		/// Back starts a group of command, read-only enable flag and read-only prompt string. The
		/// same three-member layout repeats for Forward, Undo and Redo, each group taking three
		/// consecutive DispIds.
		/// </summary>
		[DispId(1610743832)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Back();

		[DispId(1610743833)]
		bool IsBackEnabled
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743833)]
			get;
		}
		
		/// <summary>
		/// The prompt is returned as a new managed string on each read, so it can be compared
		/// freely and needs no release.
		/// </summary>
		[DispId(1610743834)]
		string PromptBack
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743834)]
			get;
		}
		
		/// <summary>
		/// This group uses the same command, enable-flag and prompt layout as Back above.
		/// </summary>
		[DispId(1610743835)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Forward();

		[DispId(1610743836)]
		bool IsForwardEnabled
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743836)]
			get;
		}
		
		[DispId(1610743837)]
		string PromptForward
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743837)]
			get;
		}
		
		/// <summary>
		/// This group uses the same command, enable-flag and prompt layout as Back.
		/// </summary>
		[DispId(1610743838)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Undo();

		[DispId(1610743839)]
		bool IsUndoEnabled
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743839)]
			get;
		}
		
		[DispId(1610743840)]
		string PromptUndo
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743840)]
			get;
		}
		
		/// <summary>
		/// This group uses the same command, enable-flag and prompt layout as Back, and it ends the
		/// navigation and history block.
		/// </summary>
		[DispId(1610743841)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Redo();

		[DispId(1610743842)]
		bool IsRedoEnabled
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743842)]
			get;
		}
		
		[DispId(1610743843)]
		string PromptRedo
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743843)]
			get;
		}
		
		/// <summary>
		/// ZoomIn and ZoomOut each have a read-only enable flag but no prompt string, so each pair
		/// takes two DispIds.
		/// </summary>
		[DispId(1610743844)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void ZoomIn();

		[DispId(1610743845)]
		bool IsZoomInEnabled
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743845)]
			get;
		}
		
		[DispId(1610743846)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void ZoomOut();

		[DispId(1610743847)]
		bool IsZoomOutEnabled
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743847)]
			get;
		}
		
		/// <summary>
		/// Here the flag comes before its command, the reverse of the surrounding pairs. The vtable
		/// follows declaration order, so this order must be kept as it stands.
		/// </summary>
		[DispId(1610743848)]
		bool IsExcludeEnabled
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743848)]
			get;
		}
		
		[DispId(1610743849)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Exclude();

		/// <summary>
		/// Read-write, so the getter and setter take two slots and the next DispId skips to
		/// 1610743852.
		/// </summary>
		[DispId(1610743850)]
		bool Modified
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743850)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743850)]
			[param: In()]
			set;
		}
		
		/// <summary>
		/// This property is read-write, like Modified, and it also uses two slots.
		/// </summary>
		[DispId(1610743852)]
		bool AutoEval
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743852)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743852)]
			[param: In()]
			set;
		}
		
		/// <summary>
		/// A 32-bit signed int on both sides. No range is enforced in this declaration, so values
		/// outside what the component accepts are rejected only by the component, if at all.
		/// </summary>
		[DispId(1610743854)]
		int TableMaxSize
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743854)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743854)]
			[param: In()]
			set;
		}
		
		/// <summary>
		/// Enums cross the boundary as their underlying integer value. An integer cast to
		/// TableViewMode that is not a named member is still sent unchanged.
		/// </summary>
		[DispId(1610743856)]
		AxTable.TableViewMode ViewMode
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743856)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743856)]
			[param: In()]
			set;
		}
		
		/// <summary>
		/// ShowNavigationBar starts five read-write bool properties, each using a getter and a
		/// setter slot. That is why their DispIds step by two, from 1610743858 to 1610743866.
		/// </summary>
		[DispId(1610743858)]
		bool ShowNavigationBar
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743858)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743858)]
			[param: In()]
			set;
		}
		
		[DispId(1610743860)]
		bool ShowQueryBar
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743860)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743860)]
			[param: In()]
			set;
		}
		
		[DispId(1610743862)]
		bool ShowAnalysisBar
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743862)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743862)]
			[param: In()]
			set;
		}
		
		[DispId(1610743864)]
		bool ShowEditBar
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743864)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743864)]
			[param: In()]
			set;
		}
		
		[DispId(1610743866)]
		bool ShowStatusBar
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743866)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743866)]
			[param: In()]
			set;
		}
		
		/// <summary>
		/// The array is passed by reference both ways, so the component may fill the passed array
		/// or replace it with another one. After the call, read the records from the variable
		/// passed with ref and not from a reference to the array taken earlier.
		/// </summary>
		[DispId(1610743868)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void GetRecordsAsArray([In()] [Out()] ref Array records);

		/// <summary>
		/// Takes no refresh or history flags, unlike DeleteRecords below, so callers cannot choose
		/// those options for this call.
		/// </summary>
		[DispId(1610743869)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DeleteAllRecords();

		/// <summary>
		/// AddRecord() sends (true, true). The same two-flag tail with the same defaults repeats on
		/// DuplicateRecords, DeleteRecords, the attribute add, duplicate and delete methods,
		/// AddLink and DecoupleAttributes.
		/// </summary>
		[DispId(1610743870)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void AddRecord([In()] bool bRefreshTable = true, [In()] bool bAddToHistory = true);

		[DispId(1610743871)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DuplicateRecords([In()] bool bRefreshTable = true, [In()] bool bAddToHistory = true);

		[DispId(1610743872)]
		bool IsDuplicateRecordsEnabled
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743872)]
			get;
		}
		
		/// <summary>
		/// DeleteRecords takes the two flags, while DialogDeleteRecords directly below takes none.
		/// They are distinct DispIds, and IsDeleteRecordsEnabled follows both of them.
		/// </summary>
		[DispId(1610743873)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DeleteRecords([In()] bool bRefreshTable = true, [In()] bool bAddToHistory = true);

		[DispId(1610743874)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DialogDeleteRecords();

		[DispId(1610743875)]
		bool IsDeleteRecordsEnabled
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743875)]
			get;
		}
		
		/// <summary>
		/// AddAttribute and AddAttributeGroup take the same two flags with the same defaults. The
		/// read-only enable flags for them, IsAddAttributeEnabled and IsAddAttributeGroupEnabled,
		/// are declared much further down.
		/// </summary>
		[DispId(1610743876)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void AddAttribute([In()] bool bRefreshTable = true, [In()] bool bAddToHistory = true);

		[DispId(1610743877)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void AddAttributeGroup([In()] bool bRefreshTable = true, [In()] bool bAddToHistory = true);

		[DispId(1610743878)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DuplicateAttribute([In()] bool bRefreshTable = true, [In()] bool bAddToHistory = true);

		[DispId(1610743879)]
		bool IsDuplicateAttributeEnabled
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743879)]
			get;
		}
		
		[DispId(1610743880)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void AddLink([In()] bool bRefreshTable = true, [In()] bool bAddToHistory = true);

		[DispId(1610743881)]
		bool IsAddLinkEnabled
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743881)]
			get;
		}
		
		/// <summary>
		/// AddDerivedAttribute and RedefineDerivedAttribute take no arguments, and
		/// IsRedefineEnabled follows them as a read-only flag.
		/// </summary>
		[DispId(1610743882)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void AddDerivedAttribute();

		[DispId(1610743883)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void RedefineDerivedAttribute();

		[DispId(1610743884)]
		bool IsRedefineEnabled
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743884)]
			get;
		}
		
		/// <summary>
		/// This overload-like method takes no attribute argument, while DeleteAttribute below names
		/// one. COM has no overloading, so the two are separate methods with separate DispIds.
		/// </summary>
		[DispId(1610743885)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DeleteAttributes([In()] bool bRefreshTable = true, [In()] bool bAddToHistory = true);

		/// <summary>
		/// The attribute is passed as an IAttributeBase wrapper, and the two flags default as in
		/// AddRecord. For example, DeleteAttribute(a) sends (a, true, true).
		/// </summary>
		[DispId(1610743886)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DeleteAttribute([MarshalAs(UnmanagedType.Interface)] [In()] AxTable.IAttributeBase pVal, [In()] bool bRefreshTable = true, [In()] bool bAddToHistory = true);

		[DispId(1610743887)]
		bool IsDeleteAttributesEnabled
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743887)]
			get;
		}
		
		/// <summary>
		/// PrintTable, PrintPreview, PageSetup, Search and Format are no-argument commands with
		/// consecutive DispIds. Of these, only Format has an enable flag in this interface.
		/// </summary>
		[DispId(1610743888)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void PrintTable();

		[DispId(1610743889)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void PrintPreview();

		[DispId(1610743890)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void PageSetup();

		[DispId(1610743891)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Search();

		[DispId(1610743892)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Format();

		[DispId(1610743893)]
		bool IsFormatEnabled
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743893)]
			get;
		}
		
		/// <summary>
		/// This method takes IAttribute, not IAttributeBase. An object obtained from
		/// GetAttributeAtIndex or GetAttributeAtName must be cast first, which makes the runtime
		/// call QueryInterface and throws InvalidCastException if the object does not support
		/// IAttribute.
		/// </summary>
		[DispId(1610743894)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void FormatAttribute([MarshalAs(UnmanagedType.Interface)] [In()] AxTable.IAttribute pVal);

		/// <summary>
		/// ValueList(a) sends (a, false). It takes an IAttribute, so the cast described for
		/// FormatAttribute applies here too.
		/// </summary>
		[DispId(1610743895)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void ValueList([MarshalAs(UnmanagedType.Interface)] [In()] AxTable.IAttribute pVal, [In()] bool bFixByPin = false);

		/// <summary>
		/// CreateChart and its IsChartEnabled flag form a command-then-getter pair.
		/// </summary>
		[DispId(1610743896)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void CreateChart();

		[DispId(1610743897)]
		bool IsChartEnabled
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743897)]
			get;
		}
		
		/// <summary>
		/// Cut, Copy, CopyTable and Paste each come with a read-only enable flag declared directly
		/// after the command. This gives eight consecutive slots.
		/// </summary>
		[DispId(1610743898)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Cut();

		[DispId(1610743899)]
		bool IsCutEnabled
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743899)]
			get;
		}
		
		[DispId(1610743900)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Copy();

		[DispId(1610743901)]
		bool IsCopyEnabled
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743901)]
			get;
		}
		
		[DispId(1610743902)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void CopyTable();

		[DispId(1610743903)]
		bool IsCopyTableEnabled
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743903)]
			get;
		}
		
		[DispId(1610743904)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Paste();

		[DispId(1610743905)]
		bool IsPasteEnabled
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743905)]
			get;
		}
		
		/// <summary>
		/// This read-write bool uses two slots, so AnimationSpeed below starts at 1610743908.
		/// </summary>
		[DispId(1610743906)]
		bool AllowProgressDialog
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743906)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743906)]
			[param: In()]
			set;
		}
		
		/// <summary>
		/// Enum property; the value crosses the boundary as its underlying integer, as with
		/// ViewMode.
		/// </summary>
		[DispId(1610743908)]
		AxTable.TableAnimationSpeed AnimationSpeed
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743908)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743908)]
			[param: In()]
			set;
		}
		
		/// <summary>
		/// The red, green and blue channels can only be read one at a time, and they can only be
		/// written all together through OverviewColor. To change red alone, pass the other two back
		/// unchanged: OverviewColor(newRed, OverviewGColor, OverviewBColor).
		/// </summary>
		[DispId(1610743910)]
		int OverviewRColor
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743910)]
			get;
		}
		
		[DispId(1610743911)]
		int OverviewGColor
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743911)]
			get;
		}
		
		[DispId(1610743912)]
		int OverviewBColor
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743912)]
			get;
		}
		
		/// <summary>
		/// All three channels are sent in a single call, as three 32-bit ints. Nothing in this
		/// declaration restricts their range.
		/// </summary>
		[DispId(1610743913)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void OverviewColor([In()] int ValueRed, [In()] int ValueGreen, [In()] int ValueBlue);

		/// <summary>
		/// This group has the same read-three-getters, write-one-method shape as the overview
		/// colors.
		/// </summary>
		[DispId(1610743914)]
		int EvenRColor
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743914)]
			get;
		}
		
		[DispId(1610743915)]
		int EvenGColor
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743915)]
			get;
		}
		
		[DispId(1610743916)]
		int EvenBColor
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743916)]
			get;
		}
		
		[DispId(1610743917)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void EvenColor([In()] int ValueRed, [In()] int ValueGreen, [In()] int ValueBlue);

		/// <summary>
		/// This group has the same read-three-getters, write-one-method shape as the overview
		/// colors.
		/// </summary>
		[DispId(1610743918)]
		int OddRColor
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743918)]
			get;
		}
		
		[DispId(1610743919)]
		int OddGColor
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743919)]
			get;
		}
		
		[DispId(1610743920)]
		int OddBColor
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743920)]
			get;
		}
		
		[DispId(1610743921)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void OddColor([In()] int ValueRed, [In()] int ValueGreen, [In()] int ValueBlue);

		/// <summary>
		/// This group has the same shape again. BackgroundColor(r, g, b) replaces all three
		/// channels at once.
		/// </summary>
		[DispId(1610743922)]
		int BackgroundRColor
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743922)]
			get;
		}
		
		[DispId(1610743923)]
		int BackgroundGColor
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743923)]
			get;
		}
		
		[DispId(1610743924)]
		int BackgroundBColor
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743924)]
			get;
		}
		
		[DispId(1610743925)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void BackgroundColor([In()] int ValueRed, [In()] int ValueGreen, [In()] int ValueBlue);

		/// <summary>
		/// This bool getter is read-only, while ImportedFileName below is read-write. Setting the
		/// name therefore goes through a different slot from this flag.
		/// </summary>
		[DispId(1610743926)]
		bool IsFileImported
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743926)]
			get;
		}
		
		[DispId(1610743927)]
		string ImportedFileName
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743927)]
			get;
			// In this string setter the value is marshaled to a BSTR that is freed once the call
			// returns.
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.BStr)]
			[DispId(1610743927)]
			set;
		}
		
		/// <summary>
		/// This read-write string property follows the same BSTR conversion rules as
		/// ImportedFileName.
		/// </summary>
		[DispId(1610743929)]
		string WorkingDirectory
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743929)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.BStr)]
			[DispId(1610743929)]
			set;
		}
		
		/// <summary>
		/// Read-only string; there is no setter slot, so the next DispId follows directly.
		/// </summary>
		[DispId(1610743931)]
		string QuerySpecification
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743931)]
			get;
		}
		
		/// <summary>
		/// RowHeaderWidth, ColumnWidth and ColumnHeaderHeight are read-write ints, and each one
		/// uses two slots.
		/// </summary>
		[DispId(1610743932)]
		int RowHeaderWidth
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743932)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743932)]
			[param: In()]
			set;
		}
		
		[DispId(1610743934)]
		int ColumnWidth
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743934)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743934)]
			[param: In()]
			set;
		}
		
		[DispId(1610743936)]
		int ColumnHeaderHeight
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743936)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743936)]
			[param: In()]
			set;
		}
		
		/// <summary>
		/// Only the pattern is required. TableSearch("x") sends ("x", true, false,
		/// SearchMatchMode.mInfixMatch, false), and the enum goes across as its integer value.
		/// </summary>
		[DispId(1610743938)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void TableSearch([MarshalAs(UnmanagedType.BStr)] [In()] string SearchPattern, [In()] bool bWholeTable = true, [In()] bool bMatchCase = false, [In()] AxTable.SearchMatchMode MatchMode = AxTable.SearchMatchMode.mInfixMatch, [In()] bool bRegularExpression = false);

		/// <summary>
		/// This takes one string and returns nothing, so the caller gets no sign of whether the
		/// message was shown.
		/// </summary>
		[DispId(1610743939)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void ShowStatusMessage([MarshalAs(UnmanagedType.BStr)] [In()] string Value);

		/// <summary>
		/// This method starts a run of fifteen no-argument DisableAllow commands. Each has a
		/// read-write Allow property further down that carries the same suffix, and each command
		/// and its property use different DispIds.
		/// </summary>
		[DispId(1610743940)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DisableAllowMoveAttributes();

		[DispId(1610743941)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DisableAllowChangeFormat();

		[DispId(1610743942)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DisableAllowEditValues();

		[DispId(1610743943)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DisableAllowInsertObjects();

		[DispId(1610743944)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DisableAllowInsertAttributes();

		[DispId(1610743945)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DisableAllowDeleteAttributes();

		[DispId(1610743946)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DisableAllowInsertLink();

		[DispId(1610743947)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DisableAllowCreateQueries();

		[DispId(1610743948)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DisableAllowDefineColorCoding();

		[DispId(1610743949)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DisableAllowDetermineColumnWidth();

		[DispId(1610743950)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DisableAllowInsertDerivedAttributes();

		[DispId(1610743951)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DisableAllowRedefineDerivedAttributes();

		[DispId(1610743952)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DisableAllowDefineCube();

		[DispId(1610743953)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DisableAllowCreateDiagram();

		[DispId(1610743954)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DisableAllowEditComments();

		/// <summary>
		/// This property starts the run of fifteen read-write Allow properties. Each one uses two
		/// slots, so their DispIds step by two, from 1610743955 to 1610743983.
		/// </summary>
		[DispId(1610743955)]
		bool AllowMoveAttributes
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743955)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743955)]
			[param: In()]
			set;
		}
		
		[DispId(1610743957)]
		bool AllowChangeFormat
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743957)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743957)]
			[param: In()]
			set;
		}
		
		[DispId(1610743959)]
		bool AllowEditValues
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743959)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743959)]
			[param: In()]
			set;
		}
		
		[DispId(1610743961)]
		bool AllowInsertObjects
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743961)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743961)]
			[param: In()]
			set;
		}
		
		[DispId(1610743963)]
		bool AllowInsertAttributes
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743963)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743963)]
			[param: In()]
			set;
		}
		
		[DispId(1610743965)]
		bool AllowDeleteAttributes
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743965)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743965)]
			[param: In()]
			set;
		}
		
		[DispId(1610743967)]
		bool AllowInsertLink
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743967)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743967)]
			[param: In()]
			set;
		}
		
		[DispId(1610743969)]
		bool AllowCreateQueries
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743969)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743969)]
			[param: In()]
			set;
		}
		
		[DispId(1610743971)]
		bool AllowDefineColorCoding
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743971)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743971)]
			[param: In()]
			set;
		}
		
		[DispId(1610743973)]
		bool AllowDetermineColumnWidth
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743973)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743973)]
			[param: In()]
			set;
		}
		
		[DispId(1610743975)]
		bool AllowInsertDerivedAttributes
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743975)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743975)]
			[param: In()]
			set;
		}
		
		[DispId(1610743977)]
		bool AllowRedefineDerivedAttributes
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743977)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743977)]
			[param: In()]
			set;
		}
		
		[DispId(1610743979)]
		bool AllowDefineCube
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743979)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743979)]
			[param: In()]
			set;
		}
		
		[DispId(1610743981)]
		bool AllowCreateDiagram
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743981)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743981)]
			[param: In()]
			set;
		}
		
		[DispId(1610743983)]
		bool AllowEditComments
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743983)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743983)]
			[param: In()]
			set;
		}
		
		/// <summary>
		/// These two read-only flags sit here, far from AddAttribute and AddAttributeGroup. Because
		/// slot order is fixed, they must stay here rather than be moved next to those methods.
		/// </summary>
		[DispId(1610743985)]
		bool IsAddAttributeEnabled
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743985)]
			get;
		}
		
		[DispId(1610743986)]
		bool IsAddAttributeGroupEnabled
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743986)]
			get;
		}
		
		/// <summary>
		/// This returns an attribute iterator restricted by the component to leaf attributes.
		/// GetAllAttributes, declared below, returns the same iterator type through a different
		/// DispId.
		/// </summary>
		[DispId(1610743987)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AxTable.IAttributeIterator GetAllLeafAttributes();

		/// <summary>
		/// Returned as a 32-bit int read-only count, which gives a bound for the index passed to
		/// GetAttributeAtIndex.
		/// </summary>
		[DispId(1610743988)]
		int CountAttributes
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743988)]
			get;
		}
		
		/// <summary>
		/// The index is a plain 32-bit int. Whether counting starts at zero or one is not fixed by
		/// this declaration, so check the component's behavior before looping over CountAttributes.
		/// </summary>
		[DispId(1610743989)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AxTable.IAttributeBase GetAttributeAtIndex([In()] int GlobalIndex);

		/// <summary>
		/// Occurence defaults to 1, so GetAttributeAtName("n") sends ("n", 1). Pass a higher value
		/// to get a later attribute that has the same name.
		/// </summary>
		[DispId(1610743990)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AxTable.IAttributeBase GetAttributeAtName([MarshalAs(UnmanagedType.BStr)] [In()] string Name, [In()] int Occurence = 1);

		/// <summary>
		/// In C# this indexer is used as table[attribute] and yields an int. Other .NET languages
		/// see it under the name AttributeIndex. It is get-only, so it takes a single slot.
		/// </summary>
		[IndexerName("AttributeIndex")]
		[DispId(1610743991)]
		int this[[MarshalAs(UnmanagedType.Interface)] [In()] AxTable.IAttributeBase pAttr]
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743991)]
			get;
		}
		
		[DispId(1610743992)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AxTable.IAttributeIterator GetAllAttributes();

		/// <summary>
		/// The other table is passed as its COM interface pointer. InsertTable(t) sends (t, true,
		/// false, true).
		/// </summary>
		[DispId(1610743993)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void InsertTable([MarshalAs(UnmanagedType.Interface)] [In()] AxTable.ITable pVal, [In()] bool bOverwriteExistingRecords = true, [In()] bool bDeleteUnmatchedRecords = false, [In()] bool bAppendNewAttributes = true);

		[DispId(1610743994)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void RemoveFormatWarnings();

		/// <summary>
		/// CoupleAttributes() sends (false, false, true, true). DecoupleAttributes below takes only
		/// the two trailing flags, and HasCoupledAttributes reports the state as read-only.
		/// </summary>
		[DispId(1610743995)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void CoupleAttributes([In()] bool bLastAttributeLeads = false, [In()] bool bSortReverse = false, [In()] bool bRefreshTable = true, [In()] bool bAddToHistory = true);

		[DispId(1610743996)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DecoupleAttributes([In()] bool bRefreshTable = true, [In()] bool bAddToHistory = true);

		[DispId(1610743997)]
		bool HasCoupledAttributes
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610743997)]
			get;
		}
		
		/// <summary>
		/// Queries are addressed by name here, and also in ExecuteQuery, DeleteQuery, RenameQuery,
		/// RedefineQuery, ExportQuery and SetStartupQueryByName. GetAllQueryNames lists the names
		/// that exist.
		/// </summary>
		[DispId(1610743998)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DefineQuery([MarshalAs(UnmanagedType.BStr)] [In()] string QueryName);

		[DispId(1610743999)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void ExecuteQuery([MarshalAs(UnmanagedType.BStr)] [In()] string QueryName);

		[DispId(1610744000)]
		bool ShowSymbolTexts
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744000)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744000)]
			[param: In()]
			set;
		}
		
		/// <summary>
		/// MoveNavigationBar, MoveQueryBar and MoveAnalysisBar take a ToolbarDirection enum, sent
		/// as its integer value.
		/// </summary>
		[DispId(1610744002)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void MoveNavigationBar([In()] AxTable.ToolbarDirection Value);

		[DispId(1610744003)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void MoveQueryBar([In()] AxTable.ToolbarDirection Value);

		[DispId(1610744004)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void MoveAnalysisBar([In()] AxTable.ToolbarDirection Value);

		/// <summary>
		/// The bool is the method's return value. A failing HRESULT is still thrown as an
		/// exception, so a caller may need to handle both a false result and an exception.
		/// </summary>
		[DispId(1610744005)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		bool SetLicenseCode([MarshalAs(UnmanagedType.BStr)] [In()] string LicenseCode);

		/// <summary>
		/// This has the same shape as SetLicenseCode: a string in and a bool result, with failing
		/// HRESULTs thrown as exceptions.
		/// </summary>
		[DispId(1610744006)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		bool SetRegistryPath([MarshalAs(UnmanagedType.BStr)] [In()] string RegistryEntry);

		/// <summary>
		/// SetPassword and SetProtectionPassword each take a single string. The string is marshaled
		/// as a BSTR like any other string parameter.
		/// </summary>
		[DispId(1610744007)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void SetPassword([MarshalAs(UnmanagedType.BStr)] [In()] string Password);

		[DispId(1610744008)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void SetProtectionPassword([MarshalAs(UnmanagedType.BStr)] [In()] string Password);

		[DispId(1610744009)]
		bool WriteInAnalyzerFormat
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744009)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744009)]
			[param: In()]
			set;
		}
		
		/// <summary>
		/// The Optional marking on the setter's value has no effect on C# property assignment,
		/// which always supplies a value. The enum crosses the boundary as its integer value.
		/// </summary>
		[DispId(1610744011)]
		AxTable.CodePage ExportCodePage
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744011)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744011)]
			[param: In()]
			[param: Optional()]
			set;
		}
		
		/// <summary>
		/// This enum property is shaped like ExportCodePage, including the Optional marking on its
		/// setter.
		/// </summary>
		[DispId(1610744013)]
		AxTable.Encoding ExportEncoding
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744013)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744013)]
			[param: In()]
			[param: Optional()]
			set;
		}
		
		/// <summary>
		/// ExportDelimiter and ExportQuote are read-write strings that use the same BSTR conversion
		/// as ImportedFileName.
		/// </summary>
		[DispId(1610744015)]
		string ExportDelimiter
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744015)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.BStr)]
			[DispId(1610744015)]
			set;
		}
		
		[DispId(1610744017)]
		string ExportQuote
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744017)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.BStr)]
			[DispId(1610744017)]
			set;
		}
		
		[DispId(1610744019)]
		bool UseImportNamesByExport
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744019)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744019)]
			[param: In()]
			set;
		}
		
		/// <summary>
		/// The import settings mirror the export ones: a code page, an encoding, a delimiter and a
		/// quote. They use the same types and marshaling but have their own DispIds.
		/// </summary>
		[DispId(1610744021)]
		AxTable.CodePage ImportCodePage
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744021)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744021)]
			[param: In()]
			[param: Optional()]
			set;
		}
		
		[DispId(1610744023)]
		AxTable.Encoding ImportEncoding
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744023)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744023)]
			[param: In()]
			[param: Optional()]
			set;
		}
		
		[DispId(1610744025)]
		string ImportDelimiter
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744025)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.BStr)]
			[DispId(1610744025)]
			set;
		}
		
		[DispId(1610744027)]
		string ImportQuote
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744027)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.BStr)]
			[DispId(1610744027)]
			set;
		}
		
		/// <summary>
		/// ImportTransposed and ImportHasAttributeNames are read-write bools, each using two slots.
		/// </summary>
		[DispId(1610744029)]
		bool ImportTransposed
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744029)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744029)]
			[param: In()]
			set;
		}
		
		[DispId(1610744031)]
		bool ImportHasAttributeNames
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744031)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744031)]
			[param: In()]
			set;
		}
		
		/// <summary>
		/// ImportAttributeLine, ImportDataLine and ImportMaxRecords are read-write 32-bit ints. No
		/// range is checked in this declaration.
		/// </summary>
		[DispId(1610744033)]
		int ImportAttributeLine
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744033)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744033)]
			[param: In()]
			set;
		}
		
		[DispId(1610744035)]
		int ImportDataLine
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744035)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744035)]
			[param: In()]
			set;
		}
		
		[DispId(1610744037)]
		int ImportMaxRecords
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744037)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744037)]
			[param: In()]
			set;
		}
		
		/// <summary>
		/// LoadFile("x") sends ("x", true, false, false, false). Its parameter list differs from
		/// Load, so arguments written for Load cannot be moved over by position.
		/// </summary>
		[DispId(1610744039)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void LoadFile([MarshalAs(UnmanagedType.BStr)] [In()] string filename, [In()] bool bAnalyse = true, [In()] bool bIgnoreValues = false, [In()] bool bShowImportDialog = false, [In()] bool bImportDataSource = false);

		[DispId(1610744040)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void SaveFile();

		/// <summary>
		/// This shares its four parameters and defaults with the first four of SaveAs. For example,
		/// SaveFileAs("f") sends ("f", "", "", true).
		/// </summary>
		[DispId(1610744041)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void SaveFileAs([MarshalAs(UnmanagedType.BStr)] [In()] string filename, [MarshalAs(UnmanagedType.BStr)] [In()] string Format = "", [MarshalAs(UnmanagedType.BStr)] [In()] string FoxFormatVersion = "", [In()] bool bFullTable = true);

		/// <summary>
		/// No defaults are given for Lang or Path, so both are required. Only InitPageSetup can be
		/// left out, in which case false is sent. The current value can be read back through the
		/// read-only Language getter.
		/// </summary>
		[DispId(1610744042)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void SetLanguage([In()] int Lang, [MarshalAs(UnmanagedType.BStr)] [In()] string Path, [In()] bool InitPageSetup = false);

		[DispId(1610744043)]
		int Language
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744043)]
			get;
		}
		
		/// <summary>
		/// None of the four parameters has a default. The link and target attributes are typed
		/// IAttribute, so IAttributeBase objects must be cast first, and the target table is passed
		/// as its COM interface pointer.
		/// </summary>
		[DispId(1610744044)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void LinkTable([MarshalAs(UnmanagedType.Interface)] [In()] AxTable.IAttribute pLinkAttribute, [MarshalAs(UnmanagedType.Interface)] [In()] AxTable.ITable pTargetTable, [MarshalAs(UnmanagedType.Interface)] [In()] AxTable.IAttribute pTargetAttribute, [In()] bool bResetTarget);

		[DispId(1610744045)]
		bool WriteInOEMFormat
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744045)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744045)]
			[param: In()]
			set;
		}
		
		/// <summary>
		/// WriteInOEMFormat and UseLocalOptions are read-write bools, each using two slots.
		/// </summary>
		[DispId(1610744047)]
		bool UseLocalOptions
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744047)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744047)]
			[param: In()]
			set;
		}
		
		/// <summary>
		/// bHide has no default, so it is required, while bDataHide defaults to false. The separate
		/// IsHidden and IsDataHidden getters report the two states back.
		/// </summary>
		[DispId(1610744049)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Hide([In()] bool bHide, [In()] bool bDataHide = false);

		[DispId(1610744050)]
		bool IsHideEnabled
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744050)]
			get;
		}
		
		[DispId(1610744051)]
		bool IsHidden
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744051)]
			get;
		}
		
		[DispId(1610744052)]
		bool IsDataHidden
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744052)]
			get;
		}
		
		/// <summary>
		/// This returns a new IQueryNameIterator wrapper on each call. Names taken from it can be
		/// passed to the query methods that take a QueryName.
		/// </summary>
		[DispId(1610744053)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AxTable.IQueryNameIterator GetAllQueryNames();

		[DispId(1610744054)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DeleteQuery([MarshalAs(UnmanagedType.BStr)] [In()] string QueryName);

		/// <summary>
		/// Both names are required strings: the old name comes first and the new name second.
		/// </summary>
		[DispId(1610744055)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void RenameQuery([MarshalAs(UnmanagedType.BStr)] [In()] string OldQueryName, [MarshalAs(UnmanagedType.BStr)] [In()] string NewQueryName);

		[DispId(1610744056)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void RedefineQuery([MarshalAs(UnmanagedType.BStr)] [In()] string QueryName);

		[DispId(1610744057)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void NewQuery();

		[DispId(1610744058)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void ImportQuery([MarshalAs(UnmanagedType.BStr)] [In()] string filename);

		/// <summary>
		/// ExportQuery("q", "f") sends ("q", "f", ""). The FoxFormatVersion parameter has the same
		/// empty-string default as in SaveAs and SaveFileAs.
		/// </summary>
		[DispId(1610744059)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void ExportQuery([MarshalAs(UnmanagedType.BStr)] [In()] string QueryName, [MarshalAs(UnmanagedType.BStr)] [In()] string filename, [MarshalAs(UnmanagedType.BStr)] [In()] string FoxFormatVersion = "");

		/// <summary>
		/// This read-write string property uses the BSTR conversion described for ImportedFileName.
		/// </summary>
		[DispId(1610744060)]
		string ParentFoxFile
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744060)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.BStr)]
			[DispId(1610744060)]
			set;
		}
		
		/// <summary>
		/// The three Show-menu properties are read-write bools, so their DispIds step by two.
		/// </summary>
		[DispId(1610744062)]
		bool ShowAttributesMenu
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744062)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744062)]
			[param: In()]
			set;
		}
		
		[DispId(1610744064)]
		bool ShowAttributesDragAndDropMenu
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744064)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744064)]
			[param: In()]
			set;
		}
		
		[DispId(1610744066)]
		bool ShowObjectsMenu
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744066)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744066)]
			[param: In()]
			set;
		}
		
		/// <summary>
		/// The five Dialog methods take no arguments and return nothing, so the caller gets no
		/// result from them.
		/// </summary>
		[DispId(1610744068)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DialogAnalyseGroup();

		[DispId(1610744069)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DialogColorCoding();

		[DispId(1610744070)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DialogComment();

		[DispId(1610744071)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DialogCoupling();

		[DispId(1610744072)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DialogDetermineColumnWidth();

		/// <summary>
		/// CreateDateGroup and its enable flag form a command-then-getter pair. The same layout
		/// follows for FollowLink.
		/// </summary>
		[DispId(1610744073)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void CreateDateGroup();

		[DispId(1610744074)]
		bool IsCreateDateGroupEnabled
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744074)]
			get;
		}
		
		[DispId(1610744075)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void FollowLink();

		[DispId(1610744076)]
		bool IsFollowLinkEnabled
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744076)]
			get;
		}
		
		/// <summary>
		/// This read-write string property uses the BSTR conversion described for ImportedFileName.
		/// </summary>
		[DispId(1610744077)]
		string ApplicationName
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744077)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.BStr)]
			[DispId(1610744077)]
			set;
		}
		
		/// <summary>
		/// EnableLogging("p") sends ("p", true). DisableLogging, declared directly below, takes no
		/// arguments.
		/// </summary>
		[DispId(1610744079)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void EnableLogging([MarshalAs(UnmanagedType.BStr)] [In()] string Path, [In()] bool bDetails = true);

		[DispId(1610744080)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void DisableLogging();

		/// <summary>
		/// This is a read-write bool. It and the two ColorShading properties below each use two
		/// slots.
		/// </summary>
		[DispId(1610744081)]
		bool Style2011
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744081)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744081)]
			[param: In()]
			set;
		}
		
		[DispId(1610744083)]
		bool ColorShadingOverview
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744083)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744083)]
			[param: In()]
			set;
		}
		
		[DispId(1610744085)]
		bool ColorShadingTable
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744085)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744085)]
			[param: In()]
			set;
		}
		
		/// <summary>
		/// This is another two-way ref Array. As with GetRecordsAsArray, read the result from the
		/// variable passed by ref after the call.
		/// </summary>
		[DispId(1610744087)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void GetQualifiedRecordsAsArray([In()] [Out()] ref Array records);

		/// <summary>
		/// This read-write int uses two slots, so ProductVersion below starts at 1610744090.
		/// </summary>
		[DispId(1610744088)]
		int FontSize
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744088)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744088)]
			[param: In()]
			set;
		}
		
		/// <summary>
		/// ProductVersion is exposed as a read-only property, while DocumentVersion below is a
		/// method that takes a bool.
		/// </summary>
		[DispId(1610744090)]
		string ProductVersion
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744090)]
			get;
		}
		
		/// <summary>
		/// DocumentVersion() sends true. The string is returned as a BSTR and copied into a managed
		/// string.
		/// </summary>
		[DispId(1610744091)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string DocumentVersion([In()] bool bProductVersion = true);

		[DispId(1610744092)]
		string TypeLibraryVersion
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744092)]
			get;
		}
		
		/// <summary>
		/// The id is passed as a plain string, not as a System.Guid. Its text format is therefore
		/// up to the caller and the component.
		/// </summary>
		[DispId(1610744093)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AxTable.IAttributeBase GetAttributeByUuid([MarshalAs(UnmanagedType.BStr)] [In()] string Uuid);

		[DispId(1610744094)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void SetStartupQueryByName([MarshalAs(UnmanagedType.BStr)] [In()] string QueryName);

		/// <summary>
		/// This returns an IIZCommands wrapper, subject to the same reference rules as Attributes.
		/// </summary>
		[DispId(1610744095)]
		AxTable.IIZCommands Commands
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744095)]
			get;
		}
		
		/// <summary>
		/// This read-write bool uses two slots.
		/// </summary>
		[DispId(1610744096)]
		bool ShowBooleanAsSymbol
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744096)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744096)]
			[param: In()]
			set;
		}
		
		/// <summary>
		/// The key is passed as a string and a single IRecord wrapper comes back.
		/// </summary>
		[DispId(1610744098)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AxTable.IRecord GetRecordByKeyValue([MarshalAs(UnmanagedType.BStr)] [In()] string Value);

		/// <summary>
		/// Value is marshaled as a VARIANT whose type follows the managed object passed: an int
		/// becomes VT_I4, a string becomes VT_BSTR and null becomes VT_EMPTY. The attribute is
		/// typed IAttribute, and the updated record is returned as an IRecord wrapper.
		/// </summary>
		[DispId(1610744099)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AxTable.IRecord UpdateRecordByKeyValue([MarshalAs(UnmanagedType.BStr)] [In()] string keyValue, [MarshalAs(UnmanagedType.Interface)] [In()] AxTable.IAttribute pAttr, [MarshalAs(UnmanagedType.Struct)] [In()] object Value);

		/// <summary>
		/// StartRecord is a 32-bit int, and the array is passed by reference in both directions.
		/// Read the result from the passed variable after the call, because the component may
		/// replace the array.
		/// </summary>
		[DispId(1610744100)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void GetQualifiedRecordRangeAsArray([In()] int StartRecord, [In()] [Out()] ref Array pRecords);

		/// <summary>
		/// The four Long prompt getters parallel PromptBack, PromptForward, PromptUndo and
		/// PromptRedo through separate DispIds. They are the last slots in the vtable, so new
		/// members can only be added safely after them.
		/// </summary>
		[DispId(1610744101)]
		string PromptBackLong
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744101)]
			get;
		}
		
		[DispId(1610744102)]
		string PromptForwardLong
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744102)]
			get;
		}
		
		[DispId(1610744103)]
		string PromptUndoLong
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744103)]
			get;
		}
		
		[DispId(1610744104)]
		string PromptRedoLong
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1610744104)]
			get;
		}
	}
}
