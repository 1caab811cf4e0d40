/*
 * Calls Module1's helpers directly on stack or pinned buffers shaped like their native structures,
 * then reads fixed offsets to check each result. The static fields __native_dllmain_reason and
 * lockHandle are process-wide, so each test that sets them restores them in a finally block.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

/// <summary>The helpers of Module1 that run without its native host, on buffers of their own.</summary>
public unsafe class Module1Tests
{
    [Fact]
    public void NativeLayoutsAreReadAndWrittenAtTheirOffsets()
    {
        byte* le = stackalloc byte[] { 0x78, 0x56, 0x34, 0x12, 0xFF };
        uint value;
        // ReadUInt32 reads four bytes little-endian and returns the pointer just past them,
        // leaving the fifth byte, 0xFF, unread.
        Assert.True(Module1.ReadUInt32(le, &value) == le + 4);
        Assert.Equal(0x12345678u, value);

        Guid expected = Guid.NewGuid();
        byte[] raw = expected.ToByteArray();
        fixed (byte* g = raw)
        {
            // ToGuid reads the 16 bytes in the layout Guid.ToByteArray writes.
            Assert.Equal(expected, Module1.ToGuid((_GUID*)g));
        }

        byte* dlg = stackalloc byte[1500];
        Module1.ControlBarDlg_SetInterface((CControlBarDlg*)dlg, 1, 0, 38400, 1, 0);
        // The five arguments land in order as ints at offsets 980 through 996.
        Assert.Equal(new[] { 1, 0, 38400, 1, 0 }, new[] { *(int*)(dlg + 980), *(int*)(dlg + 984), *(int*)(dlg + 988), *(int*)(dlg + 992), *(int*)(dlg + 996) });

        byte* app = stackalloc byte[200];
        *(int*)(app + 172) = 0b10110;
        CWinApp* a = (CWinApp*)app;
        // Each helper reads the flags int at offset 172. With 0b10110 set, three of the helpers
        // return 2, 4 and 16, and the other three return 0.
        Assert.Equal(new[] { 0, 2, 4, 0, 16, 0 }, new[] { Module1.WinApp_SupportsRestartManager(a), Module1.WinApp_SupportsApplicationRecovery(a), Module1.WinApp_SupportsAutosaveAtRestart(a), Module1.WinApp_SupportsAutosaveAtInterval(a), Module1.WinApp_ReopenPreviousFilesAtRestart(a), Module1.WinApp_RestoreAutosavedFilesAtRestart(a) });

        byte* ctl = stackalloc byte[160];
        *(IntPtr*)(ctl + 136) = new IntPtr(0x1234);
        // With null and 0 as the other arguments, the brush returned is the pointer stored at
        // offset 136.
        Assert.True(Module1.TempLogCtrl_OnCtlColor((CTempLogCtrl*)ctl, null, 0) == (HBRUSH__*)0x1234);
    }

    [Fact]
    public void ManagedCodeIsUnsafeOnlyDuringProcessAttachAndDetach()
    {
        uint saved = Module1.__native_dllmain_reason;
        try
        {
            Assert.True(Module1.IsSafeForManagedCode());
            // The saved value passes the check; reasons 0 and 1 fail it and 2 passes.
            Module1.__native_dllmain_reason = 0;
            Assert.False(Module1.IsSafeForManagedCode());
            Module1.__native_dllmain_reason = 1;
            Assert.False(Module1.IsSafeForManagedCode());
            Module1.__native_dllmain_reason = 2;
            Assert.True(Module1.IsSafeForManagedCode());
        }
        finally
        {
            Module1.__native_dllmain_reason = saved;
        }
    }

    [Fact]
    public void HandleHolderKeepsTheLastStageMessageUntilDestroyed()
    {
        void* holder = null;
        // The structure is read through a local void*, so the test can see Construct set the
        // holder pointer and Destruct clear it.
        CrtImplementationDetails.LanguageSupport* support = (CrtImplementationDetails.LanguageSupport*)&holder;
        Module1.LanguageSupport_Construct(support);
        Assert.True(holder != null);
        Assert.Null(Module1.GCHandleHolder_GetTarget((GCHandleHolder*)support));
        Module1.GCHandleHolder_SetTarget((GCHandleHolder*)support, "stage one");
        // A second SetTarget replaces the first, so only the last stage message is returned.
        Module1.GCHandleHolder_SetTarget((GCHandleHolder*)support, "stage two");
        Assert.Equal("stage two", Module1.GCHandleHolder_GetTarget((GCHandleHolder*)support));
        Module1.LanguageSupport_Destruct(support);
        Assert.True(holder == null);

        Assert.Null(Module1.GetLockHandle());
        GCHandle lockObject = GCHandle.Alloc(new object());
        // lockHandle holds the raw GCHandle pointer, and GetLockHandle turns it back into the same
        // handle. The finally block clears the field before freeing the handle.
        Module1.lockHandle = GCHandle.ToIntPtr(lockObject).ToPointer();
        try
        {
            Assert.Equal(lockObject, (GCHandle)Module1.GetLockHandle());
        }
        finally
        {
            Module1.lockHandle = null;
            lockObject.Free();
        }
    }
}
