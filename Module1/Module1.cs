using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal unsafe partial class Module1
{
    /// <summary>
    /// Win32 message and show-command numbers passed to SendMessageA, PostMessageA and
    /// Window_ShowWindow by the handlers below. E_OUTOFMEMORY is the failure code that
    /// ThrowOleException turns into a memory exception instead of an OLE exception.
    /// </summary>
    private const uint WM_COMMAND = 273u;
    private const uint CB_GETCURSEL = 327u;
    private const uint CB_GETITEMDATA = 336u;
    private const uint LVM_SETIMAGELIST = 4099u;
    private const uint LVM_SORTITEMS = 4144u;
    private const uint TCM_GETCURSEL = 4875u;
    private const uint PBM_SETPOS = 1026u;
    private const int SW_HIDE = 0;
    private const int SW_SHOW = 5;
    private const int E_OUTOFMEMORY = -2147024882;

    /// <summary>
    /// FixedAddressValueType keeps each of these statics at one fixed address, so native code can
    /// hold pointers to them. unloadStarted goes from 0 to 1 through the Interlocked.Exchange in
    /// OnDomainUnload, and only ResetUnloadStarted sets it back to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int unloadStarted;
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State progressState1;
    [FixedAddressValueType]
    internal static bool stateFlag;
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State progressState2;
    /// <summary>
    /// OnDomainUnload does its work only while this is nonzero, so an unload event that arrives
    /// before initialisation, or after ResetModuleInitialized, does nothing.
    /// </summary>
    [FixedAddressValueType]
    internal static int moduleInitialized;
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State progressState3;
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State progressState4;
    /// <summary>
    /// Counts 4-byte slots, not bytes: _initatexit_app_domain sets it to 32 for a 128-byte buffer,
    /// and _atexit_helper compares it with the used byte count divided by 4.
    /// </summary>
    [FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;
    /// <summary>
    /// Holds the list start in EncodePointer form, so every reader must pass it through
    /// DecodePointer before any pointer arithmetic.
    /// </summary>
    [FixedAddressValueType]
    internal static delegate*<void>* __onexitbegin_app_domain;
    /// <summary>
    /// Points one slot past the last registered callback, also in encoded form; it equals the begin
    /// pointer while the list is empty.
    /// </summary>
    [FixedAddressValueType]
    internal static delegate*<void>* __onexitend_app_domain;
    /// <summary>
    /// The IntPtr form of a GCHandle. GetLockHandle turns it back into a handle, and SetLockObject
    /// clears it before a new lock object is stored.
    /// </summary>
    [FixedAddressValueType]
    internal static void* lockHandle;
    /// <summary>
    /// Number of InitializeLock calls not yet matched by TerminateLock; when it falls back to zero
    /// the lock object is destroyed.
    /// </summary>
    [FixedAddressValueType]
    internal static int lockRefCount;

    /// <summary>
    /// DecodePointer reverses EncodePointer within the same process. The exit-list begin and end
    /// pointers are stored only in encoded form, so each use decodes them first and each update
    /// encodes them again.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    public static extern void* DecodePointer(void* Ptr);

    [DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    public static extern void* EncodePointer(void* Ptr);

    /// <summary>
    /// Native process entry point. STAThread places the calling thread in a single-threaded COM
    /// apartment.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [STAThread]
    [SuppressUnmanagedCodeSecurity]
    internal static extern uint _WinMainCRTStartup();

    /// <summary>
    /// Each declaration from here on names a native routine with no managed body. The Unmanaged
    /// flag makes calls go straight to native code, and SuppressUnmanagedCodeSecurity skips the
    /// security stack walk on each call.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern bool SimpleString_IsEmpty(ATL.CSimpleStringT* text);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern ATL.CStringT* String_Append(ATL.CStringT* text, ATL.CSimpleStringT* other);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int String_Find(ATL.CStringT* text, sbyte ch, int start);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern ATL.CStringT* String_Mid(ATL.CStringT* text, ATL.CStringT* result, int first);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern ATL.CStringT* String_Left(ATL.CStringT* text, ATL.CStringT* result, int count);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void SimpleString_Concatenate(ATL.CSimpleStringT* result, sbyte* first, int firstLength, sbyte* second, int secondLength);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern ATL.CStringT* String_Construct(ATL.CStringT* text, ATL.IAtlStringMgr* manager);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern ATL.IAtlStringMgr* String_GetManager(ATL.CStringT* text);
    /// <summary>
    /// Name-based form of dialog creation. The overload taking a numeric template ID further down
    /// converts the ID into this pointer form and forwards here.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int Dialog_Create(CDialog* dialog, sbyte* templateName, CWnd* parent);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int CloseClipboard();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void* SetClipboardData(uint format, void* memory);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int GlobalUnlock(void* memory);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern sbyte* lstrcpyA(sbyte* destination, sbyte* source);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void* GlobalLock(void* memory);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void* GlobalAlloc(uint flags, uint bytes);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int EmptyClipboard();
    /// <summary>
    /// Shows a message box from literal text; the overload further down takes a string resource ID
    /// instead of text.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int AfxMessageBox(sbyte* text, uint type, uint helpId);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int OpenClipboard(HWND__* owner);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern ATL.CStringT* String_Construct(ATL.CStringT* text, ATL.CStringT* source);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int Menu_TrackPopupMenu(CMenu* menu, uint flags, int x, int y, CWnd* owner, tagRECT* rect);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int GetCursorPos(tagPOINT* point);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern CMenu* Menu_FromHandle(HMENU__* handle);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern HMENU__* GetSubMenu(HMENU__* menu, int position);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int Menu_Attach(CMenu* menu, HMENU__* handle);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern HMENU__* LoadMenuW(HINSTANCE__* instance, char* menuName);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern HINSTANCE__* AfxFindResourceHandle(sbyte* name, sbyte* type);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int Menu_DestroyMenu(CMenu* menu);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int Dialog_PreTranslateMessage(CDialog* dialog, tagMSG* message);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int TranslateAcceleratorA(HWND__* window, HACCEL__* accelerators, tagMSG* message);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int ListCtrl_SetItemText(CListCtrl* list, int item, int subItem, sbyte* text);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int ListCtrl_InsertItem(CListCtrl* list, uint mask, int item, sbyte* text, uint state, uint stateMask, int image, int param);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int Dialog_OnInitDialog(CDialog* dialog);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int Window_UpdateData(CWnd* window, int saveAndValidate);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void Window_GetWindowText(CWnd* window, ATL.CStringT* text);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern CWinThread* AfxGetThread();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int PostMessageA(HWND__* window, uint message, uint wParam, int lParam);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int Window_ShowWindow(CWnd* window, int command);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern CWnd* Window_GetDlgItem(CWnd* window, int id);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int Window_EnableWindow(CWnd* window, int enable);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern sbyte* SimpleString_GetString(ATL.CSimpleStringT* text);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int SendMessageA(HWND__* window, uint message, uint wParam, int lParam);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern ATL.CStringT* String_Assign(ATL.CStringT* text, ATL.CStringT* source);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern AFX_MODULE_STATE* AfxGetModuleState();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern HACCEL__* LoadAcceleratorsA(HINSTANCE__* instance, sbyte* tableName);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int Dialog_DoModal(CDialog* dialog);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void DDX_Control(CDataExchange* pDX, int id, CWnd* control);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void ListCtrl_Destruct(CListCtrl* list);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void Static_Destruct(CStatic* label);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern ATL.CStringT* String_Construct(ATL.CStringT* text);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void String_Destruct(ATL.CStringT* text);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void SimpleString_Empty(ATL.CSimpleStringT* text);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int SimpleString_GetLength(ATL.CSimpleStringT* text);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int StringLength(sbyte* text);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern ATL.CStringT* String_Assign(ATL.CStringT* text, sbyte* source);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern ATL.CStringT* String_Construct(ATL.CStringT* text, sbyte* source);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern CWnd* Window_Construct(CWnd* window);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void Window_Destruct(CWnd* window);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void DeleteArray(void* memory);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void ComboBox_Destruct(CComboBox* combo);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void delete(void* memory);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int EnableWindow(HWND__* window, int enable);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void Dialog_Destruct(CDialog* dialog);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern CDialog* Dialog_Construct(CDialog* dialog, uint templateId, CWnd* parent);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern CRuntimeClass* Dialog_GetThisClass();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern sbyte* SimpleString_GetBuffer(ATL.CSimpleStringT* text);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern ATL.CStringT* String_Append(ATL.CStringT* text, sbyte* other);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int String_Find(ATL.CStringT* text, sbyte* sub, int start);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern ATL.CStringT* String_Trim(ATL.CStringT* text);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int atoi(sbyte* text);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void SimpleString_ReleaseBuffer(ATL.CSimpleStringT* text, int newLength);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int PathUnquoteSpacesA(sbyte* path);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void StdioFile_Destruct(CStdioFile* file);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern CStdioFile* StdioFile_Construct(CStdioFile* file);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int String_Compare(ATL.CStringT* text, sbyte* other);
    /// <summary>
    /// Returns the number of bytes actually read. SerializeBlocks compares it with the request to
    /// detect a short read at the end of the archive.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern uint Archive_Read(CArchive* ar, void* buffer, uint bytes);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void AfxThrowArchiveException(int cause, sbyte* archiveName);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void Archive_Write(CArchive* ar, void* buffer, uint bytes);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void AfxThrowInvalidArgException();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern CPlex* Plex_Create(CPlex** head, uint count, uint elementSize);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern ATL.CStringT* String_Assign(ATL.CStringT* text, char* source);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern uint Archive_ReadCount(CArchive* ar);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void Archive_WriteCount(CArchive* ar, uint count);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void Plex_FreeDataChain(CPlex* head);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern long _atoi64(sbyte* text);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern long _mktime64(tm* time);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void File_Write(CFile* file, void* buffer, uint bytes);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int PathAppendA(sbyte* path, sbyte* more);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern long _time64(long* time);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int BCOMM_GetData(void* handle, byte* command, byte* data, byte* buffer, int bufferSize, int* received);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void File_Close(CFile* file);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern uint File_Read(CFile* file, void* buffer, uint bytes);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern ulong File_GetLength(CFile* file);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int File_Open(CFile* file, sbyte* fileName, uint openFlags, CFileException* error);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void File_Destruct(CFile* file);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern CFile* File_Construct(CFile* file);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int IDCTRL_Close(void* handle);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int IDCTRL_GetStringEx(void* handle, sbyte* command, sbyte* buffer, int bufferSize);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void __CxxUnregisterExceptionObject(void* storage, int rethrow);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxQueryExceptionSize();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxDetectRethrow(void* exceptionPointers);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxRegisterExceptionObject(void* exceptionPointers, void* storage);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxExceptionFilter(void* exceptionPointers, void* type, int adjectives, void* buildObject);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void _CxxThrowException(void* exceptionObject, _s__ThrowInfo* throwInfo);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int IDCTRL_SetCommand(void* handle, sbyte* command, sbyte* parameter, HWND__* notifyWindow, uint notifyMessage, int timeout);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern ATL.CStringT* String_Append(ATL.CStringT* text, sbyte ch);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int _localtime64_s(tm* result, long* time);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern uint strftime(sbyte* buffer, uint size, sbyte* format, tm* time);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void StdioFile_Close(CStdioFile* file);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern uint StdioFile_Read(CStdioFile* file, void* buffer, uint bytes);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern ulong StdioFile_GetLength(CStdioFile* file);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int StdioFile_Open(CStdioFile* file, sbyte* fileName, uint openFlags, CFileException* error);
    /// <summary>
    /// Pairs with DeleteArray. BinaryToHex uses the pair for its temporary text buffer.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void* NewArray(uint bytes);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern ATL.CSimpleStringT* SimpleString_Construct(ATL.CSimpleStringT* text, ATL.IAtlStringMgr* manager);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern ATL.IAtlStringMgr* AfxGetStringManager();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void SimpleString_Destruct(ATL.CSimpleStringT* text);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern sbyte* SimpleString_GetBuffer(ATL.CSimpleStringT* text, int minLength);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void AfxThrowMemoryException();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void AfxThrowOleException(int hr);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int String_CompareNoCase(ATL.CStringT* text, sbyte* other);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern sbyte* CharNextA(sbyte* current);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int PathIsRootA(sbyte* path);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int lstrlenA(sbyte* text);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int UpdateWindow(HWND__* window);
    /// <summary>
    /// The @ prefix lets the C# keyword new serve as this method's name; blocks from it are
    /// released through delete.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void* @new(uint bytes);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern uint GetModuleFileNameA(HINSTANCE__* module, sbyte* fileName, uint size);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void WinApp_ParseCommandLine(CWinApp* app, CCommandLineInfo* info);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void AfxEnableControlContainer(COccManager* manager);
    /// <summary>
    /// Message-box overload that takes a string resource ID rather than literal text.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int AfxMessageBox(uint promptId, uint type, uint helpId);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int AfxOleInit();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int WinApp_InitInstance(CWinApp* app);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void InitCommonControls();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void WinApp_Destruct(CWinApp* app);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern CWinApp* WinApp_Construct(CWinApp* app, sbyte* appName);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void CommandLineInfo_Destruct(CCommandLineInfo* info);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern CCommandLineInfo* CommandLineInfo_Construct(CCommandLineInfo* info);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern ATL.CStringT* String_Mid(ATL.CStringT* text, ATL.CStringT* result, int first, int count);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int WritePrivateProfileStringA(sbyte* section, sbyte* key, sbyte* value, sbyte* fileName);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern uint GetPrivateProfileStringA(sbyte* section, sbyte* key, sbyte* defaultValue, sbyte* buffer, uint size, sbyte* fileName);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern uint GetPrivateProfileIntA(sbyte* section, sbyte* key, int defaultValue, sbyte* fileName);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern sbyte* lstrcpynA(sbyte* destination, sbyte* source, int maxLength);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int PathRemoveFileSpecA(sbyte* path);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void Dialog_OnOK(CDialog* dialog);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void DDX_Text(CDataExchange* pDX, int id, ATL.CStringT* value);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void DDX_Text(CDataExchange* pDX, int id, uint* value);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void DDX_IPAddress(CDataExchange* pDX, int id, uint* value);
    /// <summary>
    /// Serialises count string objects that lie one after another in memory; TextArray_Serialize
    /// calls it for both loading and storing.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void SerializeStringElements(CArchive* ar, ATL.CStringT* elements, int count);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern HDC__* DC_GetSafeHdc(CDC* dc);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int DC_LineTo(CDC* dc, int x, int y);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern CPoint* DC_MoveTo(CDC* dc, CPoint* result, int x, int y);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern CPen* DC_SelectPen(CDC* dc, CPen* pen);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int GdiObject_Attach(CGdiObject* gdiObject, void* handle);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern HPEN__* CreatePen(int style, int width, uint color);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int ListCtrl_GetItemRect(CListCtrl* list, int item, tagRECT* rect, uint code);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int DC_Attach(CDC* dc, HDC__* handle);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void DC_Destruct(CDC* dc);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern CDC* DC_Construct(CDC* dc);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern ATL.CStringT* ListCtrl_GetItemText(CListCtrl* list, ATL.CStringT* result, int item, int subItem);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern uint ListCtrl_GetItemData(CListCtrl* list, int item);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern CHeaderCtrl* ListCtrl_GetHeaderCtrl(CListCtrl* list);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int DestroyIcon(HICON__* icon);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void Window_OnDestroy(CWnd* window);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void SimpleString_Truncate(ATL.CSimpleStringT* text, int length);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int _ismbblead(uint ch);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int ListCtrl_SetItem(CListCtrl* list, int item, int subItem, uint mask, sbyte* text, int image, uint state, uint stateMask, int param);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern CImageList* ImageList_FromHandle(_IMAGELIST* handle);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int ImageList_ReplaceIcon(_IMAGELIST* imageList, int index, HICON__* icon);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int ImageList_Create(CImageList* imageList, int width, int height, uint flags, int initial, int grow);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void* LoadImageA(HINSTANCE__* instance, sbyte* name, uint type, int width, int height, uint flags);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int ListCtrl_InsertColumn(CListCtrl* list, int column, sbyte* heading, int format, int width, int subItem);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int GdiObject_DeleteObject(CGdiObject* gdiObject);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int String_LoadString(ATL.CStringT* text, uint id);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int memcpy_s(void* destination, uint destinationSize, void* source, uint count);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void ImageList_Destruct(CImageList* imageList);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern CImageList* ImageList_Construct(CImageList* imageList);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern CRuntimeClass* ListCtrl_GetThisClass();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern sbyte SimpleString_GetAt(ATL.CSimpleStringT* text, int index);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern HINSTANCE__* ShellExecuteA(HWND__* window, sbyte* operation, sbyte* file, sbyte* parameters, sbyte* directory, int showCommand);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int IDCTRL_GetNumber(void* handle, sbyte* command, int* value, HWND__* notifyWindow, uint notifyMessage, int timeout);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void* IDCTRL_OpenIF(sbyte* model, sbyte* address, sbyte* port, int lan, int baudRate, int rs232, int multi, int timeout, uint options, int* error);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void FrameWnd_OnDestroy(CFrameWnd* frame);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void CoTaskMemFree(void* memory);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int SHGetPathFromIDListA(_ITEMIDLIST* idList, sbyte* path);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern _ITEMIDLIST* SHBrowseForFolderA(_browseinfoA* browseInfo);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void Dialog_EndDialog(CDialog* dialog, int result);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void Window_SetWindowText(CWnd* window, sbyte* text);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void StdioFile_WriteString(CStdioFile* file, sbyte* text);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int Window_Default(CWnd* window);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int BCOMM_Close(void* handle);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void* BCOMM_OpenIF(sbyte* model, sbyte* address, sbyte* port, int lan, int baudRate, int rs232, int timeout, uint options, int* error);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void* IDCTRL_OpenEx(sbyte* model, sbyte* address, sbyte* port, uint options, int* error);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int CloseHandle(void* handle);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int GetExitCodeThread(void* thread, uint* exitCode);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern uint WaitForSingleObject(void* handle, uint milliseconds);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern ATL.CStringT* FileDialog_GetPathName(CFileDialog* dialog, ATL.CStringT* result);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int FileDialog_DoModal(CFileDialog* dialog);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void FileDialog_Destruct(CFileDialog* dialog);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern CFileDialog* FileDialog_Construct(CFileDialog* dialog, int openFileDialog, sbyte* defaultExtension, sbyte* fileName, uint flags, sbyte* filter, CWnd* parent, uint size, int vistaStyle);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int Window_SetWindowPos(CWnd* window, CWnd* insertAfter, int x, int y, int width, int height, uint flags);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int GetClientRect(HWND__* window, tagRECT* rect);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void FrameWnd_OnSize(CFrameWnd* frame, uint type, int width, int height);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int FrameWnd_OnCmdMsg(CFrameWnd* frame, uint id, int code, void* extra, AFX_CMDHANDLERINFO* handlerInfo);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern sbyte* AfxRegisterWndClass(uint classStyle, HICON__* cursor, HBRUSH__* background, HICON__* icon);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int FrameWnd_PreCreateWindow(CFrameWnd* frame, tagCREATESTRUCTA* cs);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern HICON__* LoadIconW(HINSTANCE__* instance, char* iconName);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int DeleteMenu(HMENU__* menu, uint position, uint flags);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int EnableMenuItem(HMENU__* menu, uint item, uint enable);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int RemoveMenu(HMENU__* menu, uint position, uint flags);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern uint CheckMenuItem(HMENU__* menu, uint item, uint check);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int TabCtrl_InsertItem(CTabCtrl* tab, uint mask, int item, sbyte* text, int image, int param);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern CGdiObject* GdiObject_FromHandle(void* handle);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int Edit_Create(CEdit* edit, uint style, tagRECT* rect, CWnd* parent, uint id);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int ListCtrl_Create(CListCtrl* list, uint style, tagRECT* rect, CWnd* parent, uint id);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int GetWindowRect(HWND__* window, tagRECT* rect);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int FrameWnd_OnCreate(CFrameWnd* frame, tagCREATESTRUCTA* cs);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void TabCtrl_Destruct(CTabCtrl* tab);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void StatusBar_Destruct(CStatusBar* statusBar);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern CStatusBar* StatusBar_Construct(CStatusBar* statusBar);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void FrameWnd_Destruct(CFrameWnd* frame);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern CFrameWnd* FrameWnd_Construct(CFrameWnd* frame);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern CRuntimeClass* FrameWnd_GetThisClass();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void StringArray_SetAtGrow(CStringArray* array, int index, ATL.CStringT* value);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void StringArray_Destruct(CStringArray* array);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern CStringArray* StringArray_Construct(CStringArray* array);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void ProgressCtrl_Destruct(CProgressCtrl* progress);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern uint Window_IsDlgButtonChecked(CWnd* window, int id);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void Window_CheckDlgButton(CWnd* window, int id, uint check);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void DeleteCriticalSection(_RTL_CRITICAL_SECTION* section);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void* NativePointerHelper(void* pointer);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern HBRUSH__* CreateSolidBrush(uint color);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void Edit_Destruct(CEdit* edit);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern CRuntimeClass* Window_GetThisClass();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void* _getFiberPtrId();

    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void _amsg_exit(int code);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void __security_init_cookie();

    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint milliseconds);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void _cexit();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* exceptionPointers);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void terminate();

    /// <summary>
    /// Returns the address offset bytes past instance. Every field access in this class goes
    /// through it, so offsets are byte counts, not element indexes: reading At(p, 980) as int*
    /// gives the 4-byte int that starts 980 bytes into the object.
    /// </summary>
    private static byte* At(void* instance, int offset)
    {
        return (byte*)instance + offset;
    }

    /// <summary>
    /// Reads the window handle stored at byte 32 of a window object. Every object passed here must
    /// keep its handle at that offset; the progress handlers depend on it reading null once the
    /// dialog has no window.
    /// </summary>
    private static HWND__* WindowHandle(void* window)
    {
        return *(HWND__**)At(window, 32);
    }

    // Control bar dialog

    internal static CRuntimeClass* ControlBarDlg_GetBaseClass()
    {
        // The control bar dialog reports the dialog class's runtime-class record as its base.
        return Dialog_GetThisClass();
    }

    /// <summary>
    /// Binds four dialog controls by ID to control objects embedded at offsets 712, 828, 1232 and
    /// 1348. Other methods read the same offsets (712 and 1232 for CB_GETCURSEL, 828 for showing
    /// and hiding), so an offset changed here must be changed there too.
    /// </summary>
    internal static void ControlBarDlg_DoDataExchange(CControlBarDlg* p, CDataExchange* pDX)
    {
        DDX_Control(pDX, 1000, (CWnd*)At(p, 712));
        DDX_Control(pDX, 1009, (CWnd*)At(p, 828));
        DDX_Control(pDX, 1010, (CWnd*)At(p, 1232));
        DDX_Control(pDX, 1019, (CWnd*)At(p, 1348));
    }

    internal static AFX_MSGMAP* ControlBarDlg_GetMessageMap(CControlBarDlg* p)
    {
        return ControlBarDlg_GetThisMessageMap();
    }

    /// <summary>
    /// Stores five interface values at 980 to 996 in parameter order. Of these, UpdateControls
    /// reads 980 as the LAN flag, 992 as the serial flag and 984 as the baud-rate flag.
    /// </summary>
    internal static void ControlBarDlg_SetInterface(CControlBarDlg* p, int bLan, int bBaudRate, int nBaudRate, int bRs232, int bMulti)
    {
        *(int*)At(p, 980) = bLan;
        *(int*)At(p, 984) = bBaudRate;
        *(int*)At(p, 988) = nBaudRate;
        *(int*)At(p, 992) = bRs232;
        *(int*)At(p, 996) = bMulti;
    }

    /// <summary>
    /// Posting rather than sending means the main window handles the command later from its queue,
    /// after this button handler has returned. The other button handlers work the same way with
    /// their own command IDs.
    /// </summary>
    internal static void ControlBarDlg_OnFirstButton(CControlBarDlg* p)
    {
        PostMessageA(WindowHandle(AfxGetMainWnd()), WM_COMMAND, 32776u, 0);
    }

    internal static void ControlBarDlg_OnSecondButton(CControlBarDlg* p)
    {
        PostMessageA(WindowHandle(AfxGetMainWnd()), WM_COMMAND, 32778u, 0);
    }

    /// <summary>
    /// Reads the combo at offset 1232, which is a different control from the combo at 712 that
    /// UpdateControls tests.
    /// </summary>
    internal static int ControlBarDlg_GetSelectedIndex(CControlBarDlg* p)
    {
        // With nothing selected, the first entry (index 0) is assumed.
        int selection = SendMessageA(WindowHandle(At(p, 1232)), CB_GETCURSEL, 0u, 0);
        if (selection == -1)
        {
            selection = 0;
        }
        return selection;
    }

    internal static void ControlBarDlg_OnThirdButton(CControlBarDlg* p)
    {
        PostMessageA(WindowHandle(AfxGetMainWnd()), WM_COMMAND, 32788u, 0);
    }

    /// <summary>
    /// bEnable goes straight to Window_EnableWindow for dialog item 1002, so any nonzero value
    /// enables it and 0 disables it.
    /// </summary>
    internal static void ControlBarDlg_EnableControl(CControlBarDlg* p, int bEnable)
    {
        Window_EnableWindow(Window_GetDlgItem((CWnd*)p, 1002), bEnable);
    }

    /// <summary>
    /// When both the LAN flag at 980 and the serial flag at 992 are zero, nothing changes. Example:
    /// LAN flag set, combo at 712 on entry 2 and baud-rate flag 0 gives control 1005 hidden and
    /// disabled, and the control at 828 hidden.
    /// </summary>
    internal static void ControlBarDlg_UpdateControls(CControlBarDlg* p)
    {
        // The LAN branch shows control 1005 only when the first combo entry is selected.
        // Otherwise, and in the serial branch, 1005 is hidden and the other control is shown only
        // when the baud-rate flag is set.
        if (*(int*)At(p, 980) != 0)
        {
            // CB_GETCURSEL returns -1 when nothing is selected, so an empty selection falls into
            // the else branch just like any nonzero index.
            if (SendMessageA(WindowHandle(At(p, 712)), CB_GETCURSEL, 0u, 0) == 0)
            {
                Window_EnableWindow(Window_GetDlgItem((CWnd*)p, 1005), 1);
                Window_ShowWindow(Window_GetDlgItem((CWnd*)p, 1005), SW_SHOW);
                Window_ShowWindow((CWnd*)At(p, 828), SW_HIDE);
            }
            else
            {
                Window_ShowWindow(Window_GetDlgItem((CWnd*)p, 1005), SW_HIDE);
                Window_EnableWindow(Window_GetDlgItem((CWnd*)p, 1005), 0);
                // Shown when the flag at 984 is nonzero and hidden otherwise; the serial branch
                // below repeats the same three steps.
                Window_ShowWindow((CWnd*)At(p, 828), *(int*)At(p, 984) != 0 ? SW_SHOW : SW_HIDE);
            }
        }
        else if (*(int*)At(p, 992) != 0)
        {
            Window_ShowWindow(Window_GetDlgItem((CWnd*)p, 1005), SW_HIDE);
            Window_EnableWindow(Window_GetDlgItem((CWnd*)p, 1005), 0);
            Window_ShowWindow((CWnd*)At(p, 828), *(int*)At(p, 984) != 0 ? SW_SHOW : SW_HIDE);
        }
    }

    /// <summary>
    /// MainFrame_OnDestroy calls this before the frame's own destroy handling.
    /// </summary>
    internal static void ControlBarDlg_SaveSettings(CControlBarDlg* p)
    {
        // The combo text and two values are copied into the settings block before it is written
        // out, so the stored settings match what is on screen.
        Window_GetWindowText((CWnd*)At(p, 712), (ATL.CStringT*)At(p, 680));
        *(int*)At(p, 696) = *(int*)At(p, 964);
        *(int*)At(p, 700) = *(int*)At(p, 968);
        // The save runs last, after the text and the two values are copied, so the saved settings
        // include them.
        IniManaged_Save((CIniManaged*)At(p, 148));
    }

    /// <summary>
    /// The accelerator table handle lives at offset 1476. With no table loaded, every message goes
    /// straight to the base dialog's handling.
    /// </summary>
    internal static int ControlBarDlg_PreTranslateMessage(CControlBarDlg* p, tagMSG* pMsg)
    {
        HACCEL__* accelerators = *(HACCEL__**)At(p, 1476);
        // Accelerator keys are tried before normal dialog handling. A key that matches an
        // accelerator is not passed on to the dialog.
        if (accelerators != null && TranslateAcceleratorA(WindowHandle(p), accelerators, pMsg) != 0)
        {
            return 1;
        }
        // Nonzero from the base dialog means it handled the message, and that result is returned
        // unchanged.
        return Dialog_PreTranslateMessage((CDialog*)p, pMsg);
    }

    /// <summary>
    /// Selection changes and text changes both go to the same routine, anu, with the dialog pointer
    /// and nothing else.
    /// </summary>
    internal static void ControlBarDlg_OnSelectionChanged(CControlBarDlg* p)
    {
        anu(p);
    }

    internal static void ControlBarDlg_OnTextChanged(CControlBarDlg* p)
    {
        anu(p);
    }

    internal static void ControlBarDlg_OnFourthButton(CControlBarDlg* p)
    {
        PostMessageA(WindowHandle(AfxGetMainWnd()), WM_COMMAND, 32803u, 0);
    }

    /// <summary>
    /// Overload taking a numeric template ID and forwarding to the name-based Dialog_Create.
    /// Example: an ID of 70000 keeps only its low 16 bits and becomes 4464.
    /// </summary>
    internal static int Dialog_Create(CDialog* p, uint nIDTemplate, CWnd* pParentWnd)
    {
        // The template ID is passed as a resource name whose value is the ID itself, in the usual
        // Win32 integer-resource form. Only the low 16 bits are kept.
        return Dialog_Create(p, (sbyte*)(ushort)nIDTemplate, pParentWnd);
    }

    /// <summary>
    /// The same 16-bit ID is used both to find the module holding the menu resource and as the menu
    /// name passed to LoadMenuW. The result of Menu_Attach is returned unchanged.
    /// </summary>
    internal static int Menu_LoadMenu(CMenu* p, uint nIDResource)
    {
        // Casting the ID to ushort and then to a pointer gives the integer-resource form that
        // resource lookups accept in place of a string name.
        ushort resourceId = (ushort)nIDResource;
        // 4 is the RT_MENU resource type.
        return Menu_Attach(p, LoadMenuW(AfxFindResourceHandle((sbyte*)resourceId, (sbyte*)4), (char*)resourceId));
    }

    /// <summary>
    /// These base object hooks have empty bodies: destruction, serialisation, validity checks and
    /// dumps do nothing at this level.
    /// </summary>
    internal static void Object_Destruct(CObject* p)
    {
    }

    internal static void Object_Delete(void* p)
    {
        delete(p);
    }

    internal static void Object_Serialize(CObject* p, CArchive* ar)
    {
    }

    internal static void Object_AssertValid(CObject* p)
    {
    }

    internal static void Object_Dump(CObject* p, CDumpContext* dc)
    {
    }

    internal static void Window_DoDataExchange(CWnd* p, CDataExchange* pDX)
    {
    }

    /// <summary>
    /// Works on the raw handle at offset 32. A disabled window receives no mouse or keyboard input
    /// until Window_EnableInput turns it back on.
    /// </summary>
    internal static void Window_DisableInput(CWnd* p)
    {
        EnableWindow(WindowHandle(p), 0);
    }

    internal static void Window_EnableInput(CWnd* p)
    {
        EnableWindow(WindowHandle(p), 1);
    }

    // Log items

    internal static stLogItem* LogItem_Construct(stLogItem* p)
    {
        *(long*)p = 0L;
        String_Construct((ATL.CStringT*)At(p, 12));
        return p;
    }

    internal static void LogItem_Destruct(stLogItem* p)
    {
        String_Destruct((ATL.CStringT*)At(p, 12));
    }

    /// <summary>
    /// The flag is stored at 652. Clearing it also empties the strings at 596 and 604; setting it
    /// leaves them as they are.
    /// </summary>
    internal static void InfoDispLog_SetValid(CInfoDispLog* p, int bValid)
    {
        *(int*)At(p, 652) = bValid;
        if (bValid == 0)
        {
            SimpleString_Empty((ATL.CSimpleStringT*)At(p, 596));
            SimpleString_Empty((ATL.CSimpleStringT*)At(p, 604));
        }
    }

    /// <summary>
    /// The walk must run before the fields are cleared, because it starts from the head pointer at
    /// offset 4. After it, the fields at 4, 8, 12 and 16 are zeroed and the block chain at 20 is
    /// freed and its pointer cleared.
    /// </summary>
    internal static void LogItemList_RemoveAll(LogItemList* p)
    {
        // Each node's link to the next node is its first field, and the item starts 8 bytes in.
        // Only the string member of each item needs destruction before the node blocks are freed
        // in one go.
        for (LogItemList.CNode* node = *(LogItemList.CNode**)At(p, 4); node != null; node = *(LogItemList.CNode**)node)
        {
            stLogItem* item = (stLogItem*)At(node, 8);
            String_Destruct((ATL.CStringT*)At(item, 12));
        }
        *(int*)At(p, 12) = 0;
        *(int*)At(p, 16) = 0;
        *(int*)At(p, 8) = 0;
        *(int*)At(p, 4) = 0;
        // Freeing comes only after the walk because each next link is read from node memory, which
        // would already be released if the chain were freed first.
        Plex_FreeDataChain(*(CPlex**)At(p, 20));
        *(int*)At(p, 20) = 0;
    }

    /// <summary>
    /// This reads or writes count elements of elementSize bytes in chunks of at most int.MaxValue
    /// bytes. Each single call therefore has a byte count that fits in a signed int. For example,
    /// 52-byte log items are moved 41297762 at a time.
    /// </summary>
    private static void SerializeBlocks(CArchive* ar, byte* elements, int count, int elementSize)
    {
        // A null buffer is allowed only when there is nothing to transfer.
        if (count != 0 && elements == null)
        {
            AfxThrowInvalidArgException();
        }
        // Callers pass 52, 48, 8 or 4, so the divisor is never zero. For 48-byte elements the
        // chunk is 44739242 elements; for 8-byte elements it is 268435455.
        uint maxChunk = (uint)(int.MaxValue / elementSize);
        // Bit 0 of the archive mode set means loading; clear means storing. The same test is used
        // by the array serializers below.
        bool storing = (*(int*)At(ar, 24) & 1) == 0;
        uint remaining = (uint)count;
        while (remaining > 0u)
        {
            // Every chunk but the last is full. Example: 100 elements of 8 bytes fit in one chunk,
            // moved as a single 800-byte transfer.
            uint chunk = remaining >= maxChunk ? maxChunk : remaining;
            // chunk times elementSize never exceeds int.MaxValue, because chunk is at most
            // int.MaxValue / elementSize.
            uint bytes = chunk * (uint)elementSize;
            if (storing)
            {
                Archive_Write(ar, elements, bytes);
            }
            else if (Archive_Read(ar, elements, bytes) != bytes)
            {
                // 3 is CArchiveException::endOfFile.
                AfxThrowArchiveException(3, null);
                return;
            }
            // The count and the pointer move forward together, so the next chunk starts right
            // after the bytes just moved.
            remaining -= chunk;
            elements += bytes;
        }
    }

    internal static void SerializeLogItems(CArchive* ar, stLogItem* pElements, int nCount)
    {
        // Each stLogItem takes 52 bytes, as the chunk size and the pointer step both assume.
        SerializeBlocks(ar, (byte*)pElements, nCount, 52);
    }

    /// <summary>
    /// Both Afx calls raise exceptions, so the method never returns normally to its caller.
    /// </summary>
    internal static void ThrowOleException(int hr)
    {
        // Out-of-memory results become MFC memory exceptions, and all other failure codes become
        // OLE exceptions.
        if (hr == E_OUTOFMEMORY)
        {
            AfxThrowMemoryException();
        }
        AfxThrowOleException(hr);
    }

    // Application

    internal static void MyCommandLine_Destruct(CMyCommandLine* p)
    {
        // Destruction is handed entirely to the base command-line object's destructor.
        CommandLineInfo_Destruct((CCommandLineInfo*)p);
    }

    /// <summary>
    /// Returns the application's own message map, whatever instance is passed.
    /// </summary>
    internal static AFX_MSGMAP* InfoDispReportApp_GetMessageMap(CInfoDispReportApp* p)
    {
        return InfoDispReportApp_GetThisMessageMap();
    }

    /// <summary>
    /// The about dialog is torn down through the base dialog destructor alone, and its data
    /// exchange below binds no controls.
    /// </summary>
    internal static void AboutDlg_Destruct(CAboutDlg* p)
    {
        Dialog_Destruct((CDialog*)p);
    }

    internal static void AboutDlg_DoDataExchange(CAboutDlg* p, CDataExchange* pDX)
    {
    }

    /// <summary>
    /// Edits the caller's buffer in place and returns 1 whenever it changed it. Example: "C:\dir\"
    /// is cut at its trailing backslash and becomes "C:\dir".
    /// </summary>
    internal static int InfoDispReportApp_RemoveFileSpec(CInfoDispReportApp* p, sbyte* pszPath)
    {
        // Empty paths and root paths such as "C:\" are left as they are and return 0.
        if (lstrlenA(pszPath) == 0)
        {
            return 0;
        }
        if (PathIsRootA(pszPath) != 0)
        {
            return 0;
        }
        sbyte* lastSeparator = null;
        // CharNextA steps over whole multibyte characters, so a trail byte equal to a backslash is
        // not taken as a separator.
        for (sbyte* cursor = pszPath; *cursor != 0; cursor = CharNextA(cursor))
        {
            if (*cursor == (sbyte)'\\')
            {
                lastSeparator = cursor;
            }
        }
        // The path is cut at the last backslash: "C:\dir\app.exe" becomes "C:\dir". A name with no
        // backslash becomes empty.
        if (lastSeparator != null)
        {
            *lastSeparator = 0;
        }
        else
        {
            *pszPath = 0;
        }
        return 1;
    }

    /// <summary>
    /// Recovery settings are fixed: a ping interval of 5000 milliseconds, no recovery parameter and
    /// no recovery flags.
    /// </summary>
    internal static uint WinApp_GetRecoveryPingInterval(CWinApp* p)
    {
        return 5000u;
    }

    internal static void* WinApp_GetRecoveryParameter(CWinApp* p)
    {
        return null;
    }

    internal static uint WinApp_GetRecoveryFlags(CWinApp* p)
    {
        return 0u;
    }

    /// <summary>
    /// Each restart query masks one bit of the flag word at offset 172 and returns the bit itself,
    /// not 0 or 1. Example: with flags 0x2F this returns 32, and ReopenPreviousFilesAtRestart
    /// returns 0.
    /// </summary>
    internal static int WinApp_RestoreAutosavedFilesAtRestart(CWinApp* p)
    {
        return *(int*)At(p, 172) & 32;
    }

    internal static int WinApp_ReopenPreviousFilesAtRestart(CWinApp* p)
    {
        return *(int*)At(p, 172) & 16;
    }

    internal static int WinApp_SupportsAutosaveAtInterval(CWinApp* p)
    {
        return *(int*)At(p, 172) & 8;
    }

    internal static int WinApp_SupportsAutosaveAtRestart(CWinApp* p)
    {
        return *(int*)At(p, 172) & 4;
    }

    internal static int WinApp_SupportsApplicationRecovery(CWinApp* p)
    {
        return *(int*)At(p, 172) & 2;
    }

    /// <summary>
    /// Bit 1 is the lowest of the six bits tested; the checks above use 2, 4, 8, 16 and 32.
    /// </summary>
    internal static int WinApp_SupportsRestartManager(CWinApp* p)
    {
        return *(int*)At(p, 172) & 1;
    }

    // LAN settings dialog

    internal static CRuntimeClass* LanSettingDlg_GetBaseClass()
    {
        return Dialog_GetThisClass();
    }

    /// <summary>
    /// Binds the IP address control to the uint at 148, control 1010 to the uint at 152, and two
    /// edit controls to the strings at 156 and 160. LanSettingDlg_GetSettings reads these same
    /// offsets.
    /// </summary>
    internal static void LanSettingDlg_DoDataExchange(CLanSettingDlg* p, CDataExchange* pDX)
    {
        DDX_IPAddress(pDX, 1009, (uint*)At(p, 148));
        DDX_Text(pDX, 1010, (uint*)At(p, 152));
        DDX_Text(pDX, 1011, (ATL.CStringT*)At(p, 156));
        DDX_Text(pDX, 1012, (ATL.CStringT*)At(p, 160));
    }

    /// <summary>
    /// The values reflect the controls only after LanSettingDlg_OnOK has pulled the control
    /// contents into the fields.
    /// </summary>
    internal static void LanSettingDlg_GetSettings(CLanSettingDlg* p, uint* pdwIPAddr, uint* pdwDataPort, ATL.CStringT* strAccount, ATL.CStringT* strPassword)
    {
        *pdwIPAddr = *(uint*)At(p, 148);
        *pdwDataPort = *(uint*)At(p, 152);
        String_Assign(strAccount, (ATL.CStringT*)At(p, 156));
        String_Assign(strPassword, (ATL.CStringT*)At(p, 160));
    }

    internal static void LanSettingDlg_OnOK(CLanSettingDlg* p)
    {
        // UpdateData with 1 copies control contents into the fields at 148 to 160 before the
        // dialog closes, so LanSettingDlg_GetSettings can read them afterwards.
        Window_UpdateData((CWnd*)p, 1);
        Dialog_OnOK((CDialog*)p);
    }

    // Exit callback registration

    internal static void RegisterExitCallback1()
    {
        // Each RegisterExitCallback method hands a different function's address to _atexit_m and
        // does nothing else.
        _atexit_m(&arw);
    }

    internal static void RegisterExitCallback2()
    {
        _atexit_m(&ary);
    }

    internal static void RegisterExitCallback3()
    {
        _atexit_m(&asa);
    }

    internal static void RegisterExitCallback4()
    {
        _atexit_m(&asc);
    }

    internal static void RegisterExitCallback5()
    {
        _atexit_m(&ase);
    }

    internal static void RegisterExitCallback6()
    {
        _atexit_m(&asg);
    }

    internal static void RegisterExitCallback7()
    {
        _atexit_m(&asi);
    }

    internal static void RegisterExitCallback8()
    {
        _atexit_m(&ask);
    }

    internal static void RegisterExitCallback9()
    {
        _atexit_m(&asm);
    }

    internal static void RegisterExitCallback10()
    {
        _atexit_m(&aso);
    }

    internal static void RegisterExitCallback11()
    {
        _atexit_m(&asq);
    }

    internal static void RegisterExitCallback12()
    {
        _atexit_m(&ass);
    }

    // Log list control

    internal static CRuntimeClass* LogListCtrl_GetBaseClass()
    {
        // The log list control reports the list control class as its base.
        return ListCtrl_GetThisClass();
    }

    internal static AFX_MSGMAP* LogListCtrl_GetMessageMap(CLogListCtrl* p)
    {
        return LogListCtrl_GetThisMessageMap();
    }

    /// <summary>
    /// Offset 16 of the notification holds the clicked column's sub-item index. Example: with sort
    /// column 2 and direction 1, a click on column 2 sets direction 0, and a click on column 3 sets
    /// column 3 with direction 1.
    /// </summary>
    internal static void LogListCtrl_OnColumnClick(CLogListCtrl* p, tagNMHDR* pNMHDR, int* pResult)
    {
        int column = *(int*)At(pNMHDR, 16);
        // Clicking the same column flips the sort direction. Clicking a new column always starts
        // with the value 1 in the direction field and makes that column the sort column.
        if (*(int*)At(p, 128) == column)
        {
            *(int*)At(p, 132) = *(int*)At(p, 132) == 0 ? 1 : 0;
        }
        else
        {
            *(int*)At(p, 132) = 1;
            *(int*)At(p, 128) = column;
        }
        // The control itself is passed as the sort parameter so the comparison callback can read
        // the current column and direction.
        SendMessageA(WindowHandle(p), LVM_SORTITEMS, (uint)p, (int)LogListCtrl_CompareItems);
        *pResult = 0;
    }

    /// <summary>
    /// The filter is stored at 140 and atg is then called with the value held at 136.
    /// </summary>
    internal static void LogListCtrl_SetFilter(CLogListCtrl* p, uint lFilter)
    {
        *(uint*)At(p, 140) = lFilter;
        // A new filter is applied straight away by refreshing with the value held in the field at
        // offset 136.
        atg(p, *(int*)At(p, 136));
    }

    /// <summary>
    /// Returns the last value given to LogListCtrl_SetFilter, or whatever the field held before any
    /// call.
    /// </summary>
    internal static uint LogListCtrl_GetFilter(CLogListCtrl* p)
    {
        return *(uint*)At(p, 140);
    }

    internal static void LogListCtrl_OnDestroy(CLogListCtrl* p)
    {
        // Base-class cleanup runs first; after that the nine icon handles are destroyed.
        Window_OnDestroy((CWnd*)p);
        // The nine handles lie at offsets 144 to 176, four bytes apart. Each is destroyed once,
        // not in offset order, and the fields keep their old values afterwards.
        DestroyIcon(*(HICON__**)At(p, 148));
        DestroyIcon(*(HICON__**)At(p, 144));
        DestroyIcon(*(HICON__**)At(p, 152));
        DestroyIcon(*(HICON__**)At(p, 156));
        DestroyIcon(*(HICON__**)At(p, 160));
        DestroyIcon(*(HICON__**)At(p, 164));
        DestroyIcon(*(HICON__**)At(p, 168));
        DestroyIcon(*(HICON__**)At(p, 172));
        DestroyIcon(*(HICON__**)At(p, 176));
    }

    /// <summary>
    /// The value goes into g_iBrowLogChg rather than into this control's fields, so it is shared by
    /// every log list control rather than kept per instance.
    /// </summary>
    internal static void LogListCtrl_SetBrowseLogChange(CLogListCtrl* p, int Browser)
    {
        g_iBrowLogChg = Browser;
    }

    /// <summary>
    /// Uses the same mode test as SerializeBlocks. Storing writes the count from offset 8; loading
    /// reads a count and resizes first. The string elements at the buffer from offset 4 are then
    /// serialised in both cases.
    /// </summary>
    internal static void TextArray_Serialize(TextArray* p, CArchive* ar)
    {
        if ((*(int*)At(ar, 24) & 1) == 0)
        {
            Archive_WriteCount(ar, *(uint*)At(p, 8));
        }
        else
        {
            uint count = Archive_ReadCount(ar);
            // When loading, the array is resized to the stored count before the elements are read
            // into its buffer, so the buffer and count read below already reflect the new size.
            TextArray_SetSize(p, (int)count, -1);
        }
        // The buffer pointer and count are read only after any resize, so when loading they
        // already describe the stored number of elements.
        SerializeStringElements(ar, *(ATL.CStringT**)At(p, 4), *(int*)At(p, 8));
    }

    /// <summary>
    /// The image list's handle is read from offset 4 of the list object. LVM_SETIMAGELIST returns
    /// the previous list's handle, which is wrapped as an image list object and returned;
    /// nImageList picks which of the control's lists is replaced.
    /// </summary>
    internal static CImageList* ListCtrl_SetImageList(CListCtrl* p, CImageList* pImageList, int nImageList)
    {
        // A null image list removes the current list from the control.
        _IMAGELIST* handle = pImageList == null ? null : *(_IMAGELIST**)At(pImageList, 4);
        return ImageList_FromHandle((_IMAGELIST*)SendMessageA(WindowHandle(p), LVM_SETIMAGELIST, (uint)nImageList, (int)handle));
    }

    // Main frame

    internal static CRuntimeClass* MainFrame_GetBaseClass()
    {
        return FrameWnd_GetThisClass();
    }

    internal static AFX_MSGMAP* MainFrame_GetMessageMap(CMainFrame* p)
    {
        return MainFrame_GetThisMessageMap();
    }

    internal static int MainFrame_PreCreateWindow(CMainFrame* p, tagCREATESTRUCTA* cs)
    {
        // The base call runs first, so the assignments below override whatever it put into cs. If
        // it fails, 0 is returned and the window is not created.
        if (FrameWnd_PreCreateWindow((CFrameWnd*)p, cs) == 0)
        {
            return 0;
        }
        *(int*)At(cs, 32) = 13598720;
        *(int*)At(cs, 44) &= ~512;
        *(sbyte**)At(cs, 40) = AfxRegisterWndClass(0u, null, null, null);
        *(int*)At(p, 116) = 0;
        return 1;
    }

    /// <summary>
    /// Empty: focus received by the frame is not passed on to any child window.
    /// </summary>
    internal static void MainFrame_OnSetFocus(CMainFrame* p, CWnd* pOldWnd)
    {
    }

    /// <summary>
    /// Forwards unchanged to base command routing.
    /// </summary>
    internal static int MainFrame_OnCmdMsg(CMainFrame* p, uint nID, int nCode, void* pExtra, AFX_CMDHANDLERINFO* pHandlerInfo)
    {
        return FrameWnd_OnCmdMsg((CFrameWnd*)p, nID, nCode, pExtra, pHandlerInfo);
    }

    internal static void MainFrame_OnSizing(CMainFrame* p, uint fwSide, tagRECT* pRect)
    {
        // pRect holds left, top, right and bottom at offsets 0, 4, 8 and 12. Changes written to it
        // here alter the rectangle the window is given during the drag.
        int top = *(int*)At(pRect, 4);
        int bottom = *(int*)At(pRect, 12);
        // When the window is dragged smaller than the stored minimum, only the edge being dragged
        // is moved back. For example, with a minimum height of 300 and the top edge dragged to
        // leave 250, the top is set to bottom - 300. Sides 3, 4 and 5 are drags on the top edge
        // and its corners; sides 6, 7 and 8 are the bottom edge and its corners.
        int minHeight = *(int*)At(p, 3720);
        if (bottom - top < minHeight)
        {
            switch (fwSide)
            {
                case 3:
                case 4:
                case 5:
                    *(int*)At(pRect, 4) = bottom - minHeight;
                    break;
                case 6:
                case 7:
                case 8:
                    *(int*)At(pRect, 12) = minHeight + top;
                    break;
            }
        }
        int left = *(int*)pRect;
        int right = *(int*)At(pRect, 8);
        // The same rule applies to width: sides 1, 4 and 7 move the left edge, and sides 2, 5 and
        // 8 move the right edge.
        int minWidth = *(int*)At(p, 3716);
        if (right - left < minWidth)
        {
            switch (fwSide)
            {
                case 1:
                case 4:
                case 7:
                    *(int*)pRect = right - minWidth;
                    break;
                case 2:
                case 5:
                case 8:
                    *(int*)At(pRect, 8) = minWidth + left;
                    break;
            }
        }
        // Default lets the window procedure finish handling the sizing message with the adjusted
        // rectangle.
        Window_Default((CWnd*)p);
    }

    internal static int MainFrame_OnSetProgressMessage(CMainFrame* p, uint wParam, int lParam)
    {
        CProgressDlg* progress = (CProgressDlg*)At(p, 3776);
        // Progress messages can arrive after the dialog's window has gone; they are ignored when
        // the window handle is null.
        if (progress == null || WindowHandle(progress) == null)
        {
            return 0;
        }
        // wParam carries a pointer to the text, so the sender must keep the string alive until
        // this message is handled.
        Window_SetWindowText((CWnd*)At(progress, 280), (sbyte*)wParam);
        return 0;
    }

    /// <summary>
    /// Example: a wParam of 40 sets the bar to 40, while 0xFFFFFFFF, read as -1, ends the dialog
    /// with result 0.
    /// </summary>
    internal static int MainFrame_OnSetProgressPosition(CMainFrame* p, uint wParam, int lParam)
    {
        CProgressDlg* progress = (CProgressDlg*)At(p, 3776);
        if (progress == null || WindowHandle(progress) == null)
        {
            return 0;
        }
        // A negative position closes the progress dialog. Any other value is passed to the
        // progress bar unchanged.
        if ((int)wParam < 0)
        {
            Dialog_EndDialog((CDialog*)progress, 0);
        }
        else
        {
            // The bar at offset 160 is the control bound to ID 1005 in ProgressDlg_DoDataExchange;
            // the text control at 280 used by MainFrame_OnSetProgressMessage is bound to ID 1023.
            SendMessageA(WindowHandle(At(progress, 160)), PBM_SETPOS, wParam, 0);
        }
        return 0;
    }

    internal static void MainFrame_OnDestroy(CMainFrame* p)
    {
        // The control bar's settings are saved before the frame destroys its child windows, while
        // the combo box text can still be read.
        ControlBarDlg_SaveSettings((CControlBarDlg*)At(p, 460));
        FrameWnd_OnDestroy((CFrameWnd*)p);
        // The icon is destroyed after the base destroy handling and the field is zeroed, so a
        // second call finds null and skips it.
        HICON__* icon = *(HICON__**)At(p, 3772);
        if (icon != null)
        {
            DestroyIcon(icon);
            *(int*)At(p, 3772) = 0;
        }
    }

    internal static void MainFrame_OnTabSelChange(CMainFrame* p, tagNMHDR* pNMHDR, int* pResult)
    {
        // The tab control sits at offset 2140. TCM_GETCURSEL returns -1 when no tab is selected,
        // and that case is ignored.
        int selection = SendMessageA(WindowHandle(At(p, 2140)), TCM_GETCURSEL, 0u, 0);
        if (selection >= 0)
        {
            MainFrame_ShowTabPage(p, selection);
        }
        *pResult = 0;
    }

    /// <summary>
    /// Page 0 shows the child at 1940 and hides the one at 2256; every other index does the
    /// reverse, so index 3 looks the same as index 1.
    /// </summary>
    internal static void MainFrame_ShowTabPage(CMainFrame* p, int nSel)
    {
        if (nSel == 0)
        {
            Window_ShowWindow((CWnd*)At(p, 1940), SW_SHOW);
            Window_ShowWindow((CWnd*)At(p, 2256), SW_HIDE);
        }
        else
        {
            Window_ShowWindow((CWnd*)At(p, 2256), SW_SHOW);
            Window_ShowWindow((CWnd*)At(p, 1940), SW_HIDE);
        }
    }

    /// <summary>
    /// Reads the uint at offset 200 of the frame and changes nothing.
    /// </summary>
    internal static uint FrameWnd_GetStateValue(CFrameWnd* p)
    {
        return *(uint*)At(p, 200);
    }

    // Model selection dialog

    internal static CRuntimeClass* ModelSelectDlg_GetBaseClass()
    {
        return Dialog_GetThisClass();
    }

    internal static void ModelSelectDlg_DoDataExchange(CModelSelectDlg* p, CDataExchange* pDX)
    {
        // Binds the combo box with ID 1008 to the control at offset 180, which OnOK reads
        // directly.
        DDX_Control(pDX, 1008, (CWnd*)At(p, 180));
    }

    /// <summary>
    /// Example: item data 6 (binary 110) has bit 1 set, so the field at 176 becomes 1; item data 5
    /// gives 0. With nothing selected, the fields keep their old values and the dialog still
    /// closes.
    /// </summary>
    internal static void ModelSelectDlg_OnOK(CModelSelectDlg* p)
    {
        HWND__* combo = WindowHandle(At(p, 180));
        int selection = SendMessageA(combo, CB_GETCURSEL, 0u, 0);
        if (selection != -1)
        {
            int itemData = SendMessageA(combo, CB_GETITEMDATA, (uint)selection, 0);
            *(int*)At(p, 176) = (int)((uint)itemData >> 1) & 1;
            Window_GetWindowText((CWnd*)At(p, 180), (ATL.CStringT*)At(p, 168));
            byte* names = At(p, 148);
            // The selected row indexes the parallel name array. A row beyond that array's count
            // throws instead of reading past its end.
            if (selection >= 0 && selection < *(int*)At(names, 8))
            {
                // The name array keeps its buffer pointer at offset 4 and its count at 8, with
                // 4-byte string objects: row 2 reads the string 8 bytes into the buffer.
                String_Assign((ATL.CStringT*)At(p, 172), (ATL.CStringT*)(*(byte**)At(names, 4) + selection * 4));
            }
            else
            {
                AfxThrowInvalidArgException();
            }
        }
        Dialog_OnOK((CDialog*)p);
    }

    // Progress dialog

    internal static CRuntimeClass* ProgressDlg_GetBaseClass()
    {
        return Dialog_GetThisClass();
    }

    internal static void ProgressDlg_DoDataExchange(CProgressDlg* p, CDataExchange* pDX)
    {
        // ID 1005 is the progress bar at 160 and ID 1023 the text control at 280; the main frame's
        // progress handlers reach into these same offsets.
        DDX_Control(pDX, 1005, (CWnd*)At(p, 160));
        DDX_Control(pDX, 1023, (CWnd*)At(p, 280));
    }

    internal static AFX_MSGMAP* ProgressDlg_GetMessageMap(CProgressDlg* p)
    {
        return ProgressDlg_GetThisMessageMap();
    }

    /// <summary>
    /// OK and Cancel are handled as no-ops, so Enter and Escape do not close the progress dialog;
    /// it ends through a negative progress position instead.
    /// </summary>
    internal static void ProgressDlg_OnOK(CProgressDlg* p)
    {
    }

    internal static void ProgressDlg_OnCancel(CProgressDlg* p)
    {
    }

    /// <summary>
    /// Only sets the flag at 276 to 1; ProgressDlg_Setup clears it again at the start of the next
    /// run.
    /// </summary>
    internal static void ProgressDlg_OnAbort(CProgressDlg* p)
    {
        *(int*)At(p, 276) = 1;
    }

    /// <summary>
    /// Setup clears the abort flag that ProgressDlg_OnAbort sets, so each run starts without a
    /// pending abort.
    /// </summary>
    internal static void ProgressDlg_Setup(CProgressDlg* p, int nCount, int bCanCancel, sbyte* lpTitle)
    {
        *(int*)At(p, 148) = nCount;
        *(int*)At(p, 276) = 0;
        *(int*)At(p, 152) = bCanCancel;
        String_Assign((ATL.CStringT*)At(p, 156), lpTitle);
    }

    // Filter dialog

    internal static CRuntimeClass* SetFilterDlg_GetBaseClass()
    {
        return Dialog_GetThisClass();
    }

    /// <summary>
    /// Binds nothing: OnOK reads the checkbox states directly with IsDlgButtonChecked.
    /// </summary>
    internal static void SetFilterDlg_DoDataExchange(CSetFilterDlg* p, CDataExchange* pDX)
    {
    }

    internal static AFX_MSGMAP* SetFilterDlg_GetMessageMap(CSetFilterDlg* p)
    {
        return SetFilterDlg_GetThisMessageMap();
    }

    /// <summary>
    /// The filter starts from 0 every time, so only the boxes checked at the moment OK is pressed
    /// count. Example: boxes 1004 and 1010 checked give 1 | 68 = 69.
    /// </summary>
    internal static void SetFilterDlg_OnOK(CSetFilterDlg* p)
    {
        uint* filter = (uint*)At(p, 148);
        *filter = 0u;
        if (Window_IsDlgButtonChecked((CWnd*)p, 1004) != 0u)
        {
            *filter |= 1u;
        }
        if (Window_IsDlgButtonChecked((CWnd*)p, 1005) != 0u)
        {
            *filter |= 2u;
        }
        // This checkbox sets two filter bits at once, 4 and 64; the other checkboxes each set one
        // bit.
        if (Window_IsDlgButtonChecked((CWnd*)p, 1010) != 0u)
        {
            *filter |= 68u;
        }
        if (Window_IsDlgButtonChecked((CWnd*)p, 1007) != 0u)
        {
            *filter |= 8u;
        }
        if (Window_IsDlgButtonChecked((CWnd*)p, 1008) != 0u)
        {
            *filter |= 16u;
        }
        if (Window_IsDlgButtonChecked((CWnd*)p, 1009) != 0u)
        {
            *filter |= 32u;
        }
        Dialog_OnOK((CDialog*)p);
    }

    internal static void SetFilterDlg_OnClearAll(CSetFilterDlg* p)
    {
        // Clears the same six checkboxes that SetFilterDlg_OnOK reads. Select-all followed by OK
        // gives 1 | 2 | 68 | 8 | 16 | 32 = 127.
        Window_CheckDlgButton((CWnd*)p, 1004, 0u);
        Window_CheckDlgButton((CWnd*)p, 1005, 0u);
        Window_CheckDlgButton((CWnd*)p, 1010, 0u);
        Window_CheckDlgButton((CWnd*)p, 1007, 0u);
        Window_CheckDlgButton((CWnd*)p, 1008, 0u);
        Window_CheckDlgButton((CWnd*)p, 1009, 0u);
    }

    internal static void SetFilterDlg_OnSelectAll(CSetFilterDlg* p)
    {
        Window_CheckDlgButton((CWnd*)p, 1004, 1u);
        Window_CheckDlgButton((CWnd*)p, 1005, 1u);
        Window_CheckDlgButton((CWnd*)p, 1010, 1u);
        Window_CheckDlgButton((CWnd*)p, 1007, 1u);
        Window_CheckDlgButton((CWnd*)p, 1008, 1u);
        Window_CheckDlgButton((CWnd*)p, 1009, 1u);
    }

    internal static void RegisterExitCallback13()
    {
        // Registers one more exit callback, ayi, through _atexit_m, in the same way as the earlier
        // registration methods.
        _atexit_m(&ayi);
    }

    // Temperature log control

    internal static CRuntimeClass* TempLogCtrl_GetBaseClass()
    {
        // The temperature log control reports the generic window class as its base.
        return Window_GetThisClass();
    }

    internal static AFX_MSGMAP* TempLogCtrl_GetMessageMap(CTempLogCtrl* p)
    {
        return TempLogCtrl_GetThisMessageMap();
    }

    /// <summary>
    /// Returns the brush handle held 4 bytes into the brush object at offset 132, the same for
    /// every nCtlColor value, and leaves pDC untouched.
    /// </summary>
    internal static HBRUSH__* TempLogCtrl_OnCtlColor(CTempLogCtrl* p, CDC* pDC, uint nCtlColor)
    {
        byte* brush = At(p, 132);
        // The address is computed from p and is never null for a non-null control.
        if (brush == null)
        {
            return null;
        }
        return *(HBRUSH__**)At(brush, 4);
    }

    internal static void TempLogCtrl_SetFolder(CTempLogCtrl* p, sbyte* lpFolder)
    {
        // Replaces the folder string at offset 128 with lpFolder.
        String_Assign((ATL.CStringT*)At(p, 128), lpFolder);
    }

    internal static int TempLogCtrl_WriteFirstPart(CTempLogCtrl* p, CStdioFile* file)
    {
        int result = 0;
        // The field at 140 takes priority over the field at 144. If neither is set, nothing is
        // written and 0 is returned. The second-part writer follows the same rule.
        if (*(int*)At(p, 140) != 0)
        {
            result = azi(p, file);
        }
        else if (*(int*)At(p, 144) != 0)
        {
            result = azj(p, file);
        }
        return result;
    }

    internal static void BinaryToHex(byte* binBuf, int binSize, ATL.CStringT* strAcii)
    {
        // Two hex digits per byte plus a terminator: 3 input bytes need a 7-byte buffer, for
        // example {0x1F, 0xA0, 0x05} becomes "1fa005".
        sbyte* buffer = (sbyte*)NewArray((uint)(binSize * 2 + 1));
        sbyte* cursor = buffer;
        for (int i = 0; i < binSize; i++)
        {
            // Shifting by 4 gives the high nibble, and values 10 to 15 map to 'a' to 'f'. For 0xA0
            // the high nibble 10 becomes 'a' and the low nibble 0 becomes '0'. A binSize of 0
            // gives a one-byte buffer and an empty string.
            int high = binBuf[i] >> 4;
            *cursor++ = (sbyte)(high > 9 ? high - 10 + 'a' : high + '0');
            int low = binBuf[i] & 15;
            *cursor++ = (sbyte)(low > 9 ? low - 10 + 'a' : low + '0');
        }
        *cursor = 0;
        String_Assign(strAcii, buffer);
        // The temporary buffer is released with DeleteArray, matching its NewArray allocation.
        DeleteArray(buffer);
    }

    /// <summary>
    /// Little-endian read: bytes {0x78, 0x56, 0x34, 0x12} give 0x12345678. The arithmetic is done
    /// in int, and a top byte of 0x80 or more wraps past int.MaxValue, but in an unchecked context
    /// the low 32 bits are still right. The pointer is advanced by 4 so calls can be chained.
    /// </summary>
    internal static byte* ReadUInt32(byte* readPtr, uint* data)
    {
        *data = (uint)(((readPtr[3] * 256 + readPtr[2]) * 256 + readPtr[1]) * 256 + readPtr[0]);
        return readPtr + 4;
    }

    internal static int TempLogCtrl_WriteSecondPart(CTempLogCtrl* p, CStdioFile* file)
    {
        // Same priority as TempLogCtrl_WriteFirstPart: the field at 140 is tested before the one
        // at 144, and 0 is returned when neither is set.
        int result = 0;
        if (*(int*)At(p, 140) != 0)
        {
            result = azr(p, file);
        }
        else if (*(int*)At(p, 144) != 0)
        {
            result = azs(p, file);
        }
        return result;
    }

    internal static int TempErrorLogArray_Add(TempErrorLogArray* p, stTempErrorLog* newElement)
    {
        // The new element goes at the current count, and the array grows by one before the copy.
        // The returned index is that of the added element.
        int index = *(int*)At(p, 8);
        if (index < 0)
        {
            AfxThrowInvalidArgException();
        }
        TempErrorLogArray_SetSize(p, index + 1, -1);
        // The buffer pointer at offset 4 is read only after SetSize, because the resize may move
        // the elements to a new block. Elements are 48 bytes apart.
        TempErrorLog_Assign((stTempErrorLog*)(*(byte**)At(p, 4) + index * 48), newElement);
        return index;
    }

    internal static void TempErrorLogArray_Serialize(TempErrorLogArray* p, CArchive* ar)
    {
        if ((*(int*)At(ar, 24) & 1) == 0)
        {
            Archive_WriteCount(ar, *(uint*)At(p, 8));
        }
        else
        {
            uint count = Archive_ReadCount(ar);
            // The array must be resized before the elements are read, since SerializeTempErrorLogs
            // writes straight into the existing buffer for the stored count.
            TempErrorLogArray_SetSize(p, (int)count, -1);
        }
        // The buffer and count are read after the resize, so on load SerializeTempErrorLogs fills
        // a buffer of exactly the stored size.
        SerializeTempErrorLogs(ar, *(stTempErrorLog**)At(p, 4), *(int*)At(p, 8));
    }

    /// <summary>
    /// Unlike the log-item list, these elements hold no strings, so the node blocks are freed
    /// without a per-node pass.
    /// </summary>
    internal static void SensorTemp2List_RemoveAll(SensorTemp2List* p)
    {
        *(int*)At(p, 12) = 0;
        *(int*)At(p, 16) = 0;
        *(int*)At(p, 8) = 0;
        *(int*)At(p, 4) = 0;
        // The node blocks are freed only after the four fields are zeroed; the chain pointer at 20
        // is then cleared as well.
        Plex_FreeDataChain(*(CPlex**)At(p, 20));
        *(int*)At(p, 20) = 0;
    }

    internal static void SerializeSensorTemp2(CArchive* ar, stSensorTemp2* pElements, int nCount)
    {
        // stSensorTemp2 elements take 8 bytes each and stSensorTemp1 elements take 4 bytes each.
        SerializeBlocks(ar, (byte*)pElements, nCount, 8);
    }

    /// <summary>
    /// Same steps as SensorTemp2List_RemoveAll: the fields at 4, 8, 12 and 16 are zeroed, the chain
    /// at 20 is freed, and no node is visited first.
    /// </summary>
    internal static void SensorTemp1List_RemoveAll(SensorTemp1List* p)
    {
        *(int*)At(p, 12) = 0;
        *(int*)At(p, 16) = 0;
        *(int*)At(p, 8) = 0;
        *(int*)At(p, 4) = 0;
        Plex_FreeDataChain(*(CPlex**)At(p, 20));
        *(int*)At(p, 20) = 0;
    }

    /// <summary>
    /// Each stSensorTemp1 element takes 4 bytes, so a chunk holds at most 536870911 elements.
    /// </summary>
    internal static void SerializeSensorTemp1(CArchive* ar, stSensorTemp1* pElements, int nCount)
    {
        SerializeBlocks(ar, (byte*)pElements, nCount, 4);
    }

    /// <summary>
    /// Example: with count 3, SetAtGrow at index 5 resizes to 6 and then assigns element 5;
    /// elements 3 and 4 are left as SetSize made them.
    /// </summary>
    internal static void TempErrorLogArray_SetAtGrow(TempErrorLogArray* p, int nIndex, stTempErrorLog* newElement)
    {
        if (nIndex < 0)
        {
            AfxThrowInvalidArgException();
        }
        // The array grows only when the index is past the end. An index inside the array
        // overwrites the existing element in place.
        if (nIndex >= *(int*)At(p, 8))
        {
            TempErrorLogArray_SetSize(p, nIndex + 1, -1);
        }
        // The buffer is read after any resize, for the same reason as in TempErrorLogArray_Add.
        TempErrorLog_Assign((stTempErrorLog*)(*(byte**)At(p, 4) + nIndex * 48), newElement);
    }

    internal static void SerializeTempErrorLogs(CArchive* ar, stTempErrorLog* pElements, int nCount)
    {
        // Each stTempErrorLog takes 48 bytes, matching the index * 48 stride used by the array
        // accessors.
        SerializeBlocks(ar, (byte*)pElements, nCount, 48);
    }

    /// <summary>
    /// The two-argument delete has an empty body, so memory at a caller-supplied address is not
    /// freed here.
    /// </summary>
    internal static void delete(void* memory, void* place)
    {
    }

    // Module startup and shutdown support

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsSafeForManagedCode()
    {
        // A value of uint.MaxValue means no DllMain reason has been recorded; reasons 0 and 1
        // (process detach and attach) are the only ones that report false.
        if (__native_dllmain_reason == uint.MaxValue)
        {
            return true;
        }
        return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
    }

    /// <summary>
    /// The primary failure becomes the inner exception and the later one the nested exception, so
    /// both reach whoever catches the ModuleLoadHandlerException.
    /// </summary>
    internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
    {
        throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    internal static void ThrowModuleLoadException(string errorMessage)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// LanguageSupport_RegisterUnload passes OnDomainUnload here, so OnDomainUnload runs when the
    /// uninitializer raises its handlers.
    /// </summary>
    internal static void RegisterModuleUninitializer(EventHandler handler)
    {
        CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    [SecuritySafeCritical]
    internal static Guid ToGuid(_GUID* guid)
    {
        byte* bytes = (byte*)guid;
        // The native GUID layout is a 4-byte field, two 2-byte fields and eight single bytes, read
        // here at offsets 0, 4, 6 and 8 to 15.
        return new Guid(*(uint*)bytes, *(ushort*)(bytes + 4), *(ushort*)(bytes + 6), bytes[8], bytes[9], bytes[10], bytes[11], bytes[12], bytes[13], bytes[14], bytes[15]);
    }

    [SecuritySafeCritical]
    internal static int NoOpCallback(void* cookie)
    {
        // The keep-alive has no effect on any object; the callback always returns 0.
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NeedsInitialization()
    {
        // Initialisation is needed when either startup path has run but its own flag
        // (initializedPerProcess or initializedNative) is still clear; the second path also
        // requires native startup to be uninitialised.
        return DefaultDomain_HasPerProcess() && !initializedPerProcess || DefaultDomain_HasNative() && !initializedNative && __native_startup_state == __enative_startup_state.__uninitialized;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsModuleFlagSet()
    {
        return ama;
    }

    /// <summary>
    /// Each Reset method sets one startup field back to its initial value and touches nothing else,
    /// so they do not depend on each other's order.
    /// </summary>
    internal static void ResetModuleInitialized()
    {
        moduleInitialized = 0;
    }

    internal static void ResetUnloadStarted()
    {
        unloadStarted = 0;
    }

    internal static void ResetStateFlag()
    {
        stateFlag = false;
    }

    internal static void ResetProgressState3()
    {
        progressState3 = CrtImplementationDetails.Progress.State.Uninitialized;
    }

    internal static void ResetProgressState2()
    {
        progressState2 = CrtImplementationDetails.Progress.State.Uninitialized;
    }

    internal static void ResetProgressState4()
    {
        progressState4 = CrtImplementationDetails.Progress.State.Uninitialized;
    }

    internal static void ResetProgressState1()
    {
        progressState1 = CrtImplementationDetails.Progress.State.Uninitialized;
    }

    [SecurityCritical]
    internal static void LanguageSupport_InitializeDefaultAppDomain(CrtImplementationDetails.LanguageSupport* p)
    {
        // The stage message is stored before the work starts, so if DefaultDomain_Initialize
        // throws, LanguageSupport_Initialize reports this message.
        GCHandleHolder_SetTarget((GCHandleHolder*)p, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        DefaultDomain_Initialize();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void LanguageSupport_RegisterUnload(CrtImplementationDetails.LanguageSupport* p)
    {
        // Same pattern: the message names this stage before the OnDomainUnload handler is
        // registered.
        GCHandleHolder_SetTarget((GCHandleHolder*)p, "The C++ module failed to load during registration for the unload events.\n");
        RegisterModuleUninitializer(new EventHandler(OnDomainUnload));
    }

    [SecurityCritical]
    internal static void RunAppExitCallbacks()
    {
        // Runs the callbacks registered for the app domain; both unload paths call it after
        // decrementing allDomainsCount.
        _app_exit_callback();
    }

    [SecurityCritical]
    internal static int UninitializeCallback(void* cookie)
    {
        // The app-domain exit callbacks run first, then the flags are cleared. Native CRT shutdown
        // through _cexit happens only if this module performed native startup
        // (initializedNativeFromCCTOR).
        _exit_callback();
        initializedPerProcess = false;
        if (initializedNativeFromCCTOR)
        {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            initializedNativeFromCCTOR = false;
        }
        initializedNative = false;
        // 0 is returned on every path.
        return 0;
    }

    [PrePrepareMethod]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    internal static void OnDomainUnload(object source, EventArgs arguments)
    {
        // The exchange on unloadStarted makes this body run at most once per module
        // initialisation, even if the unload event is raised more than once or on several threads.
        if (moduleInitialized != 0 && Interlocked.Exchange(ref unloadStarted, 1) == 0)
        {
            // The count is decremented before the exit callbacks run, but only the caller that
            // brings it to zero goes on to DefaultDomain_Uninitialize.
            bool lastReference = Interlocked.Decrement(ref allDomainsCount) == 0;
            // Example: with allDomainsCount at 2, this unload brings it to 1, runs the app exit
            // callbacks and skips DefaultDomain_Uninitialize.
            RunAppExitCallbacks();
            if (lastReference)
            {
                DefaultDomain_Uninitialize();
            }
        }
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void LanguageSupport_Cleanup(CrtImplementationDetails.LanguageSupport* p, Exception innerException)
    {
        try
        {
            // This undoes the Interlocked.Increment made in LanguageSupport_Initialize, so it must
            // run only when that increment actually happened.
            bool lastReference = Interlocked.Decrement(ref allDomainsCount) == 0;
            RunAppExitCallbacks();
            if (lastReference)
            {
                DefaultDomain_Uninitialize();
            }
        }
        catch (Exception nestedException)
        {
            // A failure during cleanup is raised with the original failure as the inner exception,
            // so the first cause is not lost.
            ThrowNestedModuleLoadException(innerException, nestedException);
        }
        catch
        {
            // A thrown object that is not an Exception is caught here and reported with null as
            // the nested exception.
            ThrowNestedModuleLoadException(innerException, null);
        }
    }

    [SecurityCritical]
    internal static CrtImplementationDetails.LanguageSupport* LanguageSupport_Construct(CrtImplementationDetails.LanguageSupport* p)
    {
        // The language-support object starts with a GC handle holder; constructing it allocates
        // the handle that later stages fill with messages.
        GCHandleHolder_Construct((GCHandleHolder*)p);
        return p;
    }

    [SecurityCritical]
    internal static void LanguageSupport_Destruct(CrtImplementationDetails.LanguageSupport* p)
    {
        // Frees the holder's GC handle; after this the holder's message can no longer be read.
        GCHandleHolder_Destruct((GCHandleHolder*)p);
    }

    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    internal static void LanguageSupport_Initialize(CrtImplementationDetails.LanguageSupport* p)
    {
        bool referenceTaken = false;
        // The increment sits in a finally block of a constrained region so it cannot be cut off by
        // a thread abort. referenceTaken then exactly tracks whether cleanup owes a matching
        // decrement.
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // The first stage message is set before any counting, so even a very early failure has
            // text to report.
            GCHandleHolder_SetTarget((GCHandleHolder*)p, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref allDomainsCount);
                referenceTaken = true;
            }
            // bbt runs only after the reference has been counted, so any failure it raises reaches
            // the catch blocks with referenceTaken set and cleanup gives the reference back.
            bbt(p);
        }
        catch (Exception exception)
        {
            if (referenceTaken)
            {
                LanguageSupport_Cleanup(p, exception);
            }
            // The message passed here is whatever text the holder last received, so it names the
            // last stage that started before the failure.
            ThrowModuleLoadException(GCHandleHolder_GetTarget((GCHandleHolder*)p), exception);
        }
        catch
        {
            if (referenceTaken)
            {
                LanguageSupport_Cleanup(p, null);
            }
            ThrowModuleLoadException(GCHandleHolder_GetTarget((GCHandleHolder*)p), null);
        }
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static GCHandleHolder* GCHandleHolder_Construct(GCHandleHolder* p)
    {
        // The handle starts with a null target; later stages keep replacing the target with a
        // message describing the stage in progress.
        IntPtr handle = GCHandle.ToIntPtr(GCHandle.Alloc(null));
        *(void**)p = handle.ToPointer();
        return p;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void GCHandleHolder_Destruct(GCHandleHolder* p)
    {
        // After Free the stored pointer is cleared so that a later SetTarget or GetTarget cannot
        // use a freed handle without notice.
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(void**)p));
        handle.Free();
        *(void**)p = null;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static GCHandleHolder* GCHandleHolder_SetTarget(GCHandleHolder* p, string text)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(void**)p));
        handle.Target = text;
        return p;
    }

    /// <summary>
    /// Before any SetTarget the target is null, so the cast yields a null string rather than
    /// throwing.
    /// </summary>
    [SecuritySafeCritical]
    internal static string GCHandleHolder_GetTarget(GCHandleHolder* p)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(void**)p));
        return (string)handle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static ValueType GetLockHandle()
    {
        if (lockHandle != null)
        {
            // The stored pointer is the IntPtr form of a GCHandle. Without a handle, null is
            // returned in place of a boxed GCHandle.
            return GCHandle.FromIntPtr(new IntPtr(lockHandle));
        }
        return null;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void SetLockObject(object value)
    {
        // The old handle pointer is cleared before LockObject_Set runs.
        lockHandle = null;
        LockObject_Set(value);
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsLockCreated()
    {
        // True when LockObject_Get returns a non-null object.
        return LockObject_Get() != null;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void AddLockReference()
    {
        // The first reference creates the lock object and resets the count. Each InitializeLock
        // adds one reference, and each TerminateLock releases one; the lock is released through
        // LockObject_Destruct when the count returns to zero.
        if (!IsLockCreated())
        {
            SetLockObject(new object());
            lockRefCount = 0;
        }
        lockRefCount = lockRefCount + 1;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void ReleaseLockReference()
    {
        // There is no check against going below zero, so each ReleaseLockReference must match an
        // earlier AddLockReference.
        lockRefCount = lockRefCount - 1;
        if (lockRefCount == 0)
        {
            LockObject_Destruct();
        }
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void EnterLock()
    {
        // Monitor.Enter throws on a null object, so callers check IsLockCreated first, as
        // TryEnterLock does.
        Monitor.Enter(LockObject_Get());
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void ExitLock()
    {
        // Monitor.Exit must be called on the thread that entered; any other thread gets a
        // SynchronizationLockException.
        Monitor.Exit(LockObject_Get());
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryEnterLock()
    {
        bool entered = false;
        // Try-enter and try-exit do nothing when no lock exists. Callers such as _atexit_helper
        // treat that case as a failure rather than running without the lock.
        if (IsLockCreated())
        {
            EnterLock();
            entered = true;
        }
        return entered;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryExitLock()
    {
        bool exited = false;
        // Mirrors TryEnterLock: it leaves only when a lock object exists.
        if (IsLockCreated())
        {
            ExitLock();
            exited = true;
        }
        return exited;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool InitializeLock()
    {
        // Adds a reference and reports whether a lock object exists afterwards, which is true
        // whenever AddLockReference found one or created one.
        AddLockReference();
        return IsLockCreated();
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void TerminateLock()
    {
        // Each call releases one reference taken by InitializeLock.
        ReleaseLockReference();
    }

    /// <summary>
    /// The three pointer parameters point to one exit list's slot count, encoded end and encoded
    /// begin, so the same helper serves both the module list and the app-domain list. Every read
    /// and write of them happens while the lock is held.
    /// </summary>
    [SecurityCritical]
    internal static int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, delegate*<void>** __ponexitend_e, delegate*<void>** __ponexitbegin_e)
    {
        if (func == null)
        {
            // A null function is turned away before the lock is taken.
            return -1;
        }
        delegate*<void> registered = null;
        if (TryEnterLock())
        {
            try
            {
                try
                {
                    // Both pointers are stored encoded and must be decoded before any pointer
                    // arithmetic.
                    delegate*<void>* begin = (delegate*<void>*)DecodePointer(*__ponexitbegin_e);
                    delegate*<void>* end = (delegate*<void>*)DecodePointer(*__ponexitend_e);
                    // Example: five registered callbacks give 20 bytes, which is five used slots.
                    int usedBytes = (int)((byte*)end - (byte*)begin);
                    // The list holds __pexit_list_size slots of 4 bytes each; grow only when the
                    // used slots (usedBytes / 4) have reached the last one, so there is always
                    // room for the entry written below. A size of zero wraps the subtraction to
                    // uint.MaxValue, so growth is never triggered then.
                    if (*__pexit_list_size - 1u < (uint)usedBytes >> 2)
                    {
                        try
                        {
                            // Growth roughly doubles the buffer but caps the increase at 2048
                            // bytes (512 slots). For example, 32 slots (128 bytes) grow to 256
                            // bytes and 64 slots; 1024 slots (4096 bytes) grow by only 2048 bytes
                            // to 1536 slots.
                            uint currentBytes = *__pexit_list_size * 4u;
                            uint extraBytes = currentBytes < 2048u ? currentBytes : 2048u;
                            // ReAllocHGlobal throws OutOfMemoryException on failure, which sends
                            // control to the smaller fallback growth below.
                            IntPtr grown = Marshal.ReAllocHGlobal(new IntPtr(begin), new IntPtr((int)(currentBytes + extraBytes)));
                            // The end pointer is rebuilt from the byte offset, because
                            // ReAllocHGlobal may move the block and leave the old begin and end
                            // pointing at freed memory.
                            end = (delegate*<void>*)((byte*)grown.ToPointer() + usedBytes);
                            begin = (delegate*<void>*)grown.ToPointer();
                            uint size = *__pexit_list_size;
                            *__pexit_list_size = size + (512u < size ? 512u : size);
                        }
                        catch (OutOfMemoryException)
                        {
                            // The byte offset is taken from the pointers as they stood before this
                            // reallocation, since the first attempt threw before changing begin or
                            // end. The buffer grows by the same four slots as the recorded size.
                            IntPtr grown = Marshal.ReAllocHGlobal(new IntPtr(begin), new IntPtr((int)(*__pexit_list_size * 4u + 16u)));
                            end = (delegate*<void>*)((byte*)grown.ToPointer() + ((byte*)end - (byte*)begin));
                            begin = (delegate*<void>*)grown.ToPointer();
                            *__pexit_list_size = *__pexit_list_size + 4u;
                        }
                    }
                    *end = func;
                    // registered is set only after the new entry is in place; the later success
                    // check relies on it.
                    end++;
                    registered = func;
                    *__ponexitbegin_e = (delegate*<void>*)EncodePointer(begin);
                    *__ponexitend_e = (delegate*<void>*)EncodePointer(end);
                }
                catch (OutOfMemoryException)
                {
                }
            }
            finally
            {
                // The lock is released on every path, including when the fallback reallocation
                // also throws.
                TryExitLock();
            }
            // The method returns 0 only if func was actually appended. A null func, a lock that
            // was never created, or a failed allocation all return -1.
            if (registered != null)
            {
                return 0;
            }
        }
        // Reached when the lock does not exist or nothing was appended.
        return -1;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static int _initatexit_m()
    {
        int result = 0;
        // The list is set up only when a lock exists; otherwise 0 is returned and the list
        // pointers are left alone.
        if (InitializeLock())
        {
            // Both exit lists start with 128 bytes, which is 32 four-byte slots; this must match
            // the size value stored below, or the growth check in _atexit_helper misjudges how
            // full the list is.
            IntPtr buffer = Marshal.AllocHGlobal(128);
            __onexitbegin_m = (delegate*<void>*)EncodePointer(buffer.ToPointer());
            // Begin and end start equal, which means the list is empty.
            __onexitend_m = __onexitbegin_m;
            __exit_list_size = 32u;
            result = 1;
        }
        return result;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static int _initatexit_app_domain()
    {
        // Unlike _initatexit_m, this returns 1 even when the lock could not be created, and the
        // list pointers are then left unset.
        if (InitializeLock())
        {
            IntPtr buffer = Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(buffer.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        return 1;
    }

    [DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle()
    {
        // Takes the module that holds the ThisModule type, so method tokens are resolved against
        // this module's metadata.
        return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        ModuleHandle module = GetThisModuleHandle();
        // The pointer's value is treated as a metadata method token of this module and resolved to
        // the method's native entry point.
        RuntimeMethodHandle method = module.ResolveMethodHandle((int)methodToken);
        IntPtr pointer = method.GetFunctionPointer();
        return (delegate*<void*>)pointer.ToPointer();
    }
}
