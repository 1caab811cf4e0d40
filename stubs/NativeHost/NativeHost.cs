// Stand-in for the native host of Module1 (Win32, MFC and the C++ runtime of the MFC program
// that this module belongs to), declared so that Module1.cs compiles on machines without that
// host. Nothing in it runs the host: the types are opaque, and the natives are declared the way
// Module1 declares its own, so calling one throws.
using System;

// Native types, opaque: Module1 only takes their addresses and reads them at fixed offsets.
internal struct _browseinfoA { }
internal struct _EXCEPTION_POINTERS { }
internal struct _GUID { }
internal struct _IMAGELIST { }
internal struct _ITEMIDLIST { }
internal struct _RTL_CRITICAL_SECTION { }
internal struct _s__ThrowInfo { }
internal struct AFX_CMDHANDLERINFO { }
internal struct AFX_MODULE_STATE { }
internal struct AFX_MSGMAP { }
internal struct CAboutDlg { }
internal struct CArchive { }
internal struct CComboBox { }
internal struct CCommandLineInfo { }
internal struct CControlBarDlg { }
internal struct CDataExchange { }
internal struct CDC { }
internal struct CDialog { }
internal struct CDumpContext { }
internal struct CEdit { }
internal struct CFile { }
internal struct CFileDialog { }
internal struct CFileException { }
internal struct CFrameWnd { }
internal struct CGdiObject { }
internal struct CHeaderCtrl { }
internal struct CImageList { }
internal struct CInfoDispLog { }
internal struct CInfoDispReportApp { }
internal struct CLanSettingDlg { }
internal struct CListCtrl { }
internal struct CLogListCtrl { }
internal struct CMainFrame { }
internal struct CMenu { }
internal struct CModelSelectDlg { }
internal struct CMyCommandLine { }
internal struct CObject { }
internal struct COccManager { }
internal struct CPen { }
internal struct CPlex { }
internal struct CPoint { }
internal struct CProgressCtrl { }
internal struct CProgressDlg { }
internal struct CRuntimeClass { }
internal struct CSetFilterDlg { }
internal struct CStatic { }
internal struct CStatusBar { }
internal struct CStdioFile { }
internal struct CStringArray { }
internal struct CTabCtrl { }
internal struct CTempLogCtrl { }
internal struct CWinApp { }
internal struct CWinThread { }
internal struct CWnd { }
internal struct GCHandleHolder { }
internal struct HACCEL__ { }
internal struct HBRUSH__ { }
internal struct HDC__ { }
internal struct HICON__ { }
internal struct HINSTANCE__ { }
internal struct HMENU__ { }
internal struct HPEN__ { }
internal struct HWND__ { }
internal struct SensorTemp1List { }
internal struct SensorTemp2List { }
internal struct stLogItem { }
internal struct stSensorTemp1 { }
internal struct stSensorTemp2 { }
internal struct stTempErrorLog { }
internal struct tagCREATESTRUCTA { }
internal struct tagMSG { }
internal struct tagNMHDR { }
internal struct tagPOINT { }
internal struct tagRECT { }
internal struct TempErrorLogArray { }
internal struct TextArray { }
internal struct tm { }

internal static class ATL
{
    internal struct CStringT { }
    internal struct CSimpleStringT { }
    internal struct IAtlStringMgr { }
}

internal struct LogItemList
{
    internal struct CNode { }
}

// The C++/CLI runtime support classes (its namespace <CrtImplementationDetails>) that Module1 names.
internal static class CrtImplementationDetails
{
    internal struct LanguageSupport { }

    internal class ThisModule { }

    internal static class Progress
    {
        internal enum State { Uninitialized, Started, Completed }
    }

    internal class ModuleLoadException : Exception
    {
        internal ModuleLoadException(string message) : base(message) { }
        internal ModuleLoadException(string message, Exception innerException) : base(message, innerException) { }
    }

    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        internal Exception NestedException { get; }

        internal ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
            : base(message, innerException)
        {
            NestedException = nestedException;
        }
    }

    internal static class ModuleUninitializer
    {
        internal static class _ModuleUninitializer
        {
            internal static void AddHandler(EventHandler handler)
            {
                AppDomain.CurrentDomain.DomainUnload += handler;
            }
        }
    }
}
