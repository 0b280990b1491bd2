internal partial class Module1
{
    /// <summary>
    /// Set to 1 by the first OnAppDomainUnload call that gets past its Interlocked.Exchange, so the
    /// unload teardown runs at most once until ResetExitGuard sets it back to 0.
    /// FixedAddressValueType keeps each of these statics at one fixed address for the life of the
    /// domain.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int ExitGuard;
    /// <summary>
    /// Progress marker that ResetAppDomainState returns to Idle.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static CrtDetails.Progress.State AppDomainState;
    /// <summary>
    /// Cleared by ResetExitRequested.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool ExitRequested;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static CrtDetails.Progress.State ExitState;
    /// <summary>
    /// OnAppDomainUnload does nothing while this is 0; ResetEventsRegistered clears it.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int EventsRegistered;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static CrtDetails.Progress.State NativeState;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static CrtDetails.Progress.State UnloadState;
    /// <summary>
    /// Capacity, in pointer slots, of the per-domain exit list; _initatexit_app_domain sets it to
    /// 32 to match its 128-byte block of 4-byte slots.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;
    /// <summary>
    /// Start of the per-domain exit list, held in the form returned by _encode_pointer rather than
    /// as a raw address.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;
    /// <summary>
    /// End of the used part of the per-domain list; it starts equal to the start pointer, which
    /// means the list is empty.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;
    /// <summary>
    /// Raw GCHandle value for this domain, with null meaning none. GetCurrentHandleValue turns it
    /// back into a GCHandle, and EnsureHandle nulls it before installing a new target.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe void* AppDomainHandle;
    /// <summary>
    /// Number of outstanding AcquireHandle calls. EnsureHandle restarts it at 0 when it creates a
    /// new target, and ReleaseHandle calls FreeHandle when it falls back to 0.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int ReferenceCount;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* _getFiberPtrId();

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void _amsg_exit(int p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void __security_init_cookie();

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void Sleep(uint p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void ReportFailure(string p0, System.Exception p1);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void ReportFailure(string p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void ShutdownNativeHost();

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void ChainExceptions(System.Exception p0, System.Exception p1);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void RegisterUnloadHandler(System.EventHandler p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void _cexit();

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void terminate();

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.StdString* AssignString(std.StdString* p0, std.StdString* p1);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void ReleaseString(std.StdString* p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe sbyte* GetCString(std.StdString* p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* Allocate(uint p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void delete(void* p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void FreeMemory(void* p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.exception* AssignException(std.exception* p0, std.exception* p1);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyException(std.exception* p0);

    /// <summary>
    /// Both exit-list initialisers pass their fresh block through this, so the list start is stored
    /// encoded.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* _encode_pointer(void* p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* _decode_pointer(void* p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* _encoded_null();

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe sbyte* GetExceptionMessage(std.exception* p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.StdString* AssignString(std.StdString* p0, sbyte* p1);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.WideString* AssignWideString(std.WideString* p0, std.WideString* p1);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyWideString(std.WideString* p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern int __CxxQueryExceptionSize();

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int __CxxDetectRethrow(void* p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    /// <summary>
    /// Called by every range check below when the check fails, such as an iterator whose first
    /// pointer lies past its last or a group index at or past the count.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void _invalid_parameter_noinfo();

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.exception* AssignException(std.exception* p0, sbyte** p1);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.exception* AssignException(std.exception* p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe std.WideString* AssignWideString(std.WideString* p0, ushort* p1);

    /// <summary>
    /// Every wide-string conversion below passes this result to new string(char*), which reads
    /// UTF-16 units up to the first null character, so the buffer it returns must be
    /// null-terminated.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe ushort* GetWideChars(std.WideString* p0);

    /// <summary>
    /// Reads two native reason codes, where uint.MaxValue marks a code as unset. Returns true when
    /// the DllMain reason is unset or when the second reason code is set; otherwise it returns true
    /// only if the DllMain reason is neither 0 nor 1. For example, DllMain reason 1 with the second
    /// code unset gives false, while reason 3 gives true.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsProcessDetaching()
    {
        bool fFlag;

        // fFlag records whether the DllMain reason has been set.
        if (__native_dllmain_reason == uint.MaxValue)
        {
            fFlag = false;
        }
        else
        {
            fFlag = true;
        }

        if (!fFlag)
            return true;

        // The second code is checked only when the first is set; any set value here short-circuits
        // to true.
        if (__native_vcclrit_reason == uint.MaxValue)
        {
            fFlag = false;
        }
        else
        {
            fFlag = true;
        }

        if (fFlag)
            return true;

        return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
    }

    /// <summary>
    /// Boxes int.MaxValue, hands it to GC.KeepAlive and returns 0; its void* cookie parameter and
    /// int result have the same shape as ExitCallback.
    /// </summary>
    internal static unsafe int KeepCookieAlive(void* cookie)
    {
        System.GC.KeepAlive((object)int.MaxValue);
        return 0;
    }

    /// <summary>
    /// True in two cases: native exit entries exist while the default domain is not initialised, or
    /// managed exit entries exist while the module is not initialised and native startup is still
    /// __uninitialized. With no entries of either kind it is false.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ShouldRunExitHandlers()
    {
        return (HasNativeExitEntries() && !DefaultDomainInitialized) || (HasManagedExitEntries() && !ModuleInitialized && __native_startup_state == __enative_startup_state.__uninitialized);
    }

    /// <summary>
    /// With this at 0, OnAppDomainUnload becomes a no-op until the value is set again.
    /// </summary>
    internal static void ResetEventsRegistered()
    {
        EventsRegistered = 0;
    }

    /// <summary>
    /// Reopens the one-shot gate in OnAppDomainUnload, so its teardown can run again.
    /// </summary>
    internal static void ResetExitGuard()
    {
        ExitGuard = 0;
    }

    internal static void ResetExitRequested()
    {
        ExitRequested = false;
    }

    /// <summary>
    /// Each of the four progress resets below returns one field to Idle and touches nothing else.
    /// </summary>
    internal static void ResetNativeState()
    {
        NativeState = CrtDetails.Progress.State.Idle;
    }

    internal static void ResetExitState()
    {
        ExitState = CrtDetails.Progress.State.Idle;
    }

    internal static void ResetUnloadState()
    {
        UnloadState = CrtDetails.Progress.State.Idle;
    }

    internal static void ResetAppDomainState()
    {
        AppDomainState = CrtDetails.Progress.State.Idle;
    }

    /// <summary>
    /// Stores this stage's failure text in the language-support handle before
    /// InitializeDefaultDomain runs, so a failure report that reads the handle afterwards names
    /// this stage.
    /// </summary>
    internal static unsafe void OnAppDomainInitFailed(CrtDetails.LanguageSupport* s)
    {
        SetGcHandleMessage((NativeHandle*)s, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        InitializeDefaultDomain();
    }

    /// <summary>
    /// Stores this stage's failure text first, then hooks OnAppDomainUnload up through
    /// RegisterUnloadHandler.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void RegisterUnloadEvents(CrtDetails.LanguageSupport* s)
    {
        SetGcHandleMessage((NativeHandle*)s, "The C++ module failed to load during registration for the unload events.\n");
        RegisterUnloadHandler(new System.EventHandler(OnAppDomainUnload));
    }

    /// <summary>
    /// ReleaseUnloadReference goes through this wrapper, while OnAppDomainUnload calls
    /// _app_exit_callback directly.
    /// </summary>
    internal static void RunAppExitCallback()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Tears down in a fixed order. It runs the exit callback and marks the default domain
    /// uninitialised. Only if the CRT was started does it call _cexit and reset native startup to
    /// __uninitialized, so a later start begins from scratch. It then clears ModuleInitialized and
    /// always returns 0.
    /// </summary>
    internal static unsafe int ExitCallback(void* cookie)
    {
        _exit_callback();
        DefaultDomainInitialized = false;

        if (CrtStarted)
        {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            CrtStarted = false;
        }

        ModuleInitialized = false;
        return 0;
    }

    /// <summary>
    /// Unload handler with a reliability contract. It runs its body at most once per ExitGuard
    /// reset, and only while EventsRegistered is nonzero.
    /// </summary>
    [System.Runtime.ConstrainedExecution.PrePrepareMethod]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static void OnAppDomainUnload(object source, System.EventArgs arguments)
    {
        // Exchange returns the previous value, so only the first caller sees 0 and enters; later
        // or concurrent callers skip the body.
        if (EventsRegistered != 0 && System.Threading.Interlocked.Exchange(ref ExitGuard, 1) == 0)
        {
            // The decrement result is taken before the exit callback runs, so only the caller that
            // brings UninitializeCount to 0 uninitialises the domain. With a count of 2, the first
            // release goes to 1 and only runs callbacks; the second goes to 0 and also calls
            // UninitializeDefaultDomain.
            bool flag = System.Threading.Interlocked.Decrement(ref UninitializeCount) == 0;
            _app_exit_callback();
            if (flag)
                UninitializeDefaultDomain();
        }
    }

    /// <summary>
    /// Gives back the UninitializeCount reference taken in InitializeLanguageSupport after
    /// initialisation failed, running the same callback and uninitialise steps as the unload
    /// handler. An exception thrown by this cleanup is not rethrown; it goes to ChainExceptions
    /// together with the exception that caused the failure.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static unsafe void ReleaseUnloadReference(CrtDetails.LanguageSupport* s, System.Exception innerException)
    {
        try
        {
            bool flag = System.Threading.Interlocked.Decrement(ref UninitializeCount) == 0;
            RunAppExitCallback();
            if (flag)
                UninitializeDefaultDomain();
        }
        catch (System.Exception ex)
        {
            ChainExceptions(innerException, ex);
        }
        catch
        {
            // Exceptions that are not System.Exception land here, so no cleanup exception object
            // is passed on.
            ChainExceptions(innerException, null);
        }
    }

    /// <summary>
    /// Module start-up entry. It stores a generic failure message, takes one UninitializeCount
    /// reference, then runs InitializeModule. On any failure it releases that reference if it was
    /// taken and reports whatever message the handle holds at that moment, which a later stage such
    /// as OnAppDomainInitFailed or RegisterUnloadEvents may have replaced with a more specific one.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static unsafe void InitializeLanguageSupport(CrtDetails.LanguageSupport* s)
    {
        // flag records whether the increment below happened, so the catch blocks release only a
        // reference that was actually taken.
        bool flag = false;

        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            SetGcHandleMessage((NativeHandle*)s, "The C++ module failed to load.\n");
            // The empty try with the work in finally keeps the increment and flag = true together:
            // a finally block in a constrained region is not cut short by a thread abort, so the
            // count cannot rise without flag being set.
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                System.Threading.Interlocked.Increment(ref UninitializeCount);
                flag = true;
            }

            // Runs only after the reference is counted, so any failure from here on must go
            // through ReleaseUnloadReference.
            InitializeModule(s);
        }
        catch (System.Exception ex)
        {
            if (flag)
                ReleaseUnloadReference(s, ex);
            // The message is read after cleanup, so it is the last one stored before the failure;
            // the original exception goes with it.
            ReportFailure(GetGcHandleMessage((NativeHandle*)s), ex);
        }
        catch
        {
            if (flag)
                ReleaseUnloadReference(s, null);
            ReportFailure(GetGcHandleMessage((NativeHandle*)s), null);
        }
    }

    /// <summary>
    /// Must run before any SetGcHandleMessage or GetGcHandleMessage on the same block, since those
    /// read the handle this writes. Returns the same pointer so calls can be chained.
    /// </summary>
    internal static unsafe CrtDetails.LanguageSupport* CreateLanguageSupport(CrtDetails.LanguageSupport* s)
    {
        AllocateGcHandle((NativeHandle*)s);
        return s;
    }

    /// <summary>
    /// Pairs with CreateLanguageSupport; afterwards the slot holds 0 and must not be read as a
    /// handle.
    /// </summary>
    internal static unsafe void DestroyLanguageSupport(CrtDetails.LanguageSupport* s)
    {
        FreeGcHandle((NativeHandle*)s);
    }

    /// <summary>
    /// Allocates a normal GCHandle with a null target and stores its value as a 32-bit int in the
    /// first word of the native block. Every reader in this class rebuilds the handle from that
    /// int.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe NativeHandle* AllocateGcHandle(NativeHandle* s)
    {
        System.IntPtr gchandle = System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(null));
        *(int*)s = gchandle.ToInt32();
        return s;
    }

    /// <summary>
    /// Frees the handle and zeroes the slot, so a later FreeGcHandle or message call on the same
    /// block no longer finds a handle.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeGcHandle(NativeHandle* s)
    {
        System.IntPtr p = new System.IntPtr(*(int*)s);
        System.Runtime.InteropServices.GCHandle gcHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(p);
        gcHandle.Free();
        *(int*)s = 0;
    }

    /// <summary>
    /// Replaces the handle's target with the string. The handle stays allocated, so each call
    /// overwrites the previous message.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe NativeHandle* SetGcHandleMessage(NativeHandle* s, string t)
    {
        System.IntPtr p = new System.IntPtr(*(int*)s);
        System.Runtime.InteropServices.GCHandle gcHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(p);
        gcHandle.Target = t;
        return s;
    }

    /// <summary>
    /// Casts the target back to string; if no message was ever stored, the result is null.
    /// </summary>
    internal static unsafe string GetGcHandleMessage(NativeHandle* s)
    {
        System.IntPtr p = new System.IntPtr(*(int*)s);
        return (string)System.Runtime.InteropServices.GCHandle.FromIntPtr(p).Target;
    }

    /// <summary>
    /// The message string object sits 12 bytes into the logic_error block, and GetCString returns
    /// its characters.
    /// </summary>
    internal static unsafe sbyte* GetLogicErrorMessage(std.logic_error* s)
    {
        return GetCString((std.StdString*)((nint)s + 12));
    }

    /// <summary>
    /// Returns the domain handle boxed as a GCHandle, or null when AppDomainHandle is null; callers
    /// must unbox it before use.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe System.ValueType GetCurrentHandleValue()
    {
        if (AppDomainHandle != null)
        {
            System.IntPtr value = new System.IntPtr(AppDomainHandle);
            return (System.ValueType)System.Runtime.InteropServices.GCHandle.FromIntPtr(value);
        }

        return null;
    }

    /// <summary>
    /// True while GetHandleTarget returns an object.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool HasHandle()
    {
        return GetHandleTarget() != null;
    }

    /// <summary>
    /// Creates the shared target on first use. When no target exists it clears AppDomainHandle,
    /// installs a fresh object through SetHandleTarget and restarts the count at 0. Every call then
    /// adds one reference, so the first call leaves ReferenceCount at 1.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void EnsureHandle()
    {
        if (!HasHandle())
        {
            object obj4 = new object();
            AppDomainHandle = null;
            SetHandleTarget(obj4);
            ReferenceCount = 0;
        }

        ReferenceCount++;
    }

    /// <summary>
    /// Returns whether a target exists after EnsureHandle; each call must be balanced by one
    /// ReleaseHandle.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool AcquireHandle()
    {
        EnsureHandle();
        return HasHandle();
    }

    /// <summary>
    /// The call that brings the count to exactly 0 frees the handle: going from 2 to 1 keeps it,
    /// and going from 1 to 0 frees it.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static void ReleaseHandle()
    {
        ReferenceCount--;
        if (ReferenceCount == 0)
            FreeHandle();
    }

    /// <summary>
    /// Sets up the module exit list. The 128 bytes from AllocHGlobal hold 32 slots of 4 bytes,
    /// matching ExitListSize = 32. Begin is stored encoded, and End starts equal to it, meaning the
    /// list is empty. Returns 1 when the handle was acquired and the list built, else 0 with
    /// nothing allocated.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe int _initatexit_m()
    {
        bool flag = true;
        int num = 0;
        // Comparing with flag, which is true, is the same as testing AcquireHandle's result.
        if (AcquireHandle() == flag)
        {
            System.IntPtr intPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            ExitListBegin = (delegate*<void>*)_encode_pointer(intPtr.ToPointer());
            ExitListEnd = ExitListBegin;
            ExitListSize = 32u;
            num = 1;
        }

        return num;
    }

    /// <summary>
    /// Same setup as _initatexit_m but for the per-domain list fields; it returns 1 even when
    /// AcquireHandle fails and nothing is allocated.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe int _initatexit_app_domain()
    {
        bool flag = true;
        if (AcquireHandle() == flag)
        {
            System.IntPtr intPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)_encode_pointer(intPtr.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }

        return 1;
    }

    /// <summary>
    /// Module that defines CrtDetails.ThisModule; ResolveMethodPointer resolves its tokens against
    /// this module.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static System.ModuleHandle GetModuleHandle()
        => typeof(CrtDetails.ThisModule).Module.ModuleHandle;

    /// <summary>
    /// The incoming pointer is never called. Its numeric value is cast to int and used as a
    /// metadata token, resolved to a method handle in this module, and that method's entry address
    /// is returned as a callable pointer.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        System.IntPtr functionPointer = GetModuleHandle()
            .ResolveMethodHandle((int)methodToken)
            .GetFunctionPointer();

        return (delegate*<void*>)functionPointer.ToPointer();
    }

    internal static System.Reflection.Assembly currentDomain_AssemblyResolve(object sender, System.ResolveEventArgs args)
    {
        // The length test guards Substring(0, 8), which would throw on a shorter name.
        if (args.Name.Length >= 8 && args.Name.Substring(0, 8) == "mscorlib")
        {
            return System.Reflection.Assembly.Load(args.Name.Substring(0, args.Name.IndexOf(",")) + ".dll");
        }

        string path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        // AssemblyName parses the full display name, so version, culture and key token are dropped
        // and only the simple name forms the file name.
        string name = new System.Reflection.AssemblyName(args.Name).Name;
        return System.Reflection.Assembly.LoadFrom(System.IO.Path.Combine(path, name + ".dll"));
    }

    /// <summary>
    /// The first field of the bridge points to its proxy, and a null field leaves nothing to
    /// release. Otherwise the proxy is destroyed first and its memory freed second.
    /// </summary>
    internal static unsafe void DisposeProxy(OCBridge* s)
    {
        OCProxy* @this = *(OCProxy**)s;
        if (@this != null)
        {
            DestroyProxy(@this);
            delete(@this);
        }
    }

    /// <summary>
    /// Hands the bridge's proxy to ShutDownConnector, which detaches events and shuts the handler
    /// down.
    /// </summary>
    internal static unsafe void ShutDownProxy(OCBridge* s)
    {
        ShutDownConnector(*(OCProxy**)s);
    }

    /// <summary>
    /// Copies the native wide id into a managed string before forwarding, so the handler never
    /// holds a pointer into native memory.
    /// </summary>
    internal static unsafe void SetContactStatus(OCBridge* s, std.WideString* contactId)
    {
        string contactId2 = new string((char*)GetWideChars(contactId));
        ForwardSetStatus(*(OCProxy**)s, contactId2);
    }

    /// <summary>
    /// Same conversion as SetContactStatus, but it ends in SetStatusNoteCall.
    /// </summary>
    internal static unsafe void SetContactStatusNote(OCBridge* s, std.WideString* contactId)
    {
        string contactId2 = new string((char*)GetWideChars(contactId));
        ForwardSetStatusNote(*(OCProxy**)s, contactId2);
    }

    /// <summary>
    /// The whole native contact, including its group list, is copied by cntEntryToConnectorEntry
    /// before forwarding.
    /// </summary>
    internal static unsafe void AddContact(OCBridge* s, ContactEntry* contact)
    {
        ForwardAddContact(*(OCProxy**)s, cntEntryToConnectorEntry(contact));
    }

    /// <summary>
    /// Same conversion as AddContact, but it ends in UpdateContactCall.
    /// </summary>
    internal static unsafe void UpdateContact(OCBridge* s, ContactEntry* contact)
    {
        ForwardUpdateContact(*(OCProxy**)s, cntEntryToConnectorEntry(contact));
    }

    /// <summary>
    /// Only the id is sent; it is copied to a managed string first.
    /// </summary>
    internal static unsafe void DeleteContact(OCBridge* s, std.WideString* contactId)
    {
        string contactId2 = new string((char*)GetWideChars(contactId));
        ForwardDeleteContact(*(OCProxy**)s, contactId2);
    }

    /// <summary>
    /// A native group is two 28-byte wide strings: id at offset 0 and name at offset 28. This
    /// matches the 56-byte element size used by AllocateGroupVector.
    /// </summary>
    internal static unsafe void AddGroup(OCBridge* s, GroupEntry* entry)
    {
        OCConnector.GroupEntry entry2 = new OCConnector.GroupEntry();
        entry2.id = new string((char*)GetWideChars((std.WideString*)entry));
        entry2.name = new string((char*)GetWideChars((std.WideString*)((nint)entry + 28)));
        ForwardAddGroup(*(OCProxy**)s, entry2);
    }

    /// <summary>
    /// Same field layout as AddGroup, but it is forwarded as an update.
    /// </summary>
    internal static unsafe void UpdateGroup(OCBridge* s, GroupEntry* entry)
    {
        OCConnector.GroupEntry entry2 = new OCConnector.GroupEntry();
        entry2.id = new string((char*)GetWideChars((std.WideString*)entry));
        entry2.name = new string((char*)GetWideChars((std.WideString*)((nint)entry + 28)));
        ForwardUpdateGroup(*(OCProxy**)s, entry2);
    }

    /// <summary>
    /// Only the group id is sent; it is copied to a managed string first.
    /// </summary>
    internal static unsafe void DeleteGroup(OCBridge* s, std.WideString* groupId)
    {
        string groupId2 = new string((char*)GetWideChars(groupId));
        ForwardDeleteGroup(*(OCProxy**)s, groupId2);
    }

    /// <summary>
    /// Both ids are converted before the call; the forwarder takes the contact id first, then the
    /// group id.
    /// </summary>
    internal static unsafe void AddContactToGroup(OCBridge* s, std.WideString* contactId, std.WideString* groupId)
    {
        string groupId2 = new string((char*)GetWideChars(groupId));
        string contactId2 = new string((char*)GetWideChars(contactId));
        ForwardAddContactToGroup(*(OCProxy**)s, contactId2, groupId2);
    }

    /// <summary>
    /// Mirror of AddContactToGroup, ending in RemoveCntFromGroupCall.
    /// </summary>
    internal static unsafe void RemoveContactFromGroup(OCBridge* s, std.WideString* contactId, std.WideString* groupId)
    {
        string groupId2 = new string((char*)GetWideChars(groupId));
        string contactId2 = new string((char*)GetWideChars(contactId));
        ForwardRemoveContactFromGroup(*(OCProxy**)s, contactId2, groupId2);
    }

    internal static unsafe void delete(void* s, void* t)
    {
    }

    /// <summary>
    /// Builds a managed contact from a 192-byte native entry. The layout read here is: id at 0; at
    /// 28, a vector of 28-byte group strings whose first and last pointers sit 12 and 16 bytes into
    /// it; then email at 52, display name at 80, business phone at 108, home phone at 136 and
    /// mobile at 164. Every field becomes a fresh managed string.
    /// </summary>
    internal static unsafe OCConnector.ContactEntry cntEntryToConnectorEntry(ContactEntry* entry)
    {
        OCConnector.ContactEntry ocentry = new OCConnector.ContactEntry();
        ocentry.id = new string((char*)GetWideChars((std.WideString*)entry));
        ocentry.groups = new System.Collections.Generic.List<string>();
        uint num = 0u;
        std.WideStringBuffer* groups = (std.WideStringBuffer*)((nint)entry + 28);
        // The group count is (last − first) / 28; for example, three groups span 84 bytes, giving
        // 3. With no groups the loop is skipped and groups stays an empty list.
        var size = (uint)((*(int*)((nint)groups + 16) - *(int*)((nint)groups + 12)) / 28);
        if (num < size)
        {
            int num3 = 0;
            do
            {
                // The vector pointers are read again on every pass, and each index is checked
                // against the current count before its element is read.
                groups = (std.WideStringBuffer*)((nint)entry + 28);
                if (num >= (uint)((*(int*)((nint)groups + 16) - *(int*)((nint)groups + 12)) / 28))
                {
                    _invalid_parameter_noinfo();
                }

                // num3 is the byte offset of the current element, stepping 0, 28, 56 and so on
                // from the first pointer.
                string name = new string((char*)GetWideChars((std.WideString*)(*(int*)((nint)groups + 12) + num3)));
                ocentry.groups.Add(name);
                num++;
                num3 += 28;
                groups = (std.WideStringBuffer*)((nint)entry + 28);
            } while (num < (uint)((*(int*)((nint)groups + 16) - *(int*)((nint)groups + 12)) / 28));
        }

        // The offsets are written as twice a count: 2*26 = 52 and 2*40 = 80, continuing with the
        // 28-byte spacing of the string fields.
        ocentry.email = new string((char*)GetWideChars((std.WideString*)((nint)entry + 2*26)));
        ocentry.displayName = new string((char*)GetWideChars((std.WideString*)((nint)entry + 2*40)));
        ocentry.busPhone = new string((char*)GetWideChars((std.WideString*)((nint)entry + 2*54)));
        ocentry.homePhone = new string((char*)GetWideChars((std.WideString*)((nint)entry + 2*68)));
        ocentry.cellPhone = new string((char*)GetWideChars((std.WideString*)((nint)entry + 2*82)));
        return ocentry;
    }

    /// <summary>
    /// Detaches the proxy's ten delegates from the static request events of OCConnectorHandler.
    /// Each delegate is held by a GCHandle whose 32-bit value sits in its own slot of the proxy,
    /// from offset 232 to 268 in 4-byte steps. Each slot must line up with the event it is removed
    /// from, because the target is cast to that event's delegate type.
    /// </summary>
    internal static unsafe void UnregisterRequestHandlers(OCProxy* s)
    {
        System.IntPtr p = new System.IntPtr(*(int*)((nint)s + 232));
        OCConnector.OCConnectorHandler.RequestOfficeReady -= (OCConnector.RequestOfficeReadyDel)System.Runtime.InteropServices.GCHandle.FromIntPtr(p).Target;
        System.IntPtr p2 = new System.IntPtr(*(int*)((nint)s + 236));
        OCConnector.OCConnectorHandler.RequestAddrBook -= (OCConnector.RequestAddrBookDel)System.Runtime.InteropServices.GCHandle.FromIntPtr(p2).Target;
        System.IntPtr p3 = new System.IntPtr(*(int*)((nint)s + 240));
        OCConnector.OCConnectorHandler.RequestGroups -= (OCConnector.RequestGroupsDel)System.Runtime.InteropServices.GCHandle.FromIntPtr(p3).Target;
        System.IntPtr p4 = new System.IntPtr(*(int*)((nint)s + 244));
        OCConnector.OCConnectorHandler.RequestCurrentContact -= (OCConnector.RequestCurrentContactDel)System.Runtime.InteropServices.GCHandle.FromIntPtr(p4).Target;
        System.IntPtr p5 = new System.IntPtr(*(int*)((nint)s + 248));
        OCConnector.OCConnectorHandler.RequestGetStatus -= (OCConnector.GetStatusDel)System.Runtime.InteropServices.GCHandle.FromIntPtr(p5).Target;
        System.IntPtr p6 = new System.IntPtr(*(int*)((nint)s + 252));
        OCConnector.OCConnectorHandler.RequestGetStatusNote -= (OCConnector.GetStatusNoteDel)System.Runtime.InteropServices.GCHandle.FromIntPtr(p6).Target;
        System.IntPtr p7 = new System.IntPtr(*(int*)((nint)s + 256));
        OCConnector.OCConnectorHandler.RequestChat -= (OCConnector.RequestChatDel)System.Runtime.InteropServices.GCHandle.FromIntPtr(p7).Target;
        System.IntPtr p8 = new System.IntPtr(*(int*)((nint)s + 260));
        OCConnector.OCConnectorHandler.RequestAudio -= (OCConnector.RequestAudioDel)System.Runtime.InteropServices.GCHandle.FromIntPtr(p8).Target;
        System.IntPtr p9 = new System.IntPtr(*(int*)((nint)s + 264));
        OCConnector.OCConnectorHandler.RequestVideo -= (OCConnector.RequestVideoDel)System.Runtime.InteropServices.GCHandle.FromIntPtr(p9).Target;
        System.IntPtr p10 = new System.IntPtr(*(int*)((nint)s + 268));
        OCConnector.OCConnectorHandler.RequestTrace -= (OCConnector.RequestTraceDel)System.Runtime.InteropServices.GCHandle.FromIntPtr(p10).Target;
    }

    /// <summary>
    /// The handler wrapper sits at offset 204 of the proxy. Event handlers are removed before
    /// ShutDown, so no request is delivered during or after shutdown; with no handler, both steps
    /// are skipped. Errors are logged at Error level and not rethrown.
    /// </summary>
    internal static unsafe void ShutDownConnector(OCProxy* s)
    {
        try
        {
            OCProxy* ptr = (OCProxy*)((nint)s + 204);
            if (GetHandlerOrNull((msclr.HandleWrapper*)ptr) != null)
            {
                UnregisterRequestHandlers(s);
                GetHandler((msclr.HandleWrapper*)ptr).ShutDown();
            }
        }
        catch (System.Exception ex)
        {
            WriteLog(s, eLogLevel.Error, ex.Message);
        }
    }

    /// <summary>
    /// Reads a contact embedded 12 bytes into the proxy with the same spacing as
    /// cntEntryToConnectorEntry: 12 + 52 = 64 for email, 12 + 80 = 92 for display name, and so on.
    /// It copies no groups.
    /// </summary>
    internal static unsafe OCConnector.ContactEntry ToManagedContact(OCProxy* s)
    {
        OCConnector.ContactEntry ocentry = new OCConnector.ContactEntry();
        ocentry.id = new string((char*)GetWideChars((std.WideString*)((nint)s + 12)));
        ocentry.email = new string((char*)GetWideChars((std.WideString*)((nint)s + 64)));
        ocentry.displayName = new string((char*)GetWideChars((std.WideString*)((nint)s + 92)));
        ocentry.busPhone = new string((char*)GetWideChars((std.WideString*)((nint)s + 120)));
        ocentry.homePhone = new string((char*)GetWideChars((std.WideString*)((nint)s + 148)));
        ocentry.cellPhone = new string((char*)GetWideChars((std.WideString*)((nint)s + 176)));
        return ocentry;
    }

    /// <summary>
    /// This is the pattern every Forward method follows. Look up the handler at offset 204, do
    /// nothing if its target is null, and turn any managed exception into an Error log entry so
    /// that none reaches the native caller.
    /// </summary>
    internal static unsafe void ForwardSetStatus(OCProxy* s, string contactId)
    {
        try
        {
            OCProxy* ptr = (OCProxy*)((nint)s + 204);
            if (GetHandlerOrNull((msclr.HandleWrapper*)ptr) != null)
            {
                GetHandler((msclr.HandleWrapper*)ptr).SetStatusCall(contactId);
            }
        }
        catch (System.Exception ex)
        {
            WriteLog(s, eLogLevel.Error, ex.Message);
        }
    }

    /// <summary>
    /// Same guard and logging as ForwardSetStatus, but it calls SetStatusNoteCall.
    /// </summary>
    internal static unsafe void ForwardSetStatusNote(OCProxy* s, string contactId)
    {
        try
        {
            OCProxy* ptr = (OCProxy*)((nint)s + 204);
            if (GetHandlerOrNull((msclr.HandleWrapper*)ptr) != null)
            {
                GetHandler((msclr.HandleWrapper*)ptr).SetStatusNoteCall(contactId);
            }
        }
        catch (System.Exception ex)
        {
            WriteLog(s, eLogLevel.Error, ex.Message);
        }
    }

    /// <summary>
    /// The handler lookup only decides whether the call happens; the call itself goes to a static
    /// member of OCConnectorHandler.
    /// </summary>
    internal static unsafe void ForwardAddContact(OCProxy* s, OCConnector.ContactEntry contact)
    {
        try
        {
            OCProxy* ptr = (OCProxy*)((nint)s + 204);
            if (GetHandlerOrNull((msclr.HandleWrapper*)ptr) != null)
            {
                OCConnector.OCConnectorHandler occonnectorHandler = GetHandler((msclr.HandleWrapper*)ptr);
                OCConnector.OCConnectorHandler.AddContactCall(contact);
            }
        }
        catch (System.Exception ex)
        {
            WriteLog(s, eLogLevel.Error, ex.Message);
        }
    }

    /// <summary>
    /// Same gate as ForwardAddContact, ending in the static UpdateContactCall.
    /// </summary>
    internal static unsafe void ForwardUpdateContact(OCProxy* s, OCConnector.ContactEntry contact)
    {
        try
        {
            OCProxy* ptr = (OCProxy*)((nint)s + 204);
            if (GetHandlerOrNull((msclr.HandleWrapper*)ptr) != null)
            {
                OCConnector.OCConnectorHandler occonnectorHandler = GetHandler((msclr.HandleWrapper*)ptr);
                OCConnector.OCConnectorHandler.UpdateContactCall(contact);
            }
        }
        catch (System.Exception ex)
        {
            WriteLog(s, eLogLevel.Error, ex.Message);
        }
    }

    /// <summary>
    /// Same gate, ending in the static DeleteContactCall with the id alone.
    /// </summary>
    internal static unsafe void ForwardDeleteContact(OCProxy* s, string contactId)
    {
        try
        {
            OCProxy* ptr = (OCProxy*)((nint)s + 204);
            if (GetHandlerOrNull((msclr.HandleWrapper*)ptr) != null)
            {
                OCConnector.OCConnectorHandler occonnectorHandler = GetHandler((msclr.HandleWrapper*)ptr);
                OCConnector.OCConnectorHandler.DeleteContactCall(contactId);
            }
        }
        catch (System.Exception ex)
        {
            WriteLog(s, eLogLevel.Error, ex.Message);
        }
    }

    /// <summary>
    /// Same gate, passing the whole managed group to the static AddGroupCall.
    /// </summary>
    internal static unsafe void ForwardAddGroup(OCProxy* s, OCConnector.GroupEntry entry)
    {
        try
        {
            OCProxy* ptr = (OCProxy*)((nint)s + 204);
            if (GetHandlerOrNull((msclr.HandleWrapper*)ptr) != null)
            {
                OCConnector.OCConnectorHandler occonnectorHandler = GetHandler((msclr.HandleWrapper*)ptr);
                OCConnector.OCConnectorHandler.AddGroupCall(entry);
            }
        }
        catch (System.Exception ex)
        {
            WriteLog(s, eLogLevel.Error, ex.Message);
        }
    }

    /// <summary>
    /// Same gate, passing the group to the static UpdateGroupCall.
    /// </summary>
    internal static unsafe void ForwardUpdateGroup(OCProxy* s, OCConnector.GroupEntry entry)
    {
        try
        {
            OCProxy* ptr = (OCProxy*)((nint)s + 204);
            if (GetHandlerOrNull((msclr.HandleWrapper*)ptr) != null)
            {
                OCConnector.OCConnectorHandler occonnectorHandler = GetHandler((msclr.HandleWrapper*)ptr);
                OCConnector.OCConnectorHandler.UpdateGroupCall(entry);
            }
        }
        catch (System.Exception ex)
        {
            WriteLog(s, eLogLevel.Error, ex.Message);
        }
    }

    /// <summary>
    /// Same gate, passing only the group id to the static DeleteGroupCall.
    /// </summary>
    internal static unsafe void ForwardDeleteGroup(OCProxy* s, string groupId)
    {
        try
        {
            OCProxy* ptr = (OCProxy*)((nint)s + 204);
            if (GetHandlerOrNull((msclr.HandleWrapper*)ptr) != null)
            {
                OCConnector.OCConnectorHandler occonnectorHandler = GetHandler((msclr.HandleWrapper*)ptr);
                OCConnector.OCConnectorHandler.DeleteGroupCall(groupId);
            }
        }
        catch (System.Exception ex)
        {
            WriteLog(s, eLogLevel.Error, ex.Message);
        }
    }

    /// <summary>
    /// Same gate; the static AddCntToGroupCall takes the contact id first, then the group id.
    /// </summary>
    internal static unsafe void ForwardAddContactToGroup(OCProxy* s, string contactId, string groupId)
    {
        try
        {
            OCProxy* ptr = (OCProxy*)((nint)s + 204);
            if (GetHandlerOrNull((msclr.HandleWrapper*)ptr) != null)
            {
                OCConnector.OCConnectorHandler occonnectorHandler = GetHandler((msclr.HandleWrapper*)ptr);
                OCConnector.OCConnectorHandler.AddCntToGroupCall(contactId, groupId);
            }
        }
        catch (System.Exception ex)
        {
            WriteLog(s, eLogLevel.Error, ex.Message);
        }
    }

    /// <summary>
    /// Same gate and argument order as ForwardAddContactToGroup, ending in RemoveCntFromGroupCall.
    /// </summary>
    internal static unsafe void ForwardRemoveContactFromGroup(OCProxy* s, string contactId, string groupId)
    {
        try
        {
            OCProxy* ptr = (OCProxy*)((nint)s + 204);
            if (GetHandlerOrNull((msclr.HandleWrapper*)ptr) != null)
            {
                OCConnector.OCConnectorHandler occonnectorHandler = GetHandler((msclr.HandleWrapper*)ptr);
                OCConnector.OCConnectorHandler.RemoveCntFromGroupCall(contactId, groupId);
            }
        }
        catch (System.Exception ex)
        {
            WriteLog(s, eLogLevel.Error, ex.Message);
        }
    }

    /// <summary>
    /// Returns the wrapper for chaining after AssignHandlerInternal has swapped its target.
    /// </summary>
    internal static unsafe msclr.HandleWrapper* AssignHandler(msclr.HandleWrapper* s, OCConnector.OCConnectorHandler _right)
    {
        AssignHandlerInternal(s, _right);
        return s;
    }

    /// <summary>
    /// The wrapper's first 32 bits hold a GCHandle value; the target is null when no handler has
    /// been assigned.
    /// </summary>
    internal static unsafe OCConnector.OCConnectorHandler GetHandlerOrNull(msclr.HandleWrapper* s)
    {
        System.IntPtr p = new System.IntPtr(*(int*)s);
        return (OCConnector.OCConnectorHandler)System.Runtime.InteropServices.GCHandle.FromIntPtr(p).Target;
    }

    /// <summary>
    /// Performs the same read as GetHandlerOrNull; the callers here only use it after that returned
    /// non-null.
    /// </summary>
    internal static unsafe OCConnector.OCConnectorHandler GetHandler(msclr.HandleWrapper* s)
    {
        System.IntPtr p = new System.IntPtr(*(int*)s);
        return (OCConnector.OCConnectorHandler)System.Runtime.InteropServices.GCHandle.FromIntPtr(p).Target;
    }

    /// <summary>
    /// Returns the wrapper for chaining after AssignDelegateInternal has swapped its target.
    /// </summary>
    internal static unsafe msclr.DelegateWrapper* AssignDelegate(msclr.DelegateWrapper* s, System.Delegate _right)
    {
        AssignDelegateInternal(s, _right);
        return s;
    }

    /// <summary>
    /// Reads the delegate from the GCHandle stored in the wrapper's first 32 bits; the result is
    /// null when none is set.
    /// </summary>
    internal static unsafe System.Delegate GetDelegate(msclr.DelegateWrapper* s)
    {
        System.IntPtr p = new System.IntPtr(*(int*)s);
        return (System.Delegate)System.Runtime.InteropServices.GCHandle.FromIntPtr(p).Target;
    }

    /// <summary>
    /// Each of these holders keeps the address of its block in its first 32 bits and frees it with
    /// delete; the holder slot itself is left as it was.
    /// </summary>
    internal static unsafe void FreeStringBlock(std.StringBlockHolder* s)
    {
        delete((void*)*(int*)s);
    }

    internal static unsafe void FreeWideBlock(std.WideBlockHolder* s)
    {
        delete((void*)*(int*)s);
    }

    internal static unsafe void FreeGroupBlock(std.GroupBlockHolder* s)
    {
        delete((void*)*(int*)s);
    }

    /// <summary>
    /// Fills a two-word iterator. Word 0 copies the container's first word, and word 1 points at
    /// the first element (offset 12). If the first pointer lies past the last pointer (offset 16),
    /// _invalid_parameter_noinfo is called before the iterator is filled.
    /// </summary>
    internal static unsafe std.WideStringIterator* CopyBeginIterator(std.WideStringBuffer* s, std.WideStringIterator* t)
    {
        std.WideString* myFirst = (std.WideString*)*(int*)((nint)s + 12);
        *(int*)t = 0;
        if (!((uint)myFirst <= (uint)*(int*)((nint)s + 16)))
        {
            _invalid_parameter_noinfo();
        }

        *(int*)t = *(int*)s;
        *(int*)((nint)t + 4) = (int)myFirst;
        return t;
    }

    /// <summary>
    /// Same shape as CopyBeginIterator, but word 1 is the last pointer, one past the final element.
    /// </summary>
    internal static unsafe std.WideStringIterator* CopyEndIterator(std.WideStringBuffer* s, std.WideStringIterator* t)
    {
        std.WideString* mylast = (std.WideString*)*(int*)((nint)s + 16);
        *(int*)t = 0;
        if (!((uint)*(int*)((nint)s + 12) <= (uint)mylast))
        {
            _invalid_parameter_noinfo();
        }

        *(int*)t = *(int*)s;
        *(int*)((nint)t + 4) = (int)mylast;
        return t;
    }

    /// <summary>
    /// Nulls first, last and end, then for a nonzero capacity allocates that many 28-byte strings
    /// through the allocator at offset 8. First and last both start at the new block, so the buffer
    /// is empty, and end marks the capacity. A capacity of 0 returns false and leaves all three
    /// pointers null.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AllocateWideStringBuffer(std.WideStringBuffer* s, uint _Capacity)
    {
        *(int*)((nint)s + 12) = 0;
        *(int*)((nint)s + 16) = 0;
        *(int*)((nint)s + 20) = 0;
        if (_Capacity == 0u)
        {
            return false;
        }

        // 153391689 × 28 = 4294967292, the largest multiple of 28 within 32 bits, so any larger
        // capacity would overflow the end-pointer sum below.
        if (153391689u < _Capacity)
        {
            ThrowWideStringLengthError();
        }

        // For example, capacity 4 at address A gives first = last = A and end = A + 112.
        std.WideString* num = AllocateWideStrings((std.RefCountBlock*)((nint)s + 8), _Capacity);
        *(int*)((nint)s + 12) = (int)num;
        *(int*)((nint)s + 16) = (int)num;
        *(int*)((nint)s + 20) = (int)((int)_Capacity * 28 + (nint)num);
        return true;
    }

    /// <summary>
    /// Destroys each string from first up to last in 28-byte steps, frees the block, then nulls all
    /// three pointers. When first is null, destruction and freeing are skipped, so a second clear
    /// only rewrites nulls.
    /// </summary>
    internal static unsafe void ClearWideStringBuffer(std.WideStringBuffer* s)
    {
        uint num = (uint)(*(int*)((nint)s + 12));
        std.WideString* num3;
        std.WideString* num2;
        if (num != 0u)
        {
            num3 = (std.WideString*)*(int*)((nint)s + 16);
            num2 = (std.WideString*)num;
            if (num2 != num3)
            {
                do
                {
                    DestroyWideString(num2);
                    num2 = (std.WideString*)((nint)num2 + 28);
                } while (num2 != num3);
            }

            delete((void*)*(int*)((nint)s + 12));
        }

        *(int*)((nint)s + 12) = 0;
        *(int*)((nint)s + 16) = 0;
        *(int*)((nint)s + 20) = 0;
    }

    /// <summary>
    /// Frees the GCHandle stored in the holder and zeroes the slot so it no longer names a handle.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeContactHandle(ContactHandleHolder* s)
    {
        System.IntPtr p = new System.IntPtr(*(int*)s);
        System.Runtime.InteropServices.GCHandle gcHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(p);
        gcHandle.Free();
        *(int*)s = 0;
    }

    /// <summary>
    /// Same steps as FreeContactHandle for a group holder.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeGroupHandle(GroupHandleHolder* s)
    {
        System.IntPtr p = new System.IntPtr(*(int*)s);
        System.Runtime.InteropServices.GCHandle gcHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(p);
        gcHandle.Free();
        *(int*)s = 0;
    }

    /// <summary>
    /// Same begin-iterator construction as CopyBeginIterator, over the contact vector's first and
    /// last pointers.
    /// </summary>
    internal static unsafe std.ContactIterator* GetContactBeginIterator(std.ContactVector* s, std.ContactIterator* t)
    {
        ContactEntry* myFirst = (ContactEntry*)*(int*)((nint)s + 12);
        *(int*)t = 0;
        if (!((uint)myFirst <= (uint)*(int*)((nint)s + 16)))
        {
            _invalid_parameter_noinfo();
        }

        *(int*)t = *(int*)s;
        *(int*)((nint)t + 4) = (int)myFirst;
        return t;
    }

    /// <summary>
    /// End iterator over contacts; word 1 is the last pointer.
    /// </summary>
    internal static unsafe std.ContactIterator* GetContactEndIterator(std.ContactVector* s, std.ContactIterator* t)
    {
        ContactEntry* mylast = (ContactEntry*)*(int*)((nint)s + 16);
        *(int*)t = 0;
        if (!((uint)*(int*)((nint)s + 12) <= (uint)mylast))
        {
            _invalid_parameter_noinfo();
        }

        *(int*)t = *(int*)s;
        *(int*)((nint)t + 4) = (int)mylast;
        return t;
    }

    /// <summary>
    /// Same steps as AllocateWideStringBuffer with 192-byte contacts; 22369621 × 192 = 4294967232
    /// is the largest such multiple within 32 bits. For example, capacity 2 puts end at first +
    /// 384.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AllocateContactVector(std.ContactVector* s, uint _Capacity)
    {
        *(int*)((nint)s + 12) = 0;
        *(int*)((nint)s + 16) = 0;
        *(int*)((nint)s + 20) = 0;
        if (_Capacity == 0u)
        {
            return false;
        }

        if (22369621u < _Capacity)
        {
            ThrowContactLengthError();
        }

        ContactEntry* num = AllocateContacts((std.WeakRefBlock*)((nint)s + 8), _Capacity);
        *(int*)((nint)s + 12) = (int)num;
        *(int*)((nint)s + 16) = (int)num;
        *(int*)((nint)s + 20) = (int)((int)_Capacity * 192 + (nint)num);
        return true;
    }

    /// <summary>
    /// Destroys each contact from first up to last in 192-byte steps, then frees the block and
    /// nulls all three pointers. A null first pointer skips straight to the nulling.
    /// </summary>
    internal static unsafe void ClearContactVector(std.ContactVector* s)
    {
        ContactEntry* ptr3;
        ContactEntry* ptr2;
        uint num = (uint)(*(int*)((nint)s + 12));
        if (num != 0u)
        {
            ptr3 = (ContactEntry*)*(int*)((nint)s + 16);
            ptr2 = (ContactEntry*)num;
            if ((nint)ptr2 != (nint)ptr3)
            {
                do
                {
                    DestroyContact(ptr2);
                    ptr2 = (ContactEntry*)((nint)ptr2 + 192);
                } while ((nint)ptr2 != (nint)ptr3);
            }

            delete((void*)*(int*)((nint)s + 12));
        }

        *(int*)((nint)s + 12) = 0;
        *(int*)((nint)s + 16) = 0;
        *(int*)((nint)s + 20) = 0;
    }

    /// <summary>
    /// Begin iterator over groups, with the same check as the other vectors.
    /// </summary>
    internal static unsafe std.GroupIterator* GetGroupBeginIterator(std.GroupVector* s, std.GroupIterator* t)
    {
        GroupEntry* myFirst = (GroupEntry*)*(int*)((nint)s + 12);
        *(int*)t = 0;
        if (!((uint)myFirst <= (uint)*(int*)((nint)s + 16)))
        {
            _invalid_parameter_noinfo();
        }

        *(int*)t = *(int*)s;
        *(int*)((nint)t + 4) = (int)myFirst;
        return t;
    }

    /// <summary>
    /// End iterator over groups; word 1 is the last pointer.
    /// </summary>
    internal static unsafe std.GroupIterator* GetGroupEndIterator(std.GroupVector* s, std.GroupIterator* t)
    {
        GroupEntry* mylast = (GroupEntry*)*(int*)((nint)s + 16);
        *(int*)t = 0;
        if (!((uint)*(int*)((nint)s + 12) <= (uint)mylast))
        {
            _invalid_parameter_noinfo();
        }

        *(int*)t = *(int*)s;
        *(int*)((nint)t + 4) = (int)mylast;
        return t;
    }

    /// <summary>
    /// Same steps as AllocateWideStringBuffer with 56-byte groups; 76695844 × 56 = 4294967264 is
    /// the largest such multiple within 32 bits.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AllocateGroupVector(std.GroupVector* s, uint _Capacity)
    {
        *(int*)((nint)s + 12) = 0;
        *(int*)((nint)s + 16) = 0;
        *(int*)((nint)s + 20) = 0;
        if (_Capacity == 0u)
        {
            return false;
        }

        if (76695844u < _Capacity)
        {
            ThrowGroupLengthError();
        }

        GroupEntry* num = AllocateGroups((std.ScopedLockBlock*)((nint)s + 8), _Capacity);
        *(int*)((nint)s + 12) = (int)num;
        *(int*)((nint)s + 16) = (int)num;
        *(int*)((nint)s + 20) = (int)((int)_Capacity * 56 + (nint)num);
        return true;
    }

    /// <summary>
    /// Hands per-element destruction over the range from first to last to DestroyGroups, then frees
    /// the block and nulls the pointers.
    /// </summary>
    internal static unsafe void ClearGroupVector(std.GroupVector* s)
    {
        uint num = (uint)(*(int*)((nint)s + 12));
        if (num != 0u)
        {
            DestroyGroups(s, (GroupEntry*)num, (GroupEntry*)*(int*)((nint)s + 16));
            delete((void*)*(int*)((nint)s + 12));
        }

        *(int*)((nint)s + 12) = 0;
        *(int*)((nint)s + 16) = 0;
        *(int*)((nint)s + 20) = 0;
    }

    /// <summary>
    /// Assigning the handler already held does nothing, so it is never disposed while it is being
    /// kept. Otherwise the old target, if present and IDisposable, is disposed first, and then the
    /// same GCHandle is pointed at the new object. Assigning null disposes the old handler and
    /// leaves the wrapper empty.
    /// </summary>
    internal static unsafe void AssignHandlerInternal(msclr.HandleWrapper* s, OCConnector.OCConnectorHandler _new_ptr)
    {
        System.IntPtr gchandle;
        System.IntPtr p = new System.IntPtr(*(int*)s);
        System.Runtime.InteropServices.GCHandle gcHandle;
        if (System.Runtime.InteropServices.GCHandle.FromIntPtr(p).Target != (object)_new_ptr)
        {
            gchandle = new System.IntPtr(*(int*)s);
            gcHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(gchandle);
            if (gcHandle.Target != null)
            {
                System.IntPtr p2 = new System.IntPtr(*(int*)s);
                System.Runtime.InteropServices.GCHandle gcHandle2 = System.Runtime.InteropServices.GCHandle.FromIntPtr(p2);
                (gcHandle2.Target as System.IDisposable)?.Dispose();
            }

            System.IntPtr p3 = new System.IntPtr(*(int*)s);
            System.Runtime.InteropServices.GCHandle gcHandle3 = System.Runtime.InteropServices.GCHandle.FromIntPtr(p3);
            gcHandle3.Target = _new_ptr;
        }
    }

    /// <summary>
    /// Same swap rule as AssignHandlerInternal for delegates: a different delegate replaces the
    /// target after any IDisposable old target is disposed, and the same delegate leaves it
    /// untouched.
    /// </summary>
    internal static unsafe void AssignDelegateInternal(msclr.DelegateWrapper* s, System.Delegate _new_ptr)
    {
        System.IntPtr gchandle;
        System.IntPtr p = new System.IntPtr(*(int*)s);
        System.Runtime.InteropServices.GCHandle gcHandle;
        if ((System.Delegate)System.Runtime.InteropServices.GCHandle.FromIntPtr(p).Target != _new_ptr)
        {
            gchandle = new System.IntPtr(*(int*)s);
            gcHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(gchandle);
            if (gcHandle.Target != null)
            {
                System.IntPtr p2 = new System.IntPtr(*(int*)s);
                System.Runtime.InteropServices.GCHandle gcHandle2 = System.Runtime.InteropServices.GCHandle.FromIntPtr(p2);
                (gcHandle2.Target as System.IDisposable)?.Dispose();
            }

            System.IntPtr p3 = new System.IntPtr(*(int*)s);
            System.Runtime.InteropServices.GCHandle gcHandle3 = System.Runtime.InteropServices.GCHandle.FromIntPtr(p3);
            gcHandle3.Target = _new_ptr;
        }
    }

    /// <summary>
    /// Copies _Val into the storage at _Ptr, and a null _Ptr is accepted with nothing to do. flag
    /// is set only after the copy returns, so the finally block runs the two-argument delete only
    /// when AssignWideString threw; the exception still propagates.
    /// </summary>
    internal static unsafe void ConstructWideString(std.RefCountBlock* s, std.WideString* _Ptr, std.WideString* _Val)
    {
        std.WideString* ptr;
        void* intPtr = (void*)_Ptr;
        ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr == null)
            {
                flag = true;
            }
            else
            {
                AssignWideString(_Ptr, _Val);
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete(ptr, intPtr);
            }
        }
    }

    /// <summary>
    /// Same structure as ConstructWideString, using CopyContact for a whole 192-byte entry.
    /// </summary>
    internal static unsafe void ConstructContact(std.WeakRefBlock* s, ContactEntry* _Ptr, ContactEntry* _Val)
    {
        ContactEntry* ptr;
        void* intPtr = (void*)_Ptr;
        ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr == null)
            {
                flag = true;
            }
            else
            {
                CopyContact(_Ptr, _Val);
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete(ptr, intPtr);
            }
        }
    }

    /// <summary>
    /// Copies up to the first null character, so the returned string does not depend on the native
    /// buffer afterwards.
    /// </summary>
    internal static unsafe string ToManagedString(std.WideString* src)
    {
        return new string((char*)GetWideChars(src));
    }
}
