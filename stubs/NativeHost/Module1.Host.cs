// Stand-in for the native host of Module1: the host's functions and data that Module1 uses and
// does not hold, declared so that it compiles. Nothing in it runs the host; calling one of these
// natives throws, as Module1's own natives do on a machine without the host.
using System.Runtime.CompilerServices;
using System.Security;

internal struct CIniManaged { }

internal enum __enative_startup_state { __uninitialized, __initializing, __initialized }

internal unsafe partial class Module1
{
    /// <summary>
    /// Starts at uint.MaxValue, and no code in this stub writes it, whereas the mixed-mode CRT
    /// stores the DllMain reason code here when the native entry point runs.
    /// </summary>
    [FixedAddressValueType]
    internal static uint __native_dllmain_reason = uint.MaxValue;
    /// <summary>
    /// Stays __uninitialized because no code in this stub sets it, whereas the CRT's native startup
    /// moves it through __initializing to __initialized.
    /// </summary>
    [FixedAddressValueType]
    internal static __enative_startup_state __native_startup_state;
    [FixedAddressValueType]
    internal static int g_iBrowLogChg;
    [FixedAddressValueType]
    internal static int allDomainsCount;
    [FixedAddressValueType]
    internal static bool initializedPerProcess;
    [FixedAddressValueType]
    internal static bool ama;
    [FixedAddressValueType]
    internal static bool initializedNative;
    [FixedAddressValueType]
    internal static bool initializedNativeFromCCTOR;
    [FixedAddressValueType]
    internal static uint __exit_list_size;
    [FixedAddressValueType]
    internal static delegate*<void>* __onexitbegin_m;
    [FixedAddressValueType]
    internal static delegate*<void>* __onexitend_m;
    /// <summary>The list control's item comparison callback (lParam1, lParam2, lParamSort).</summary>
    internal static delegate*<int, int, int, int> LogListCtrl_CompareItems;

    /// <summary>
    /// Registers nothing in this stub, whereas the CRT's _atexit_m adds the callback to the exit
    /// list bounded by __onexitbegin_m and __onexitend_m; here those pointers stay null and
    /// __exit_list_size stays 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int _atexit_m(delegate*<void> func);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void _exit_callback();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void _app_exit_callback();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern CWnd* AfxGetMainWnd();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern AFX_MSGMAP* ControlBarDlg_GetThisMessageMap();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern AFX_MSGMAP* InfoDispReportApp_GetThisMessageMap();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern AFX_MSGMAP* LogListCtrl_GetThisMessageMap();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern AFX_MSGMAP* MainFrame_GetThisMessageMap();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern AFX_MSGMAP* ProgressDlg_GetThisMessageMap();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern AFX_MSGMAP* SetFilterDlg_GetThisMessageMap();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern AFX_MSGMAP* TempLogCtrl_GetThisMessageMap();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void anu(CControlBarDlg* p);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void IniManaged_Save(CIniManaged* p);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void atg(CLogListCtrl* p, int nMode);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void TextArray_SetSize(TextArray* p, int nNewSize, int nGrowBy);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void TempErrorLogArray_SetSize(TempErrorLogArray* p, int nNewSize, int nGrowBy);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void TempErrorLog_Assign(stTempErrorLog* destination, stTempErrorLog* source);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int azi(CTempLogCtrl* p, CStdioFile* file);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int azj(CTempLogCtrl* p, CStdioFile* file);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int azr(CTempLogCtrl* p, CStdioFile* file);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int azs(CTempLogCtrl* p, CStdioFile* file);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern bool DefaultDomain_HasPerProcess();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern bool DefaultDomain_HasNative();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void DefaultDomain_Initialize();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void bbt(CrtImplementationDetails.LanguageSupport* p);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void DefaultDomain_Uninitialize();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void LockObject_Set(object value);
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern object LockObject_Get();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void LockObject_Destruct();

    // Exit callbacks that the RegisterExitCallback functions hand to _atexit_m.
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void arw();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void ary();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void asa();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void asc();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void ase();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void asg();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void asi();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void ask();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void asm();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void aso();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void asq();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void ass();
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void ayi();
}
