/*
 * Declares the native functions of the library named in the WibuCmDllName constants as private
 * P/Invoke methods. Each C# signature is declared six times, once each for 32-bit, 64-bit and
 * ARM64 Windows, 32-bit and 64-bit Linux, and 64-bit macOS, and the six differ only in the library
 * they bind to. Because every import is private and Cdecl, only members of ExternDll can call
 * them, and those members must pick the variant that matches the running platform. The runtime
 * loads a library only on the first call to one of its methods, so a wrong variant fails at that
 * call with DllNotFoundException, BadImageFormatException or EntryPointNotFoundException, not when
 * the type loads. Native structures cross as byte arrays and handle-like values as 32-bit uints,
 * so layout, text encoding and buffer sizing are the caller's job. Three static readonly fields
 * hold state that can only be assigned while ExternDll initializes.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace CodeMeter.Managing
{
    internal static partial class ExternDll
    {
        /// <summary>
        /// As a const, 256 is compiled into each place in the class that uses it, so changing it
        /// needs a rebuild, not just a different native library. No import below applies it on its
        /// own; it reaches the native side only when a caller passes it as an argument.
        /// </summary>
        private const int CmRmtUtf8Encoding = 256;

        /// <summary>
        /// Every DllImport in the class uses this value. Under Cdecl the caller cleans the stack;
        /// on 32-bit Windows, where DllImport otherwise defaults to StdCall, a mismatch with the
        /// native export would leave the stack unbalanced after each call. On x64 and ARM64 there
        /// is only one calling convention, so there the setting has no effect.
        /// </summary>
        private const CallingConvention CurrCallingConvention = CallingConvention.Cdecl;

        #region Dll definitions
        /// <summary>
        /// Bound by every Win32 import. Windows finds it through its standard DLL search order; a
        /// 64-bit process cannot load a 32-bit image, so calling a Win32 variant from one fails
        /// with BadImageFormatException.
        /// </summary>
        private const string WibuCmDllNameWin32 = "WibuCm32.dll";
        /// <summary>
        /// Bound by the Win64 imports. The runtime tries to load it on the first call to any of
        /// them, not when ExternDll is initialized, so a missing file shows up only at that call.
        /// </summary>
        private const string WibuCmDllNameWin64 = "WibuCm64.dll";
        /// <summary>
        /// ARM64 Windows processes need a native ARM64 image, so the WinARM64 imports name a file
        /// separate from the x64 one.
        /// </summary>
        private const string WibuCmDllNameWinARM64 = "WibuCmARM64.dll";
        /// <summary>
        /// Both Linux variants bind this same name. The dynamic loader resolves it through its
        /// usual search, so whichever copy it finds must match the bitness of the process, or the
        /// load fails.
        /// </summary>
        private const string WibuCmDllNameLin32 = "libwibucm.so";
        /// <summary>
        /// Same string as the 32-bit name, so the Lin32 and Lin64 imports differ only in their C#
        /// method names; which copy gets loaded depends on the loader search, not on this constant.
        /// </summary>
        private const string WibuCmDllNameLin64 = "libwibucm.so";
        /// <summary>
        /// An absolute path into a framework bundle. Because the name contains a slash, the loader
        /// opens exactly that file instead of searching, so the framework must be installed at that
        /// location.
        /// </summary>
        private const string WibuCmDllNameMac64 = "/Library/Frameworks/WibuCmMacX.framework/WibuCmMacX";

        /// <summary>
        /// Maps string keys to Delegate instances. Being static readonly, the reference can be
        /// assigned only during type initialization, but entries can still be added or removed
        /// later; looking up a missing key with the indexer throws KeyNotFoundException, whereas
        /// TryGetValue returns false.
        /// </summary>
        private static readonly Dictionary<string, Delegate> Delegates;
        /// <summary>
        /// Static readonly, so its value is settled once ExternDll initializes. The EntryPoint
        /// strings in the attributes are compile-time constants, and an attribute argument cannot
        /// read a static readonly field, so this string cannot change which native symbol an import
        /// binds to.
        /// </summary>
        private static readonly string FunctionNameExtension;
        /// <summary>
        /// Holds an ErrorCodes2 value that, like the other two fields, can be set only during type
        /// initialization. If that initialization throws, every later use of ExternDll raises
        /// TypeInitializationException instead of reaching any import.
        /// </summary>
        private static readonly ErrorCodes2 NativeDllVerificationError;

        #region CmListRemoteUpdate

        /// <summary>
        /// Win32 binding of CmListRemoteUpdate. pszRauFile is a string with no CharSet given, so it
        /// is marshalled as CharSet.Ansi: a null-terminated copy in the ANSI code page on Windows
        /// and in UTF-8 on Unix runtimes, and null arrives as a null pointer. pcmSerials is a
        /// blittable byte array, pinned for the call and passed as a pointer to its first element,
        /// so bytes the native side writes stay in the caller's array. cbSerials is passed through
        /// unchecked and must not exceed pcmSerials.Length.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmListRemoteUpdate")]
        private static extern int CmListRemoteUpdateWin32(
            string pszRauFile,
            byte[] pcmSerials,
            uint cbSerials);

        /// <summary>
        /// Win64 variant; on x64 the Cdecl setting is ignored because only one calling convention
        /// exists, so it differs from the Win32 import only in the library it loads.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmListRemoteUpdate")]
        private static extern int CmListRemoteUpdateWin64(
            string pszRauFile,
            byte[] pcmSerials,
            uint cbSerials);

        /// <summary>
        /// ARM64 variant, loaded from its own file; string and array marshalling are the same as in
        /// the other five declarations.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmListRemoteUpdate")]
        private static extern int CmListRemoteUpdateWinARM64(
            string pszRauFile,
            byte[] pcmSerials,
            uint cbSerials);

        /// <summary>
        /// 32-bit Linux variant; Cdecl is already the native convention there, and pszRauFile
        /// reaches the library as UTF-8.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmListRemoteUpdate")]
        private static extern int CmListRemoteUpdateLin32(
            string pszRauFile,
            byte[] pcmSerials,
            uint cbSerials);

        /// <summary>
        /// 64-bit Linux variant bound to the same file name as the 32-bit one, so only a 64-bit
        /// libwibucm.so found by the loader works here.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmListRemoteUpdate")]
        private static extern int CmListRemoteUpdateLin64(
            string pszRauFile,
            byte[] pcmSerials,
            uint cbSerials);

        /// <summary>
        /// macOS variant; the first call opens the framework at its fixed path and throws
        /// DllNotFoundException if the file is absent.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmListRemoteUpdate")]
        private static extern int CmListRemoteUpdateMac64(
            string pszRauFile,
            byte[] pcmSerials,
            uint cbSerials);

        #endregion

        #region CmListRemoteUpdateBuffer

        /// <summary>
        /// CmListRemoteUpdateBuffer with pcmSerials as an IntPtr. The same entry point is bound
        /// again below with a byte array. This form accepts IntPtr.Zero or memory from
        /// Marshal.AllocHGlobal, which the caller owns, must keep valid for the whole call and must
        /// free afterwards. Buffer is still a managed array pinned for the call, and cbBuffer, at
        /// most Buffer.Length, gives the bytes the native side may use.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmListRemoteUpdateBuffer")]
        private static extern int CmListRemoteUpdateBufferPtrWin32(
            uint ctrl,
            byte[] Buffer,
            uint cbBuffer,
            IntPtr pcmSerials,
            uint cbSerials);

        /// <summary>
        /// Win64 IntPtr form; here IntPtr is 8 bytes, matching the native pointer width, while ctrl
        /// and both counts stay 4-byte uints.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmListRemoteUpdateBuffer")]
        private static extern int CmListRemoteUpdateBufferPtrWin64(
            uint ctrl,
            byte[] Buffer,
            uint cbBuffer,
            IntPtr pcmSerials,
            uint cbSerials);

        /// <summary>
        /// ARM64 IntPtr form, with the same 8-byte pointer and 4-byte count layout as Win64.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmListRemoteUpdateBuffer")]
        private static extern int CmListRemoteUpdateBufferPtrWinARM64(
            uint ctrl,
            byte[] Buffer,
            uint cbBuffer,
            IntPtr pcmSerials,
            uint cbSerials);

        /// <summary>
        /// 32-bit Linux IntPtr form; IntPtr is 4 bytes here, so any address it carries belongs to
        /// this process's 32-bit address space.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmListRemoteUpdateBuffer")]
        private static extern int CmListRemoteUpdateBufferPtrLin32(
            uint ctrl,
            byte[] Buffer,
            uint cbBuffer,
            IntPtr pcmSerials,
            uint cbSerials);

        /// <summary>
        /// 64-bit Linux IntPtr form, sharing the library name with the 32-bit one.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmListRemoteUpdateBuffer")]
        private static extern int CmListRemoteUpdateBufferPtrLin64(
            uint ctrl,
            byte[] Buffer,
            uint cbBuffer,
            IntPtr pcmSerials,
            uint cbSerials);

        /// <summary>
        /// macOS IntPtr form; the runtime does not track memory passed through pcmSerials, so it
        /// must stay allocated until the call returns.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmListRemoteUpdateBuffer")]
        private static extern int CmListRemoteUpdateBufferPtrMac64(
            uint ctrl,
            byte[] Buffer,
            uint cbBuffer,
            IntPtr pcmSerials,
            uint cbSerials);

        /// <summary>
        /// Managed-array form of CmListRemoteUpdateBuffer, with the same EntryPoint as the Ptr
        /// form; only the marshalling of pcmSerials differs. Here pcmSerials is pinned like Buffer,
        /// native writes land in it, and passing null sends a null pointer, as IntPtr.Zero does in
        /// the Ptr form. cbSerials must not exceed pcmSerials.Length.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmListRemoteUpdateBuffer")]
        private static extern int CmListRemoteUpdateBufferWin32(
            uint ctrl,
            byte[] Buffer,
            uint cbBuffer,
            byte[] pcmSerials,
            uint cbSerials);

        /// <summary>
        /// Win64 array form; both arrays are pinned together for the duration of the call and
        /// released when it returns.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmListRemoteUpdateBuffer")]
        private static extern int CmListRemoteUpdateBufferWin64(
            uint ctrl,
            byte[] Buffer,
            uint cbBuffer,
            byte[] pcmSerials,
            uint cbSerials);

        /// <summary>
        /// ARM64 array form of the same entry point.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmListRemoteUpdateBuffer")]
        private static extern int CmListRemoteUpdateBufferWinARM64(
            uint ctrl,
            byte[] Buffer,
            uint cbBuffer,
            byte[] pcmSerials,
            uint cbSerials);

        /// <summary>
        /// 32-bit Linux array form; the name is the same as Lin64, so the loaded library decides
        /// which code runs.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmListRemoteUpdateBuffer")]
        private static extern int CmListRemoteUpdateBufferLin32(
            uint ctrl,
            byte[] Buffer,
            uint cbBuffer,
            byte[] pcmSerials,
            uint cbSerials);

        /// <summary>
        /// 64-bit Linux array form.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmListRemoteUpdateBuffer")]
        private static extern int CmListRemoteUpdateBufferLin64(
            uint ctrl,
            byte[] Buffer,
            uint cbBuffer,
            byte[] pcmSerials,
            uint cbSerials);

        /// <summary>
        /// macOS array form, resolved from the framework path.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmListRemoteUpdateBuffer")]
        private static extern int CmListRemoteUpdateBufferMac64(
            uint ctrl,
            byte[] Buffer,
            uint cbBuffer,
            byte[] pcmSerials,
            uint cbSerials);

        #endregion

        /// <summary>
        /// Win32 binding of CmGetLastErrorCode. It takes no arguments and returns an int, so
        /// whatever it reports lives inside the native library. SetLastError is not set on the
        /// attribute, so the runtime does not capture an OS error code and
        /// Marshal.GetLastWin32Error tells nothing about these calls.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetLastErrorCode")]
        private static extern int CmGetLastErrorCodeWin32();

        /// <summary>
        /// Win64 variant of CmGetLastErrorCode, from the 64-bit Windows library.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetLastErrorCode")]
        private static extern int CmGetLastErrorCodeWin64();

        /// <summary>
        /// ARM64 variant; it reads state kept by WibuCmARM64.dll, not by any other loaded copy of
        /// the library.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetLastErrorCode")]
        private static extern int CmGetLastErrorCodeWinARM64();

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetLastErrorCode")]
        private static extern int CmGetLastErrorCodeLin32();

        /// <summary>
        /// 64-bit Linux variant; it asks whichever libwibucm.so the loader mapped into the process.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetLastErrorCode")]
        private static extern int CmGetLastErrorCodeLin64();

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetLastErrorCode")]
        private static extern int CmGetLastErrorCodeMac64();

        /// <summary>
        /// Win32 binding of CmCryptEcies: two array-and-length pairs, the public key and the data.
        /// Both arrays are pinned, so bytes the native code writes into data appear in the caller's
        /// array without a copy-back step. Each length must not exceed its array's Length, since
        /// the marshaller passes the numbers through without comparing them.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCryptEcies")]
        private static extern int CmCryptEciesWin32(
            byte[] pbPublicKey,
            uint cbPublicKey,
            byte[] data,
            uint dataLength);

        /// <summary>
        /// Win64 variant of CmCryptEcies; pinning still holds only for the duration of the call.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCryptEcies")]
        private static extern int CmCryptEciesWin64(
            byte[] pbPublicKey,
            uint cbPublicKey,
            byte[] data,
            uint dataLength);

        /// <summary>
        /// ARM64 variant of CmCryptEcies.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCryptEcies")]
        private static extern int CmCryptEciesWinARM64(
            byte[] pbPublicKey,
            uint cbPublicKey,
            byte[] data,
            uint dataLength);

        /// <summary>
        /// 32-bit Linux variant; both uint lengths cross as 32-bit values on every platform, so
        /// sizes above uint.MaxValue cannot be expressed.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCryptEcies")]
        private static extern int CmCryptEciesLin32(
            byte[] pbPublicKey,
            uint cbPublicKey,
            byte[] data,
            uint dataLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCryptEcies")]
        private static extern int CmCryptEciesLin64(
            byte[] pbPublicKey,
            uint cbPublicKey,
            byte[] data,
            uint dataLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCryptEcies")]
        private static extern int CmCryptEciesMac64(
            byte[] pbPublicKey,
            uint cbPublicKey,
            byte[] data,
            uint dataLength);

        /// <summary>
        /// CmCryptEcies2 takes ctrl first, then publicKey with no length argument, so the key array
        /// must be at least as long as the native function reads. plainData and data each carry
        /// their own length, which lets input and output be separate arrays of different sizes;
        /// each length must stay within its own array.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCryptEcies2")]
        private static extern int CmCryptEcies2Win32(
            uint ctrl,
            byte[] publicKey,
            byte[] plainData,
            uint plainDataLength,
            byte[] data,
            uint dataLength);

        /// <summary>
        /// Win64 variant of CmCryptEcies2.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCryptEcies2")]
        private static extern int CmCryptEcies2Win64(
            uint ctrl,
            byte[] publicKey,
            byte[] plainData,
            uint plainDataLength,
            byte[] data,
            uint dataLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCryptEcies2")]
        private static extern int CmCryptEcies2WinARM64(
            uint ctrl,
            byte[] publicKey,
            byte[] plainData,
            uint plainDataLength,
            byte[] data,
            uint dataLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCryptEcies2")]
        private static extern int CmCryptEcies2Lin32(
            uint ctrl,
            byte[] publicKey,
            byte[] plainData,
            uint plainDataLength,
            byte[] data,
            uint dataLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCryptEcies2")]
        private static extern int CmCryptEcies2Lin64(
            uint ctrl,
            byte[] publicKey,
            byte[] plainData,
            uint plainDataLength,
            byte[] data,
            uint dataLength);

        /// <summary>
        /// macOS variant; all three arrays are pinned for the call.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCryptEcies2")]
        private static extern int CmCryptEcies2Mac64(
            uint ctrl,
            byte[] publicKey,
            byte[] plainData,
            uint plainDataLength,
            byte[] data,
            uint dataLength);

        /// <summary>
        /// CmCheckEvents takes one uint of flags and returns an int. Because flEvents is unsigned,
        /// values combined with | keep bit 31 without any sign conversion.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCheckEvents")]
        private static extern int CmCheckEventsWin32(uint flEvents);

        /// <summary>
        /// Win64 variant of CmCheckEvents.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCheckEvents")]
        private static extern int CmCheckEventsWin64(uint flEvents);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCheckEvents")]
        private static extern int CmCheckEventsWinARM64(uint flEvents);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCheckEvents")]
        private static extern int CmCheckEventsLin32(uint flEvents);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCheckEvents")]
        private static extern int CmCheckEventsLin64(uint flEvents);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCheckEvents")]
        private static extern int CmCheckEventsMac64(uint flEvents);

        /// <summary>
        /// CmAccess returns uint where most imports here return int, so comparing its result with
        /// int constants needs a cast. pcmAcc has no length argument: the native side reads a fixed
        /// layout from it, so the array must be at least that size and its bytes must follow the
        /// native field order, alignment and byte order.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmAccess")]
        private static extern uint CmAccessWin32(uint ctrl, byte[] pcmAcc);

        /// <summary>
        /// Win64 variant; the uint result is 32 bits wide here too, not pointer-sized.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmAccess")]
        private static extern uint CmAccessWin64(uint ctrl, byte[] pcmAcc);

        /// <summary>
        /// ARM64 variant of CmAccess.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmAccess")]
        private static extern uint CmAccessWinARM64(uint ctrl, byte[] pcmAcc);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmAccess")]
        private static extern uint CmAccessLin32(uint ctrl, byte[] pcmAcc);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmAccess")]
        private static extern uint CmAccessLin64(uint ctrl, byte[] pcmAcc);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmAccess")]
        private static extern uint CmAccessMac64(uint ctrl, byte[] pcmAcc);

        /// <summary>
        /// Same C# signature as CmAccess but bound to CmAccess2, so arguments meant for one compile
        /// against the other; the layout expected in pcmAcc is set by the native function, not by
        /// these types.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmAccess2")]
        private static extern uint CmAccess2Win32(uint ctrl, byte[] pcmAcc);

        /// <summary>
        /// Win64 variant of CmAccess2.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmAccess2")]
        private static extern uint CmAccess2Win64(uint ctrl, byte[] pcmAcc);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmAccess2")]
        private static extern uint CmAccess2WinARM64(uint ctrl, byte[] pcmAcc);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmAccess2")]
        private static extern uint CmAccess2Lin32(uint ctrl, byte[] pcmAcc);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmAccess2")]
        private static extern uint CmAccess2Lin64(uint ctrl, byte[] pcmAcc);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmAccess2")]
        private static extern uint CmAccess2Mac64(uint ctrl, byte[] pcmAcc);

        /// <summary>
        /// CmRelease takes a single uint, the same type CmAccess and CmAccess2 return, and answers
        /// with an int.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmRelease")]
        private static extern int CmReleaseWin32(uint hcmsysentry);

        /// <summary>
        /// Win64 variant of CmRelease.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmRelease")]
        private static extern int CmReleaseWin64(uint hcmsysentry);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmRelease")]
        private static extern int CmReleaseWinARM64(uint hcmsysentry);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmRelease")]
        private static extern int CmReleaseLin32(uint hcmsysentry);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmRelease")]
        private static extern int CmReleaseLin64(uint hcmsysentry);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmRelease")]
        private static extern int CmReleaseMac64(uint hcmsysentry);

        /// <summary>
        /// CmCrypt passes pvDest as ref byte: the caller writes ref buffer[offset], and the runtime
        /// passes that element's address while keeping the array pinned. destLength counts bytes
        /// from that element, so with a 64-byte buffer and offset 16 at most 48 may be given. An
        /// empty array cannot be passed this way, since buffer[0] throws IndexOutOfRangeException
        /// before the call. cmCrypt has no length and must match the native layout.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCrypt")]
        private static extern int CmCryptWin32(
            uint hcmse,
            uint ctrl,
            byte[] cmCrypt,
            ref byte pvDest,
            uint destLength);

        /// <summary>
        /// Win64 variant of CmCrypt; the ref byte becomes an 8-byte address.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCrypt")]
        private static extern int CmCryptWin64(
            uint hcmse,
            uint ctrl,
            byte[] cmCrypt,
            ref byte pvDest,
            uint destLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCrypt")]
        private static extern int CmCryptWinARM64(
            uint hcmse,
            uint ctrl,
            byte[] cmCrypt,
            ref byte pvDest,
            uint destLength);

        /// <summary>
        /// 32-bit Linux variant; the ref byte becomes a 4-byte address.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCrypt")]
        private static extern int CmCryptLin32(
            uint hcmse,
            uint ctrl,
            byte[] cmCrypt,
            ref byte pvDest,
            uint destLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCrypt")]
        private static extern int CmCryptLin64(
            uint hcmse,
            uint ctrl,
            byte[] cmCrypt,
            ref byte pvDest,
            uint destLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCrypt")]
        private static extern int CmCryptMac64(
            uint hcmse,
            uint ctrl,
            byte[] cmCrypt,
            ref byte pvDest,
            uint destLength);

        /// <summary>
        /// CmCrypt2 has exactly the shape of CmCrypt, ref byte destination included, so the same
        /// offset and length rule applies; only the entry point differs.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCrypt2")]
        private static extern int CmCrypt2Win32(
            uint hcmse,
            uint ctrl,
            byte[] cmCrypt,
            ref byte pvDest,
            uint destLength);

        /// <summary>
        /// Win64 variant of CmCrypt2.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCrypt2")]
        private static extern int CmCrypt2Win64(
            uint hcmse,
            uint ctrl,
            byte[] cmCrypt,
            ref byte pvDest,
            uint destLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCrypt2")]
        private static extern int CmCrypt2WinARM64(
            uint hcmse,
            uint ctrl,
            byte[] cmCrypt,
            ref byte pvDest,
            uint destLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCrypt2")]
        private static extern int CmCrypt2Lin32(
            uint hcmse,
            uint ctrl,
            byte[] cmCrypt,
            ref byte pvDest,
            uint destLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCrypt2")]
        private static extern int CmCrypt2Lin64(
            uint hcmse,
            uint ctrl,
            byte[] cmCrypt,
            ref byte pvDest,
            uint destLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCrypt2")]
        private static extern int CmCrypt2Mac64(
            uint hcmse,
            uint ctrl,
            byte[] cmCrypt,
            ref byte pvDest,
            uint destLength);

        /// <summary>
        /// CmCalculateDigest takes no uint handle, only input and digest arrays with their lengths,
        /// so it needs no value from CmAccess. The digest array is pinned, so the native code
        /// writes straight into it; digestLength bounds that write and must not exceed
        /// digest.Length.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCalculateDigest")]
        private static extern int CmCalculateDigestWin32(
            byte[] input,
            uint inputLength,
            byte[] digest,
            uint digestLength);

        /// <summary>
        /// Win64 variant of CmCalculateDigest.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCalculateDigest")]
        private static extern int CmCalculateDigestWin64(
            byte[] input,
            uint inputLength,
            byte[] digest,
            uint digestLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCalculateDigest")]
        private static extern int CmCalculateDigestWinARM64(
            byte[] input,
            uint inputLength,
            byte[] digest,
            uint digestLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCalculateDigest")]
        private static extern int CmCalculateDigestLin32(
            byte[] input,
            uint inputLength,
            byte[] digest,
            uint digestLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCalculateDigest")]
        private static extern int CmCalculateDigestLin64(
            byte[] input,
            uint inputLength,
            byte[] digest,
            uint digestLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCalculateDigest")]
        private static extern int CmCalculateDigestMac64(
            byte[] input,
            uint inputLength,
            byte[] digest,
            uint digestLength);

        /// <summary>
        /// CmCalculateSignature takes cmAuth with no length, so its size is fixed by the native
        /// function; signature comes with signatureLength, which must not exceed signature.Length.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCalculateSignature")]
        private static extern int CmCalculateSignatureWin32(
            uint hcmse,
            byte[] cmAuth,
            byte[] signature,
            uint signatureLength);

        /// <summary>
        /// Win64 variant of CmCalculateSignature.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCalculateSignature")]
        private static extern int CmCalculateSignatureWin64(
            uint hcmse,
            byte[] cmAuth,
            byte[] signature,
            uint signatureLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCalculateSignature")]
        private static extern int CmCalculateSignatureWinARM64(
            uint hcmse,
            byte[] cmAuth,
            byte[] signature,
            uint signatureLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCalculateSignature")]
        private static extern int CmCalculateSignatureLin32(
            uint hcmse,
            byte[] cmAuth,
            byte[] signature,
            uint signatureLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCalculateSignature")]
        private static extern int CmCalculateSignatureLin64(
            uint hcmse,
            byte[] cmAuth,
            byte[] signature,
            uint signatureLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCalculateSignature")]
        private static extern int CmCalculateSignatureMac64(
            uint hcmse,
            byte[] cmAuth,
            byte[] signature,
            uint signatureLength);

        /// <summary>
        /// CmCalculateSignature2 adds a uint login between hcmse and cmAuth. Both are uint, so
        /// swapping them compiles and fails only at run time.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCalculateSignature2")]
        private static extern int CmCalculateSignature2Win32(
            uint hcmse,
            uint login,
            byte[] cmAuth,
            byte[] signature,
            uint signatureLength);

        /// <summary>
        /// Win64 variant of CmCalculateSignature2.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCalculateSignature2")]
        private static extern int CmCalculateSignature2Win64(
            uint hcmse,
            uint login,
            byte[] cmAuth,
            byte[] signature,
            uint signatureLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCalculateSignature2")]
        private static extern int CmCalculateSignature2WinARM64(
            uint hcmse,
            uint login,
            byte[] cmAuth,
            byte[] signature,
            uint signatureLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCalculateSignature2")]
        private static extern int CmCalculateSignature2Lin32(
            uint hcmse,
            uint login,
            byte[] cmAuth,
            byte[] signature,
            uint signatureLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCalculateSignature2")]
        private static extern int CmCalculateSignature2Lin64(
            uint hcmse,
            uint login,
            byte[] cmAuth,
            byte[] signature,
            uint signatureLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCalculateSignature2")]
        private static extern int CmCalculateSignature2Mac64(
            uint hcmse,
            uint login,
            byte[] cmAuth,
            byte[] signature,
            uint signatureLength);

        /// <summary>
        /// CmGetPublicKey shares its first three parameters with CmCalculateSignature; pubKeyLength
        /// bounds how much may be written into pubKey.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetPublicKey")]
        private static extern int CmGetPublicKeyWin32(
            uint hcmse,
            byte[] cmAuth,
            byte[] pubKey,
            uint pubKeyLength);

        /// <summary>
        /// Win64 variant of CmGetPublicKey.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetPublicKey")]
        private static extern int CmGetPublicKeyWin64(
            uint hcmse,
            byte[] cmAuth,
            byte[] pubKey,
            uint pubKeyLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetPublicKey")]
        private static extern int CmGetPublicKeyWinARM64(
            uint hcmse,
            byte[] cmAuth,
            byte[] pubKey,
            uint pubKeyLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetPublicKey")]
        private static extern int CmGetPublicKeyLin32(
            uint hcmse,
            byte[] cmAuth,
            byte[] pubKey,
            uint pubKeyLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetPublicKey")]
        private static extern int CmGetPublicKeyLin64(
            uint hcmse,
            byte[] cmAuth,
            byte[] pubKey,
            uint pubKeyLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetPublicKey")]
        private static extern int CmGetPublicKeyMac64(
            uint hcmse,
            byte[] cmAuth,
            byte[] pubKey,
            uint pubKeyLength);

        /// <summary>
        /// CmGetPublicKey2 passes pubKey with no length, so the caller must allocate it at least as
        /// large as the native function writes; no count travels with it.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetPublicKey2")]
        private static extern int CmGetPublicKey2Win32(uint hcmse, uint login, byte[] cmAuth, byte[] pubKey);

        /// <summary>
        /// Win64 variant of CmGetPublicKey2.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetPublicKey2")]
        private static extern int CmGetPublicKey2Win64(uint hcmse, uint login, byte[] cmAuth, byte[] pubKey);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetPublicKey2")]
        private static extern int CmGetPublicKey2WinARM64(uint hcmse, uint login, byte[] cmAuth, byte[] pubKey);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetPublicKey2")]
        private static extern int CmGetPublicKey2Lin32(uint hcmse, uint login, byte[] cmAuth, byte[] pubKey);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetPublicKey2")]
        private static extern int CmGetPublicKey2Lin64(uint hcmse, uint login, byte[] cmAuth, byte[] pubKey);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetPublicKey2")]
        private static extern int CmGetPublicKey2Mac64(uint hcmse, uint login, byte[] cmAuth, byte[] pubKey);

        /// <summary>
        /// CmValidateSignature takes no uint handle: cmAuth, signature and pubKey are all caller
        /// arrays, the last two with lengths that must stay within their arrays.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmValidateSignature")]
        private static extern int CmValidateSignatureWin32(
            byte[] cmAuth,
            byte[] signature,
            uint signatureLength,
            byte[] pubKey,
            uint pubKeyLength);

        /// <summary>
        /// Win64 variant of CmValidateSignature.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmValidateSignature")]
        private static extern int CmValidateSignatureWin64(
            byte[] cmAuth,
            byte[] signature,
            uint signatureLength,
            byte[] pubKey,
            uint pubKeyLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmValidateSignature")]
        private static extern int CmValidateSignatureWinARM64(
            byte[] cmAuth,
            byte[] signature,
            uint signatureLength,
            byte[] pubKey,
            uint pubKeyLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmValidateSignature")]
        private static extern int CmValidateSignatureLin32(
            byte[] cmAuth,
            byte[] signature,
            uint signatureLength,
            byte[] pubKey,
            uint pubKeyLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmValidateSignature")]
        private static extern int CmValidateSignatureLin64(
            byte[] cmAuth,
            byte[] signature,
            uint signatureLength,
            byte[] pubKey,
            uint pubKeyLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmValidateSignature")]
        private static extern int CmValidateSignatureMac64(
            byte[] cmAuth,
            byte[] signature,
            uint signatureLength,
            byte[] pubKey,
            uint pubKeyLength);

        /// <summary>
        /// CmValidateSignature2 sizes only signature; cmAuth2 and pubKey carry no length and must
        /// match the sizes the native function reads.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmValidateSignature2")]
        private static extern int CmValidateSignature2Win32(
            byte[] cmAuth2,
            byte[] signature,
            uint signatureLength,
            byte[] pubKey);

        /// <summary>
        /// Win64 variant of CmValidateSignature2.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmValidateSignature2")]
        private static extern int CmValidateSignature2Win64(
            byte[] cmAuth2,
            byte[] signature,
            uint signatureLength,
            byte[] pubKey);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmValidateSignature2")]
        private static extern int CmValidateSignature2WinARM64(
            byte[] cmAuth2,
            byte[] signature,
            uint signatureLength,
            byte[] pubKey);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmValidateSignature2")]
        private static extern int CmValidateSignature2Lin32(
            byte[] cmAuth2,
            byte[] signature,
            uint signatureLength,
            byte[] pubKey);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmValidateSignature2")]
        private static extern int CmValidateSignature2Lin64(
            byte[] cmAuth2,
            byte[] signature,
            uint signatureLength,
            byte[] pubKey);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmValidateSignature2")]
        private static extern int CmValidateSignature2Mac64(
            byte[] cmAuth2,
            byte[] signature,
            uint signatureLength,
            byte[] pubKey);

        /// <summary>
        /// CmGetVersion takes one uint and returns its whole answer as an int, with no output
        /// buffer.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetVersion")]
        private static extern int CmGetVersionWin32(uint hcmse);

        /// <summary>
        /// Win64 variant of CmGetVersion.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetVersion")]
        private static extern int CmGetVersionWin64(uint hcmse);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetVersion")]
        private static extern int CmGetVersionWinARM64(uint hcmse);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetVersion")]
        private static extern int CmGetVersionLin32(uint hcmse);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetVersion")]
        private static extern int CmGetVersionLin64(uint hcmse);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetVersion")]
        private static extern int CmGetVersionMac64(uint hcmse);

        /// <summary>
        /// CmGetLastErrorText2 returns text as raw bytes in errorText rather than as a marshalled
        /// string, so the caller picks the decoding and must find where the text ends within the
        /// errorTextLength bytes it offered.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetLastErrorText2")]
        private static extern int CmGetLastErrorText2Win32(uint ctrl, byte[] errorText, uint errorTextLength);

        /// <summary>
        /// Win64 variant of CmGetLastErrorText2.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetLastErrorText2")]
        private static extern int CmGetLastErrorText2Win64(uint ctrl, byte[] errorText, uint errorTextLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetLastErrorText2")]
        private static extern int CmGetLastErrorText2WinARM64(uint ctrl, byte[] errorText, uint errorTextLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetLastErrorText2")]
        private static extern int CmGetLastErrorText2Lin32(uint ctrl, byte[] errorText, uint errorTextLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetLastErrorText2")]
        private static extern int CmGetLastErrorText2Lin64(uint ctrl, byte[] errorText, uint errorTextLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetLastErrorText2")]
        private static extern int CmGetLastErrorText2Mac64(uint ctrl, byte[] errorText, uint errorTextLength);

        /// <summary>
        /// CmSetLastErrorCode is the only import with a void return, so a call cannot report
        /// success or failure.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmSetLastErrorCode")]
        private static extern void CmSetLastErrorCodeWin32(int errorCode);

        /// <summary>
        /// Win64 variant of CmSetLastErrorCode.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmSetLastErrorCode")]
        private static extern void CmSetLastErrorCodeWin64(int errorCode);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmSetLastErrorCode")]
        private static extern void CmSetLastErrorCodeWinARM64(int errorCode);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmSetLastErrorCode")]
        private static extern void CmSetLastErrorCodeLin32(int errorCode);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmSetLastErrorCode")]
        private static extern void CmSetLastErrorCodeLin64(int errorCode);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmSetLastErrorCode")]
        private static extern void CmSetLastErrorCodeMac64(int errorCode);

        /// <summary>
        /// CmLoginUvd takes usIndex as a ushort, so an int index must be cast; an unchecked cast
        /// keeps only the low 16 bits, turning 70000 into 4464 (70000 minus 65536). pbPassword goes
        /// as bytes with cbPassword, leaving the text encoding to the caller. Its uint result has
        /// the same type as the Login parameter of the other Uvd imports.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmLoginUvd")]
        private static extern uint CmLoginUvdWin32(
            uint hcmse,
            uint ctrl,
            ushort usIndex,
            byte[] pbPassword,
            uint cbPassword);

        /// <summary>
        /// Win64 variant of CmLoginUvd; the ushort still crosses as a 16-bit value.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLoginUvd")]
        private static extern uint CmLoginUvdWin64(
            uint hcmse,
            uint ctrl,
            ushort usIndex,
            byte[] pbPassword,
            uint cbPassword);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLoginUvd")]
        private static extern uint CmLoginUvdWinARM64(
            uint hcmse,
            uint ctrl,
            ushort usIndex,
            byte[] pbPassword,
            uint cbPassword);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmLoginUvd")]
        private static extern uint CmLoginUvdLin32(
            uint hcmse,
            uint ctrl,
            ushort usIndex,
            byte[] pbPassword,
            uint cbPassword);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLoginUvd")]
        private static extern uint CmLoginUvdLin64(
            uint hcmse,
            uint ctrl,
            ushort usIndex,
            byte[] pbPassword,
            uint cbPassword);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLoginUvd")]
        private static extern uint CmLoginUvdMac64(
            uint hcmse,
            uint ctrl,
            ushort usIndex,
            byte[] pbPassword,
            uint cbPassword);

        /// <summary>
        /// CmLogoutUvd takes only a uint Login, the type CmLoginUvd returns.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmLogoutUvd")]
        private static extern int CmLogoutUvdWin32(uint Login);

        /// <summary>
        /// Win64 variant of CmLogoutUvd.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLogoutUvd")]
        private static extern int CmLogoutUvdWin64(uint Login);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLogoutUvd")]
        private static extern int CmLogoutUvdWinARM64(uint Login);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmLogoutUvd")]
        private static extern int CmLogoutUvdLin32(uint Login);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLogoutUvd")]
        private static extern int CmLogoutUvdLin64(uint Login);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLogoutUvd")]
        private static extern int CmLogoutUvdMac64(uint Login);

        /// <summary>
        /// CmNewSessionUvd has the same signature as CmLogoutUvd under a different entry point, so
        /// the compiler cannot catch one called in place of the other.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmNewSessionUvd")]
        private static extern int CmNewSessionUvdWin32(uint Login);

        /// <summary>
        /// Win64 variant of CmNewSessionUvd.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmNewSessionUvd")]
        private static extern int CmNewSessionUvdWin64(uint Login);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmNewSessionUvd")]
        private static extern int CmNewSessionUvdWinARM64(uint Login);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmNewSessionUvd")]
        private static extern int CmNewSessionUvdLin32(uint Login);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmNewSessionUvd")]
        private static extern int CmNewSessionUvdLin64(uint Login);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmNewSessionUvd")]
        private static extern int CmNewSessionUvdMac64(uint Login);

        /// <summary>
        /// CmReadUvd takes eight parameters: hcmse and ctrl, usIndex as a ushort, then Login,
        /// ibPart and cbPart as uints, then Dest with destLength. Three adjacent uints mean a
        /// misordered call still compiles. Dest is pinned, so the native side writes into it
        /// directly; destLength must not exceed Dest.Length.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmReadUvd")]
        private static extern int CmReadUvdWin32(
            uint hcmse,
            uint ctrl,
            ushort usIndex,
            uint Login,
            uint ibPart,
            uint cbPart,
            byte[] Dest,
            uint destLength);

        /// <summary>
        /// Win64 variant of CmReadUvd.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmReadUvd")]
        private static extern int CmReadUvdWin64(
            uint hcmse,
            uint ctrl,
            ushort usIndex,
            uint Login,
            uint ibPart,
            uint cbPart,
            byte[] Dest,
            uint destLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmReadUvd")]
        private static extern int CmReadUvdWinARM64(
            uint hcmse,
            uint ctrl,
            ushort usIndex,
            uint Login,
            uint ibPart,
            uint cbPart,
            byte[] Dest,
            uint destLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmReadUvd")]
        private static extern int CmReadUvdLin32(
            uint hcmse,
            uint ctrl,
            ushort usIndex,
            uint Login,
            uint ibPart,
            uint cbPart,
            byte[] Dest,
            uint destLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmReadUvd")]
        private static extern int CmReadUvdLin64(
            uint hcmse,
            uint ctrl,
            ushort usIndex,
            uint Login,
            uint ibPart,
            uint cbPart,
            byte[] Dest,
            uint destLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmReadUvd")]
        private static extern int CmReadUvdMac64(
            uint hcmse,
            uint ctrl,
            ushort usIndex,
            uint Login,
            uint ibPart,
            uint cbPart,
            byte[] Dest,
            uint destLength);

        /// <summary>
        /// CmWriteUvd has the same leading parameters as CmReadUvd, then a ushort Subtype and Data
        /// with dataLength. usIndex and Subtype are both ushort, so swapping them compiles;
        /// dataLength must not exceed Data.Length.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmWriteUvd")]
        private static extern int CmWriteUvdWin32(
            uint hcmse,
            uint ctrl,
            ushort usIndex,
            uint Login,
            ushort Subtype,
            byte[] Data,
            uint dataLength);

        /// <summary>
        /// Win64 variant of CmWriteUvd.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmWriteUvd")]
        private static extern int CmWriteUvdWin64(
            uint hcmse,
            uint ctrl,
            ushort usIndex,
            uint Login,
            ushort Subtype,
            byte[] Data,
            uint dataLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmWriteUvd")]
        private static extern int CmWriteUvdWinARM64(
            uint hcmse,
            uint ctrl,
            ushort usIndex,
            uint Login,
            ushort Subtype,
            byte[] Data,
            uint dataLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmWriteUvd")]
        private static extern int CmWriteUvdLin32(
            uint hcmse,
            uint ctrl,
            ushort usIndex,
            uint Login,
            ushort Subtype,
            byte[] Data,
            uint dataLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmWriteUvd")]
        private static extern int CmWriteUvdLin64(
            uint hcmse,
            uint ctrl,
            ushort usIndex,
            uint Login,
            ushort Subtype,
            byte[] Data,
            uint dataLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmWriteUvd")]
        private static extern int CmWriteUvdMac64(
            uint hcmse,
            uint ctrl,
            ushort usIndex,
            uint Login,
            ushort Subtype,
            byte[] Data,
            uint dataLength);

        /// <summary>
        /// CmGetBoxContents2 takes boxInfo with no length, so that array must match a fixed native
        /// layout; boxEntry is bounded by boxEntryLength.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetBoxContents2")]
        private static extern int CmGetBoxContents2Win32(
            uint hcmse,
            uint ctrl,
            uint firmCode,
            byte[] boxInfo,
            byte[] boxEntry,
            uint boxEntryLength);

        /// <summary>
        /// Win64 variant of CmGetBoxContents2.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetBoxContents2")]
        private static extern int CmGetBoxContents2Win64(
            uint hcmse,
            uint ctrl,
            uint firmCode,
            byte[] boxInfo,
            byte[] boxEntry,
            uint boxEntryLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetBoxContents2")]
        private static extern int CmGetBoxContents2WinARM64(
            uint hcmse,
            uint ctrl,
            uint firmCode,
            byte[] boxInfo,
            byte[] boxEntry,
            uint boxEntryLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetBoxContents2")]
        private static extern int CmGetBoxContents2Lin32(
            uint hcmse,
            uint ctrl,
            uint firmCode,
            byte[] boxInfo,
            byte[] boxEntry,
            uint boxEntryLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetBoxContents2")]
        private static extern int CmGetBoxContents2Lin64(
            uint hcmse,
            uint ctrl,
            uint firmCode,
            byte[] boxInfo,
            byte[] boxEntry,
            uint boxEntryLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetBoxContents2")]
        private static extern int CmGetBoxContents2Mac64(
            uint hcmse,
            uint ctrl,
            uint firmCode,
            byte[] boxInfo,
            byte[] boxEntry,
            uint boxEntryLength);

        /// <summary>
        /// CmGetInfo fills one destination buffer whose contents the caller has to interpret;
        /// destLength bounds the write and must not exceed dest.Length.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetInfo")]
        private static extern int CmGetInfoWin32(
            uint hcmse,
            uint ctrl,
            byte[] dest,
            uint destLength);

        /// <summary>
        /// Win64 variant of CmGetInfo.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetInfo")]
        private static extern int CmGetInfoWin64(
            uint hcmse,
            uint ctrl,
            byte[] dest,
            uint destLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetInfo")]
        private static extern int CmGetInfoWinARM64(
            uint hcmse,
            uint ctrl,
            byte[] dest,
            uint destLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetInfo")]
        private static extern int CmGetInfoLin32(
            uint hcmse,
            uint ctrl,
            byte[] dest,
            uint destLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetInfo")]
        private static extern int CmGetInfoLin64(
            uint hcmse,
            uint ctrl,
            byte[] dest,
            uint destLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetInfo")]
        private static extern int CmGetInfoMac64(
            uint hcmse,
            uint ctrl,
            byte[] dest,
            uint destLength);

        /// <summary>
        /// CmGetServers passes numberOfServers as ref int, that is, as a pointer. C# requires the
        /// variable to be assigned before the call, and whatever the native code stores there is
        /// visible after it returns.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetServers")]
        private static extern int CmGetServersWin32(
            uint ctrl,
            byte[] server,
            uint serverLength,
            ref int numberOfServers);

        /// <summary>
        /// Win64 variant of CmGetServers.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetServers")]
        private static extern int CmGetServersWin64(
            uint ctrl,
            byte[] server,
            uint serverLength,
            ref int numberOfServers);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetServers")]
        private static extern int CmGetServersWinARM64(
            uint ctrl,
            byte[] server,
            uint serverLength,
            ref int numberOfServers);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetServers")]
        private static extern int CmGetServersLin32(
            uint ctrl,
            byte[] server,
            uint serverLength,
            ref int numberOfServers);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetServers")]
        private static extern int CmGetServersLin64(
            uint ctrl,
            byte[] server,
            uint serverLength,
            ref int numberOfServers);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetServers")]
        private static extern int CmGetServersMac64(
            uint ctrl,
            byte[] server,
            uint serverLength,
            ref int numberOfServers);

        /// <summary>
        /// CmGetRemoteContext2 takes racFile as a byte array, not a string, so the caller must
        /// encode and terminate any name it holds. firmCodes is a pinned uint array;
        /// firmCodesLength passes through unchanged, and since each element is 4 bytes, an element
        /// count and a byte size differ, with 3 codes taking 12 bytes. The signature does not say
        /// which unit the native side expects.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetRemoteContext2")]
        private static extern int CmGetRemoteContext2Win32(
            uint hcmse,
            uint ctrl,
            byte[] racFile,
            uint[] firmCodes,
            uint firmCodesLength);

        /// <summary>
        /// Win64 variant of CmGetRemoteContext2.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetRemoteContext2")]
        private static extern int CmGetRemoteContext2Win64(
            uint hcmse,
            uint ctrl,
            byte[] racFile,
            uint[] firmCodes,
            uint firmCodesLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetRemoteContext2")]
        private static extern int CmGetRemoteContext2WinARM64(
            uint hcmse,
            uint ctrl,
            byte[] racFile,
            uint[] firmCodes,
            uint firmCodesLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetRemoteContext2")]
        private static extern int CmGetRemoteContext2Lin32(
            uint hcmse,
            uint ctrl,
            byte[] racFile,
            uint[] firmCodes,
            uint firmCodesLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetRemoteContext2")]
        private static extern int CmGetRemoteContext2Lin64(
            uint hcmse,
            uint ctrl,
            byte[] racFile,
            uint[] firmCodes,
            uint firmCodesLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetRemoteContext2")]
        private static extern int CmGetRemoteContext2Mac64(
            uint hcmse,
            uint ctrl,
            byte[] racFile,
            uint[] firmCodes,
            uint firmCodesLength);

        /// <summary>
        /// CmGetRemoteContextBuffer names its first parameter hcmBox instead of hcmse, with the
        /// same uint type. written is ref uint, so it must be assigned before the call, and the
        /// value the native code stores there can be read afterwards alongside memBufferLength.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetRemoteContextBuffer")]
        private static extern int CmGetRemoteContextBufferWin32(
            uint hcmBox,
            uint ctrl,
            uint[] firmCodes,
            uint firmCodesLength,
            byte[] memBuffer,
            uint memBufferLength,
            ref uint written);

        /// <summary>
        /// Win64 variant of CmGetRemoteContextBuffer.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetRemoteContextBuffer")]
        private static extern int CmGetRemoteContextBufferWin64(
            uint hcmBox,
            uint ctrl,
            uint[] firmCodes,
            uint firmCodesLength,
            byte[] memBuffer,
            uint memBufferLength,
            ref uint written);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetRemoteContextBuffer")]
        private static extern int CmGetRemoteContextBufferWinARM64(
            uint hcmBox,
            uint ctrl,
            uint[] firmCodes,
            uint firmCodesLength,
            byte[] memBuffer,
            uint memBufferLength,
            ref uint written);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetRemoteContextBuffer")]
        private static extern int CmGetRemoteContextBufferLin32(
            uint hcmBox,
            uint ctrl,
            uint[] firmCodes,
            uint firmCodesLength,
            byte[] memBuffer,
            uint memBufferLength,
            ref uint written);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetRemoteContextBuffer")]
        private static extern int CmGetRemoteContextBufferLin64(
            uint hcmBox,
            uint ctrl,
            uint[] firmCodes,
            uint firmCodesLength,
            byte[] memBuffer,
            uint memBufferLength,
            ref uint written);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetRemoteContextBuffer")]
        private static extern int CmGetRemoteContextBufferMac64(
            uint hcmBox,
            uint ctrl,
            uint[] firmCodes,
            uint firmCodesLength,
            byte[] memBuffer,
            uint memBufferLength,
            ref uint written);

        /// <summary>
        /// CmExecuteRemoteUpdate takes nine parameters: three array-and-length pairs (memBuffer,
        /// cmFasSelect, cmFasResult) and a ref uint count. Each length must not exceed its array,
        /// and the count is read and written through a pointer.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmExecuteRemoteUpdate")]
        private static extern int CmExecuteRemoteUpdateWin32(
            uint hcmse,
            uint ctrl,
            byte[] memBuffer,
            uint memBufferLength,
            byte[] cmFasSelect,
            uint cmFasSelectLength,
            byte[] cmFasResult,
            uint cmFasResultLength,
            ref uint cmFasResultCount);

        /// <summary>
        /// Win64 variant of CmExecuteRemoteUpdate.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmExecuteRemoteUpdate")]
        private static extern int CmExecuteRemoteUpdateWin64(
            uint hcmse,
            uint ctrl,
            byte[] memBuffer,
            uint memBufferLength,
            byte[] cmFasSelect,
            uint cmFasSelectLength,
            byte[] cmFasResult,
            uint cmFasResultLength,
            ref uint cmFasResultCount);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmExecuteRemoteUpdate")]
        private static extern int CmExecuteRemoteUpdateWinARM64(
            uint hcmse,
            uint ctrl,
            byte[] memBuffer,
            uint memBufferLength,
            byte[] cmFasSelect,
            uint cmFasSelectLength,
            byte[] cmFasResult,
            uint cmFasResultLength,
            ref uint cmFasResultCount);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmExecuteRemoteUpdate")]
        private static extern int CmExecuteRemoteUpdateLin32(
            uint hcmse,
            uint ctrl,
            byte[] memBuffer,
            uint memBufferLength,
            byte[] cmFasSelect,
            uint cmFasSelectLength,
            byte[] cmFasResult,
            uint cmFasResultLength,
            ref uint cmFasResultCount);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmExecuteRemoteUpdate")]
        private static extern int CmExecuteRemoteUpdateLin64(
            uint hcmse,
            uint ctrl,
            byte[] memBuffer,
            uint memBufferLength,
            byte[] cmFasSelect,
            uint cmFasSelectLength,
            byte[] cmFasResult,
            uint cmFasResultLength,
            ref uint cmFasResultCount);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmExecuteRemoteUpdate")]
        private static extern int CmExecuteRemoteUpdateMac64(
            uint hcmse,
            uint ctrl,
            byte[] memBuffer,
            uint memBufferLength,
            byte[] cmFasSelect,
            uint cmFasSelectLength,
            byte[] cmFasResult,
            uint cmFasResultLength,
            ref uint cmFasResultCount);

        /// <summary>
        /// CmActLicenseControl has a request-and-reply shape: data with dataLength going in,
        /// returnData with returnDataLength as a second buffer; CmCloudContainerControl has the
        /// same shape.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmActLicenseControl")]
        private static extern int CmActLicenseControlWin32(
            uint hcmse,
            uint ctrl,
            byte[] data,
            uint dataLength,
            byte[] returnData,
            uint returnDataLength);

        /// <summary>
        /// Win64 variant of CmActLicenseControl.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmActLicenseControl")]
        private static extern int CmActLicenseControlWin64(
            uint hcmse,
            uint ctrl,
            byte[] data,
            uint dataLength,
            byte[] returnData,
            uint returnDataLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmActLicenseControl")]
        private static extern int CmActLicenseControlWinARM64(
            uint hcmse,
            uint ctrl,
            byte[] data,
            uint dataLength,
            byte[] returnData,
            uint returnDataLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmActLicenseControl")]
        private static extern int CmActLicenseControlLin32(
            uint hcmse,
            uint ctrl,
            byte[] data,
            uint dataLength,
            byte[] returnData,
            uint returnDataLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmActLicenseControl")]
        private static extern int CmActLicenseControlLin64(
            uint hcmse,
            uint ctrl,
            byte[] data,
            uint dataLength,
            byte[] returnData,
            uint returnDataLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmActLicenseControl")]
        private static extern int CmActLicenseControlMac64(
            uint hcmse,
            uint ctrl,
            byte[] data,
            uint dataLength,
            byte[] returnData,
            uint returnDataLength);

        /// <summary>
        /// CmLtCreateContext takes cmltRequest with no length; contextForPull and context each come
        /// with a length that must stay within the array.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtCreateContext")]
        private static extern int CmLtCreateContextWin32(
            uint hcmse,
            uint ctrl,
            byte[] cmltRequest,
            byte[] contextForPull,
            uint contextForPullLength,
            byte[] context,
            uint contextLength);

        /// <summary>
        /// Win64 variant of CmLtCreateContext.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtCreateContext")]
        private static extern int CmLtCreateContextWin64(
            uint hcmse,
            uint ctrl,
            byte[] cmltRequest,
            byte[] contextForPull,
            uint contextForPullLength,
            byte[] context,
            uint contextLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtCreateContext")]
        private static extern int CmLtCreateContextWinARM64(
            uint hcmse,
            uint ctrl,
            byte[] cmltRequest,
            byte[] contextForPull,
            uint contextForPullLength,
            byte[] context,
            uint contextLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtCreateContext")]
        private static extern int CmLtCreateContextLin32(
            uint hcmse,
            uint ctrl,
            byte[] cmltRequest,
            byte[] contextForPull,
            uint contextForPullLength,
            byte[] context,
            uint contextLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtCreateContext")]
        private static extern int CmLtCreateContextLin64(
            uint hcmse,
            uint ctrl,
            byte[] cmltRequest,
            byte[] contextForPull,
            uint contextForPullLength,
            byte[] context,
            uint contextLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtCreateContext")]
        private static extern int CmLtCreateContextMac64(
            uint hcmse,
            uint ctrl,
            byte[] cmltRequest,
            byte[] contextForPull,
            uint contextForPullLength,
            byte[] context,
            uint contextLength);

        /// <summary>
        /// CmLtDoTransfer leaves cmltTransfer unsized and sizes request and update; both of those
        /// are pinned, so native writes land in the caller's arrays.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtDoTransfer")]
        private static extern int CmLtDoTransferWin32(
            uint hcmse,
            uint ctrl,
            byte[] cmltTransfer,
            byte[] request,
            uint requestLength,
            byte[] update,
            uint updateLength);

        /// <summary>
        /// Win64 variant of CmLtDoTransfer.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtDoTransfer")]
        private static extern int CmLtDoTransferWin64(
            uint hcmse,
            uint ctrl,
            byte[] cmltTransfer,
            byte[] request,
            uint requestLength,
            byte[] update,
            uint updateLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtDoTransfer")]
        private static extern int CmLtDoTransferWinARM64(
            uint hcmse,
            uint ctrl,
            byte[] cmltTransfer,
            byte[] request,
            uint requestLength,
            byte[] update,
            uint updateLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtDoTransfer")]
        private static extern int CmLtDoTransferLin32(
            uint hcmse,
            uint ctrl,
            byte[] cmltTransfer,
            byte[] request,
            uint requestLength,
            byte[] update,
            uint updateLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtDoTransfer")]
        private static extern int CmLtDoTransferLin64(
            uint hcmse,
            uint ctrl,
            byte[] cmltTransfer,
            byte[] request,
            uint requestLength,
            byte[] update,
            uint updateLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtDoTransfer")]
        private static extern int CmLtDoTransferMac64(
            uint hcmse,
            uint ctrl,
            byte[] cmltTransfer,
            byte[] request,
            uint requestLength,
            byte[] update,
            uint updateLength);

        /// <summary>
        /// CmLtImportUpdate takes update and updateLength with the same names and types as in
        /// CmLtDoTransfer, so an array from there fits here unchanged.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtImportUpdate")]
        private static extern int CmLtImportUpdateWin32(
            uint hcmse,
            uint ctrl,
            byte[] update,
            uint updateLength);

        /// <summary>
        /// Win64 variant of CmLtImportUpdate.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtImportUpdate")]
        private static extern int CmLtImportUpdateWin64(
            uint hcmse,
            uint ctrl,
            byte[] update,
            uint updateLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtImportUpdate")]
        private static extern int CmLtImportUpdateWinARM64(
            uint hcmse,
            uint ctrl,
            byte[] update,
            uint updateLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtImportUpdate")]
        private static extern int CmLtImportUpdateLin32(
            uint hcmse,
            uint ctrl,
            byte[] update,
            uint updateLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtImportUpdate")]
        private static extern int CmLtImportUpdateLin64(
            uint hcmse,
            uint ctrl,
            byte[] update,
            uint updateLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtImportUpdate")]
        private static extern int CmLtImportUpdateMac64(
            uint hcmse,
            uint ctrl,
            byte[] update,
            uint updateLength);

        /// <summary>
        /// CmLtCreateReceipt writes into receipt, bounded by receiptLength; CmLtConfirmTransfer
        /// takes a receipt with the same types.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtCreateReceipt")]
        private static extern int CmLtCreateReceiptWin32(
            uint hcmse,
            uint ctrl,
            byte[] cmltRequest,
            byte[] receipt,
            uint receiptLength);

        /// <summary>
        /// Win64 variant of CmLtCreateReceipt.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtCreateReceipt")]
        private static extern int CmLtCreateReceiptWin64(
            uint hcmse,
            uint ctrl,
            byte[] cmltRequest,
            byte[] receipt,
            uint receiptLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtCreateReceipt")]
        private static extern int CmLtCreateReceiptWinARM64(
            uint hcmse,
            uint ctrl,
            byte[] cmltRequest,
            byte[] receipt,
            uint receiptLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtCreateReceipt")]
        private static extern int CmLtCreateReceiptLin32(
            uint hcmse,
            uint ctrl,
            byte[] cmltRequest,
            byte[] receipt,
            uint receiptLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtCreateReceipt")]
        private static extern int CmLtCreateReceiptLin64(
            uint hcmse,
            uint ctrl,
            byte[] cmltRequest,
            byte[] receipt,
            uint receiptLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtCreateReceipt")]
        private static extern int CmLtCreateReceiptMac64(
            uint hcmse,
            uint ctrl,
            byte[] cmltRequest,
            byte[] receipt,
            uint receiptLength);

        /// <summary>
        /// CmLtConfirmTransfer takes a receipt array with its length.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtConfirmTransfer")]
        private static extern int CmLtConfirmTransferWin32(
            uint hcmse,
            uint ctrl,
            byte[] receipt,
            uint receiptLength);

        /// <summary>
        /// Win64 variant of CmLtConfirmTransfer.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtConfirmTransfer")]
        private static extern int CmLtConfirmTransferWin64(
            uint hcmse,
            uint ctrl,
            byte[] receipt,
            uint receiptLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtConfirmTransfer")]
        private static extern int CmLtConfirmTransferWinARM64(
            uint hcmse,
            uint ctrl,
            byte[] receipt,
            uint receiptLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtConfirmTransfer")]
        private static extern int CmLtConfirmTransferLin32(
            uint hcmse,
            uint ctrl,
            byte[] receipt,
            uint receiptLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtConfirmTransfer")]
        private static extern int CmLtConfirmTransferLin64(
            uint hcmse,
            uint ctrl,
            byte[] receipt,
            uint receiptLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtConfirmTransfer")]
        private static extern int CmLtConfirmTransferMac64(
            uint hcmse,
            uint ctrl,
            byte[] receipt,
            uint receiptLength);

        /// <summary>
        /// CmLtCleanup takes only two uints and no buffer.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtCleanup")]
        private static extern int CmLtCleanupWin32(uint hcmse, uint ctrl);

        /// <summary>
        /// Win64 variant of CmLtCleanup.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtCleanup")]
        private static extern int CmLtCleanupWin64(uint hcmse, uint ctrl);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtCleanup")]
        private static extern int CmLtCleanupWinARM64(uint hcmse, uint ctrl);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtCleanup")]
        private static extern int CmLtCleanupLin32(uint hcmse, uint ctrl);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtCleanup")]
        private static extern int CmLtCleanupLin64(uint hcmse, uint ctrl);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtCleanup")]
        private static extern int CmLtCleanupMac64(uint hcmse, uint ctrl);

        /// <summary>
        /// CmLtLiveTransfer takes two handles, hcmseFrom then hcmseTo. Both are uint, so swapping
        /// them compiles and is not caught until run time.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtLiveTransfer")]
        private static extern int CmLtLiveTransferWin32(uint hcmseFrom, uint hcmseTo, uint ctrl, byte[] cmltTransfer);

        /// <summary>
        /// Win64 variant of CmLtLiveTransfer.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtLiveTransfer")]
        private static extern int CmLtLiveTransferWin64(uint hcmseFrom, uint hcmseTo, uint ctrl, byte[] cmltTransfer);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtLiveTransfer")]
        private static extern int CmLtLiveTransferWinARM64(uint hcmseFrom, uint hcmseTo, uint ctrl, byte[] cmltTransfer);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtLiveTransfer")]
        private static extern int CmLtLiveTransferLin32(uint hcmseFrom, uint hcmseTo, uint ctrl, byte[] cmltTransfer);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtLiveTransfer")]
        private static extern int CmLtLiveTransferLin64(uint hcmseFrom, uint hcmseTo, uint ctrl, byte[] cmltTransfer);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmLtLiveTransfer")]
        private static extern int CmLtLiveTransferMac64(uint hcmseFrom, uint hcmseTo, uint ctrl, byte[] cmltTransfer);

        /// <summary>
        /// CmBorrow passes server as an unsized byte array; no string marshalling applies, so the
        /// caller must encode any text it puts there.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmBorrow")]
        private static extern int CmBorrowWin32(uint hcmse, uint ctrl, byte[] server);

        /// <summary>
        /// Win64 variant of CmBorrow.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmBorrow")]
        private static extern int CmBorrowWin64(uint hcmse, uint ctrl, byte[] server);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmBorrow")]
        private static extern int CmBorrowWinARM64(uint hcmse, uint ctrl, byte[] server);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmBorrow")]
        private static extern int CmBorrowLin32(uint hcmse, uint ctrl, byte[] server);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmBorrow")]
        private static extern int CmBorrowLin64(uint hcmse, uint ctrl, byte[] server);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmBorrow")]
        private static extern int CmBorrowMac64(uint hcmse, uint ctrl, byte[] server);

        /// <summary>
        /// CmCryptSim uses the same ref byte destination as CmCrypt: dest names one array element,
        /// and destLength counts bytes from it and must not run past the array's end.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCryptSim")]
        private static extern int CmCryptSimWin32(uint hcmse, uint ctrl, byte[] cmCryptSim, ref byte dest,
            uint destLength);

        /// <summary>
        /// Win64 variant of CmCryptSim.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCryptSim")]
        private static extern int CmCryptSimWin64(uint hcmse, uint ctrl, byte[] cmCryptSim, ref byte dest,
            uint destLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCryptSim")]
        private static extern int CmCryptSimWinARM64(uint hcmse, uint ctrl, byte[] cmCryptSim, ref byte dest,
            uint destLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCryptSim")]
        private static extern int CmCryptSimLin32(uint hcmse, uint ctrl, byte[] cmCryptSim, ref byte dest,
            uint destLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCryptSim")]
        private static extern int CmCryptSimLin64(uint hcmse, uint ctrl, byte[] cmCryptSim, ref byte dest,
            uint destLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCryptSim")]
        private static extern int CmCryptSimMac64(uint hcmse, uint ctrl, byte[] cmCryptSim, ref byte dest,
            uint destLength);

        /// <summary>
        /// CmCryptSim2 has the same shape as CmCryptSim; only the entry point differs.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCryptSim2")]
        private static extern int CmCryptSim2Win32(uint hcmse, uint ctrl, byte[] cmCryptSim, ref byte dest,
            uint destLength);

        /// <summary>
        /// Win64 variant of CmCryptSim2.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCryptSim2")]
        private static extern int CmCryptSim2Win64(uint hcmse, uint ctrl, byte[] cmCryptSim, ref byte dest,
            uint destLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCryptSim2")]
        private static extern int CmCryptSim2WinARM64(uint hcmse, uint ctrl, byte[] cmCryptSim, ref byte dest,
            uint destLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCryptSim2")]
        private static extern int CmCryptSim2Lin32(uint hcmse, uint ctrl, byte[] cmCryptSim, ref byte dest,
            uint destLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCryptSim2")]
        private static extern int CmCryptSim2Lin64(uint hcmse, uint ctrl, byte[] cmCryptSim, ref byte dest,
            uint destLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCryptSim2")]
        private static extern int CmCryptSim2Mac64(uint hcmse, uint ctrl, byte[] cmCryptSim, ref byte dest,
            uint destLength);

        /// <summary>
        /// CmReserveFirmItem has no ctrl parameter: hcmse and firmCode are adjacent uints, followed
        /// by the unsized cmReserveFi array.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmReserveFirmItem")]
        private static extern int CmReserveFirmItemWin32(uint hcmse, uint firmCode, byte[] cmReserveFi);

        /// <summary>
        /// Win64 variant of CmReserveFirmItem.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmReserveFirmItem")]
        private static extern int CmReserveFirmItemWin64(uint hcmse, uint firmCode, byte[] cmReserveFi);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmReserveFirmItem")]
        private static extern int CmReserveFirmItemWinARM64(uint hcmse, uint firmCode, byte[] cmReserveFi);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmReserveFirmItem")]
        private static extern int CmReserveFirmItemLin32(uint hcmse, uint firmCode, byte[] cmReserveFi);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmReserveFirmItem")]
        private static extern int CmReserveFirmItemLin64(uint hcmse, uint firmCode, byte[] cmReserveFi);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmReserveFirmItem")]
        private static extern int CmReserveFirmItemMac64(uint hcmse, uint firmCode, byte[] cmReserveFi);

        /// <summary>
        /// CmCreateProductItemOption passes pio with pioLength, which must not exceed pio.Length.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCreateProductItemOption")]
        private static extern int CmCreateProductItemOptionWin32(uint hcmse, uint ctrl, byte[] pio, uint pioLength);

        /// <summary>
        /// Win64 variant of CmCreateProductItemOption.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCreateProductItemOption")]
        private static extern int CmCreateProductItemOptionWin64(uint hcmse, uint ctrl, byte[] pio, uint pioLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCreateProductItemOption")]
        private static extern int CmCreateProductItemOptionWinARM64(uint hcmse, uint ctrl, byte[] pio, uint pioLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCreateProductItemOption")]
        private static extern int CmCreateProductItemOptionLin32(uint hcmse, uint ctrl, byte[] pio, uint pioLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCreateProductItemOption")]
        private static extern int CmCreateProductItemOptionLin64(uint hcmse, uint ctrl, byte[] pio, uint pioLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCreateProductItemOption")]
        private static extern int CmCreateProductItemOptionMac64(uint hcmse, uint ctrl, byte[] pio, uint pioLength);

        /// <summary>
        /// CmCreateSequence leaves cmCreateItem unsized and sizes ctrlData.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCreateSequence")]
        private static extern int CmCreateSequenceWin32(uint hcmse, uint ctrl, byte[] cmCreateItem, byte[] ctrlData,
            uint ctrlDataLength);

        /// <summary>
        /// Win64 variant of CmCreateSequence.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCreateSequence")]
        private static extern int CmCreateSequenceWin64(uint hcmse, uint ctrl, byte[] cmCreateItem, byte[] ctrlData,
            uint ctrlDataLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCreateSequence")]
        private static extern int CmCreateSequenceWinARM64(uint hcmse, uint ctrl, byte[] cmCreateItem, byte[] ctrlData,
            uint ctrlDataLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCreateSequence")]
        private static extern int CmCreateSequenceLin32(uint hcmse, uint ctrl, byte[] cmCreateItem, byte[] ctrlData,
            uint ctrlDataLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCreateSequence")]
        private static extern int CmCreateSequenceLin64(uint hcmse, uint ctrl, byte[] cmCreateItem, byte[] ctrlData,
            uint ctrlDataLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCreateSequence")]
        private static extern int CmCreateSequenceMac64(uint hcmse, uint ctrl, byte[] cmCreateItem, byte[] ctrlData,
            uint ctrlDataLength);

        /// <summary>
        /// CmProgram takes two sized arrays, ctrlData and verify, each bounded by its own length.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmProgram")]
        private static extern int CmProgramWin32(uint hcmse, uint ctrl, byte[] ctrlData, uint ctrlDataLength,
            byte[] verify, uint verifyLength);

        /// <summary>
        /// Win64 variant of CmProgram.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmProgram")]
        private static extern int CmProgramWin64(uint hcmse, uint ctrl, byte[] ctrlData, uint ctrlDataLength,
            byte[] verify, uint verifyLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmProgram")]
        private static extern int CmProgramWinARM64(uint hcmse, uint ctrl, byte[] ctrlData, uint ctrlDataLength,
            byte[] verify, uint verifyLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmProgram")]
        private static extern int CmProgramLin32(uint hcmse, uint ctrl, byte[] ctrlData, uint ctrlDataLength,
            byte[] verify, uint verifyLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmProgram")]
        private static extern int CmProgramLin64(uint hcmse, uint ctrl, byte[] ctrlData, uint ctrlDataLength,
            byte[] verify, uint verifyLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmProgram")]
        private static extern int CmProgramMac64(uint hcmse, uint ctrl, byte[] ctrlData, uint ctrlDataLength,
            byte[] verify, uint verifyLength);

        /// <summary>
        /// CmValidateEntry leaves boxInfo unsized, as CmGetBoxContents2 does, and sizes validate
        /// with validateLength.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmValidateEntry")]
        private static extern int CmValidateEntryWin32(uint hcmse, uint ctrl, byte[] boxInfo, byte[] validate,
            uint validateLength);

        /// <summary>
        /// Win64 variant of CmValidateEntry.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmValidateEntry")]
        private static extern int CmValidateEntryWin64(uint hcmse, uint ctrl, byte[] boxInfo, byte[] validate,
            uint validateLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmValidateEntry")]
        private static extern int CmValidateEntryWinARM64(uint hcmse, uint ctrl, byte[] boxInfo, byte[] validate,
            uint validateLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmValidateEntry")]
        private static extern int CmValidateEntryLin32(uint hcmse, uint ctrl, byte[] boxInfo, byte[] validate,
            uint validateLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmValidateEntry")]
        private static extern int CmValidateEntryLin64(uint hcmse, uint ctrl, byte[] boxInfo, byte[] validate,
            uint validateLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmValidateEntry")]
        private static extern int CmValidateEntryMac64(uint hcmse, uint ctrl, byte[] boxInfo, byte[] validate,
            uint validateLength);

        /// <summary>
        /// CmValidateEntry2 is CmValidateEntry plus a trailing unsized cmSignedListKeyInfo array;
        /// passing null for it sends a null pointer.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmValidateEntry2")]
        private static extern int CmValidateEntry2Win32(uint hcmse, uint ctrl, byte[] boxInfo, byte[] validate,
            uint validateLength, byte[] cmSignedListKeyInfo);

        /// <summary>
        /// Win64 variant of CmValidateEntry2.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmValidateEntry2")]
        private static extern int CmValidateEntry2Win64(uint hcmse, uint ctrl, byte[] boxInfo, byte[] validate,
            uint validateLength, byte[] cmSignedListKeyInfo);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmValidateEntry2")]
        private static extern int CmValidateEntry2WinARM64(uint hcmse, uint ctrl, byte[] boxInfo, byte[] validate,
            uint validateLength, byte[] cmSignedListKeyInfo);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmValidateEntry2")]
        private static extern int CmValidateEntry2Lin32(uint hcmse, uint ctrl, byte[] boxInfo, byte[] validate,
            uint validateLength, byte[] cmSignedListKeyInfo);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmValidateEntry2")]
        private static extern int CmValidateEntry2Lin64(uint hcmse, uint ctrl, byte[] boxInfo, byte[] validate,
            uint validateLength, byte[] cmSignedListKeyInfo);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmValidateEntry2")]
        private static extern int CmValidateEntry2Mac64(uint hcmse, uint ctrl, byte[] boxInfo, byte[] validate,
            uint validateLength, byte[] cmSignedListKeyInfo);

        /// <summary>
        /// CmEnablingWriteApplicationKey sends ctrlData with ctrlDataLength.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmEnablingWriteApplicationKey")]
        private static extern int CmEnablingWriteApplicationKeyWin32(uint hcmse, uint ctrl, byte[] ctrlData,
            uint ctrlDataLength);

        /// <summary>
        /// Win64 variant of CmEnablingWriteApplicationKey.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmEnablingWriteApplicationKey")]
        private static extern int CmEnablingWriteApplicationKeyWin64(uint hcmse, uint ctrl, byte[] ctrlData,
            uint ctrlDataLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmEnablingWriteApplicationKey")]
        private static extern int CmEnablingWriteApplicationKeyWinARM64(uint hcmse, uint ctrl, byte[] ctrlData,
            uint ctrlDataLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmEnablingWriteApplicationKey")]
        private static extern int CmEnablingWriteApplicationKeyLin32(uint hcmse, uint ctrl, byte[] ctrlData,
            uint ctrlDataLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmEnablingWriteApplicationKey")]
        private static extern int CmEnablingWriteApplicationKeyLin64(uint hcmse, uint ctrl, byte[] ctrlData,
            uint ctrlDataLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmEnablingWriteApplicationKey")]
        private static extern int CmEnablingWriteApplicationKeyMac64(uint hcmse, uint ctrl, byte[] ctrlData,
            uint ctrlDataLength);

        /// <summary>
        /// CmEnablingGetApplicationContext takes a uint and an unsized cmAppContext array. The same
        /// parameter name and type recur in CmEnablingGetChallenge and CmEnablingSendResponse, so
        /// one array can be passed to all three.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmEnablingGetApplicationContext")]
        private static extern int CmEnablingGetApplicationContextWin32(uint hcmse, byte[] cmAppContext);

        /// <summary>
        /// Win64 variant of CmEnablingGetApplicationContext.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmEnablingGetApplicationContext")]
        private static extern int CmEnablingGetApplicationContextWin64(uint hcmse, byte[] cmAppContext);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmEnablingGetApplicationContext")]
        private static extern int CmEnablingGetApplicationContextWinARM64(uint hcmse, byte[] cmAppContext);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmEnablingGetApplicationContext")]
        private static extern int CmEnablingGetApplicationContextLin32(uint hcmse, byte[] cmAppContext);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmEnablingGetApplicationContext")]
        private static extern int CmEnablingGetApplicationContextLin64(uint hcmse, byte[] cmAppContext);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmEnablingGetApplicationContext")]
        private static extern int CmEnablingGetApplicationContextMac64(uint hcmse, byte[] cmAppContext);

        /// <summary>
        /// CmEnablingGetChallenge takes cmAppContext unsized and challenge bounded by
        /// challengeLength.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmEnablingGetChallenge")]
        private static extern int CmEnablingGetChallengeWin32(uint hcmse, byte[] cmAppContext, byte[] challenge,
            uint challengeLength);

        /// <summary>
        /// Win64 variant of CmEnablingGetChallenge.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmEnablingGetChallenge")]
        private static extern int CmEnablingGetChallengeWin64(uint hcmse, byte[] cmAppContext, byte[] challenge,
            uint challengeLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmEnablingGetChallenge")]
        private static extern int CmEnablingGetChallengeWinARM64(uint hcmse, byte[] cmAppContext, byte[] challenge,
            uint challengeLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmEnablingGetChallenge")]
        private static extern int CmEnablingGetChallengeLin32(uint hcmse, byte[] cmAppContext, byte[] challenge,
            uint challengeLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmEnablingGetChallenge")]
        private static extern int CmEnablingGetChallengeLin64(uint hcmse, byte[] cmAppContext, byte[] challenge,
            uint challengeLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmEnablingGetChallenge")]
        private static extern int CmEnablingGetChallengeMac64(uint hcmse, byte[] cmAppContext, byte[] challenge,
            uint challengeLength);

        /// <summary>
        /// CmEnablingSendResponse has the same parameter types as CmEnablingGetChallenge, with
        /// response and responseLength in place of challenge.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmEnablingSendResponse")]
        private static extern int CmEnablingSendResponseWin32(uint hcmse, byte[] cmAppContext, byte[] response,
            uint responseLength);

        /// <summary>
        /// Win64 variant of CmEnablingSendResponse.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmEnablingSendResponse")]
        private static extern int CmEnablingSendResponseWin64(uint hcmse, byte[] cmAppContext, byte[] response,
            uint responseLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmEnablingSendResponse")]
        private static extern int CmEnablingSendResponseWinARM64(uint hcmse, byte[] cmAppContext, byte[] response,
            uint responseLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmEnablingSendResponse")]
        private static extern int CmEnablingSendResponseLin32(uint hcmse, byte[] cmAppContext, byte[] response,
            uint responseLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmEnablingSendResponse")]
        private static extern int CmEnablingSendResponseLin64(uint hcmse, byte[] cmAppContext, byte[] response,
            uint responseLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmEnablingSendResponse")]
        private static extern int CmEnablingSendResponseMac64(uint hcmse, byte[] cmAppContext, byte[] response,
            uint responseLength);

        /// <summary>
        /// CmReadProfilingEntry passes entryName as bytes, so the caller encodes the name; value is
        /// bounded by valueLength.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmReadProfilingEntry")]
        private static extern int CmReadProfilingEntryWin32(uint hcmse, uint ctrl, byte[] entryName, byte[] value,
            uint valueLength);

        /// <summary>
        /// Win64 variant of CmReadProfilingEntry.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmReadProfilingEntry")]
        private static extern int CmReadProfilingEntryWin64(uint hcmse, uint ctrl, byte[] entryName, byte[] value,
            uint valueLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmReadProfilingEntry")]
        private static extern int CmReadProfilingEntryWinARM64(uint hcmse, uint ctrl, byte[] entryName, byte[] value,
            uint valueLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmReadProfilingEntry")]
        private static extern int CmReadProfilingEntryLin32(uint hcmse, uint ctrl, byte[] entryName, byte[] value,
            uint valueLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmReadProfilingEntry")]
        private static extern int CmReadProfilingEntryLin64(uint hcmse, uint ctrl, byte[] entryName, byte[] value,
            uint valueLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmReadProfilingEntry")]
        private static extern int CmReadProfilingEntryMac64(uint hcmse, uint ctrl, byte[] entryName, byte[] value,
            uint valueLength);

        /// <summary>
        /// CmCheckBox takes only a uint and returns an int.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCheckBox")]
        private static extern int CmCheckBoxWin32(uint hcmse);

        /// <summary>
        /// Win64 variant of CmCheckBox.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCheckBox")]
        private static extern int CmCheckBoxWin64(uint hcmse);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCheckBox")]
        private static extern int CmCheckBoxWinARM64(uint hcmse);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCheckBox")]
        private static extern int CmCheckBoxLin32(uint hcmse);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCheckBox")]
        private static extern int CmCheckBoxLin64(uint hcmse);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCheckBox")]
        private static extern int CmCheckBoxMac64(uint hcmse);

        /// <summary>
        /// CmCalculatePioCoreKey leaves cmPioCK unsized; pioCK is bounded by pioCKLength.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCalculatePioCoreKey")]
        private static extern int CmCalculatePioCoreKeyWin32(
            uint hcmse,
            byte[] cmPioCK,
            byte[] pioCK,
            uint pioCKLength);

        /// <summary>
        /// Win64 variant of CmCalculatePioCoreKey.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCalculatePioCoreKey")]
        private static extern int CmCalculatePioCoreKeyWin64(
            uint hcmse,
            byte[] cmPioCK,
            byte[] pioCK,
            uint pioCKLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCalculatePioCoreKey")]
        private static extern int CmCalculatePioCoreKeyWinARM64(
            uint hcmse,
            byte[] cmPioCK,
            byte[] pioCK,
            uint pioCKLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCalculatePioCoreKey")]
        private static extern int CmCalculatePioCoreKeyLin32(
            uint hcmse,
            byte[] cmPioCK,
            byte[] pioCK,
            uint pioCKLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCalculatePioCoreKey")]
        private static extern int CmCalculatePioCoreKeyLin64(
            uint hcmse,
            byte[] cmPioCK,
            byte[] pioCK,
            uint pioCKLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCalculatePioCoreKey")]
        private static extern int CmCalculatePioCoreKeyMac64(
            uint hcmse,
            byte[] cmPioCK,
            byte[] pioCK,
            uint pioCKLength);

        /// <summary>
        /// CmGetSecureData passes both arrays without lengths, so each must match a size fixed by
        /// the native function.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetSecureData")]
        private static extern int CmGetSecureDataWin32(
            uint hcmse,
            byte[] cmSecureData,
            byte[] cmEntryData);

        /// <summary>
        /// Win64 variant of CmGetSecureData.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetSecureData")]
        private static extern int CmGetSecureDataWin64(
            uint hcmse,
            byte[] cmSecureData,
            byte[] cmEntryData);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetSecureData")]
        private static extern int CmGetSecureDataWinARM64(
            uint hcmse,
            byte[] cmSecureData,
            byte[] cmEntryData);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetSecureData")]
        private static extern int CmGetSecureDataLin32(
            uint hcmse,
            byte[] cmSecureData,
            byte[] cmEntryData);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetSecureData")]
        private static extern int CmGetSecureDataLin64(
            uint hcmse,
            byte[] cmSecureData,
            byte[] cmEntryData);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetSecureData")]
        private static extern int CmGetSecureDataMac64(
            uint hcmse,
            byte[] cmSecureData,
            byte[] cmEntryData);

        /// <summary>
        /// CmGetPioDataKey takes no uint handle: the destination pair comes first, followed by
        /// pioCk and pioEk with their lengths.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetPioDataKey")]
        private static extern int CmGetPioDataKeyWin32(
            byte[] piodkDest,
            uint piodkDestLength,
            byte[] pioCk,
            uint pioCkLength,
            byte[] pioEk,
            uint pioEkLength);

        /// <summary>
        /// Win64 variant of CmGetPioDataKey.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetPioDataKey")]
        private static extern int CmGetPioDataKeyWin64(
            byte[] piodkDest,
            uint piodkDestLength,
            byte[] pioCk,
            uint pioCkLength,
            byte[] pioEk,
            uint pioEkLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetPioDataKey")]
        private static extern int CmGetPioDataKeyWinARM64(
            byte[] piodkDest,
            uint piodkDestLength,
            byte[] pioCk,
            uint pioCkLength,
            byte[] pioEk,
            uint pioEkLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetPioDataKey")]
        private static extern int CmGetPioDataKeyLin32(
            byte[] piodkDest,
            uint piodkDestLength,
            byte[] pioCk,
            uint pioCkLength,
            byte[] pioEk,
            uint pioEkLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetPioDataKey")]
        private static extern int CmGetPioDataKeyLin64(
            byte[] piodkDest,
            uint piodkDestLength,
            byte[] pioCk,
            uint pioCkLength,
            byte[] pioEk,
            uint pioEkLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetPioDataKey")]
        private static extern int CmGetPioDataKeyMac64(
            byte[] piodkDest,
            uint piodkDestLength,
            byte[] pioCk,
            uint pioCkLength,
            byte[] pioEk,
            uint pioEkLength);

        /// <summary>
        /// CmDecryptPioData also puts dest first; its piodkDest parameter has the same name and
        /// type as the first argument of CmGetPioDataKey.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmDecryptPioData")]
        private static extern int CmDecryptPioDataWin32(
            byte[] dest,
            uint destLength,
            byte[] piodkDest,
            uint piodkDestLength);

        /// <summary>
        /// Win64 variant of CmDecryptPioData.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmDecryptPioData")]
        private static extern int CmDecryptPioDataWin64(
            byte[] dest,
            uint destLength,
            byte[] piodkDest,
            uint piodkDestLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmDecryptPioData")]
        private static extern int CmDecryptPioDataWinARM64(
            byte[] dest,
            uint destLength,
            byte[] piodkDest,
            uint piodkDestLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmDecryptPioData")]
        private static extern int CmDecryptPioDataLin32(
            byte[] dest,
            uint destLength,
            byte[] piodkDest,
            uint piodkDestLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmDecryptPioData")]
        private static extern int CmDecryptPioDataLin64(
            byte[] dest,
            uint destLength,
            byte[] piodkDest,
            uint piodkDestLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmDecryptPioData")]
        private static extern int CmDecryptPioDataMac64(
            byte[] dest,
            uint destLength,
            byte[] piodkDest,
            uint piodkDestLength);

        /// <summary>
        /// CmBoxIoControl returns uint like CmAccess and moves inBuffer and outBuffer, each with
        /// its own length.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmBoxIoControl")]
        private static extern uint CmBoxIoControlWin32(
            uint hcmse,
            byte[] inBuffer,
            uint inBufferLength,
            byte[] outBuffer,
            uint outBufferLength);

        /// <summary>
        /// Win64 variant of CmBoxIoControl.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmBoxIoControl")]
        private static extern uint CmBoxIoControlWin64(
            uint hcmse,
            byte[] inBuffer,
            uint inBufferLength,
            byte[] outBuffer,
            uint outBufferLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmBoxIoControl")]
        private static extern uint CmBoxIoControlWinARM64(
            uint hcmse,
            byte[] inBuffer,
            uint inBufferLength,
            byte[] outBuffer,
            uint outBufferLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmBoxIoControl")]
        private static extern uint CmBoxIoControlLin32(
            uint hcmse,
            byte[] inBuffer,
            uint inBufferLength,
            byte[] outBuffer,
            uint outBufferLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmBoxIoControl")]
        private static extern uint CmBoxIoControlLin64(
            uint hcmse,
            byte[] inBuffer,
            uint inBufferLength,
            byte[] outBuffer,
            uint outBufferLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmBoxIoControl")]
        private static extern uint CmBoxIoControlMac64(
            uint hcmse,
            byte[] inBuffer,
            uint inBufferLength,
            byte[] outBuffer,
            uint outBufferLength);

        /// <summary>
        /// CmCheckVersion takes a uint and an unsized version array.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCheckVersion")]
        private static extern int CmCheckVersionWin32(uint hcmse, byte[] version);

        /// <summary>
        /// Win64 variant of CmCheckVersion.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCheckVersion")]
        private static extern int CmCheckVersionWin64(uint hcmse, byte[] version);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCheckVersion")]
        private static extern int CmCheckVersionWinARM64(uint hcmse, byte[] version);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCheckVersion")]
        private static extern int CmCheckVersionLin32(uint hcmse, byte[] version);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCheckVersion")]
        private static extern int CmCheckVersionLin64(uint hcmse, byte[] version);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCheckVersion")]
        private static extern int CmCheckVersionMac64(uint hcmse, byte[] version);

        /// <summary>
        /// CmGetLicenseInfo: the uint after licenseInfo is named as a number of licenses rather
        /// than a byte length, so the array must be sized for that many entries.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetLicenseInfo")]
        private static extern int CmGetLicenseInfoWin32(uint hcmse, byte[] licenseInfo, uint numberOfLicenses);

        /// <summary>
        /// Win64 variant of CmGetLicenseInfo.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetLicenseInfo")]
        private static extern int CmGetLicenseInfoWin64(uint hcmse, byte[] licenseInfo, uint numberOfLicenses);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetLicenseInfo")]
        private static extern int CmGetLicenseInfoWinARM64(uint hcmse, byte[] licenseInfo, uint numberOfLicenses);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetLicenseInfo")]
        private static extern int CmGetLicenseInfoLin32(uint hcmse, byte[] licenseInfo, uint numberOfLicenses);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetLicenseInfo")]
        private static extern int CmGetLicenseInfoLin64(uint hcmse, byte[] licenseInfo, uint numberOfLicenses);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetLicenseInfo")]
        private static extern int CmGetLicenseInfoMac64(uint hcmse, byte[] licenseInfo, uint numberOfLicenses);

        /// <summary>
        /// CmGetBoxes also sizes boxInfo by a count, boxInfoCount, after a uint idPort.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetBoxes")]
        private static extern int CmGetBoxesWin32(uint hcmse, uint idPort, byte[] boxInfo, uint boxInfoCount);

        /// <summary>
        /// Win64 variant of CmGetBoxes.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetBoxes")]
        private static extern int CmGetBoxesWin64(uint hcmse, uint idPort, byte[] boxInfo, uint boxInfoCount);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetBoxes")]
        private static extern int CmGetBoxesWinARM64(uint hcmse, uint idPort, byte[] boxInfo, uint boxInfoCount);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetBoxes")]
        private static extern int CmGetBoxesLin32(uint hcmse, uint idPort, byte[] boxInfo, uint boxInfoCount);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetBoxes")]
        private static extern int CmGetBoxesLin64(uint hcmse, uint idPort, byte[] boxInfo, uint boxInfoCount);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmGetBoxes")]
        private static extern int CmGetBoxesMac64(uint hcmse, uint idPort, byte[] boxInfo, uint boxInfoCount);

        /// <summary>
        /// CmCreateLicenseFile leaves cmLicenseInfo unsized and bounds firmKey by firmKeyLength.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCreateLicenseFile")]
        private static extern int CmCreateLicenseFileWin32(uint hcmse, byte[] cmLicenseInfo, byte[] firmKey,
            uint firmKeyLength);

        /// <summary>
        /// Win64 variant of CmCreateLicenseFile.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCreateLicenseFile")]
        private static extern int CmCreateLicenseFileWin64(uint hcmse, byte[] cmLicenseInfo, byte[] firmKey,
            uint firmKeyLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCreateLicenseFile")]
        private static extern int CmCreateLicenseFileWinARM64(uint hcmse, byte[] cmLicenseInfo, byte[] firmKey,
            uint firmKeyLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCreateLicenseFile")]
        private static extern int CmCreateLicenseFileLin32(uint hcmse, byte[] cmLicenseInfo, byte[] firmKey,
            uint firmKeyLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCreateLicenseFile")]
        private static extern int CmCreateLicenseFileLin64(uint hcmse, byte[] cmLicenseInfo, byte[] firmKey,
            uint firmKeyLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCreateLicenseFile")]
        private static extern int CmCreateLicenseFileMac64(uint hcmse, byte[] cmLicenseInfo, byte[] firmKey,
            uint firmKeyLength);

        /// <summary>
        /// CmSetCertifiedTimeUpdate passes ctcsServer as bytes; no string marshalling applies.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmSetCertifiedTimeUpdate")]
        private static extern int CmSetCertifiedTimeUpdateWin32(uint hcmse, byte[] ctcsServer);

        /// <summary>
        /// Win64 variant of CmSetCertifiedTimeUpdate.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmSetCertifiedTimeUpdate")]
        private static extern int CmSetCertifiedTimeUpdateWin64(uint hcmse, byte[] ctcsServer);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmSetCertifiedTimeUpdate")]
        private static extern int CmSetCertifiedTimeUpdateWinARM64(uint hcmse, byte[] ctcsServer);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmSetCertifiedTimeUpdate")]
        private static extern int CmSetCertifiedTimeUpdateLin32(uint hcmse, byte[] ctcsServer);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmSetCertifiedTimeUpdate")]
        private static extern int CmSetCertifiedTimeUpdateLin64(uint hcmse, byte[] ctcsServer);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmSetCertifiedTimeUpdate")]
        private static extern int CmSetCertifiedTimeUpdateMac64(uint hcmse, byte[] ctcsServer);

        /// <summary>
        /// CmControl pairs a src buffer with a dest buffer, each with its length, selected by ctrl.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmControl")]
        private static extern int CmControlWin32(uint hcmse, uint ctrl, byte[] src, uint srcLength, byte[] dest,
            uint destLength);

        /// <summary>
        /// Win64 variant of CmControl.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmControl")]
        private static extern int CmControlWin64(uint hcmse, uint ctrl, byte[] src, uint srcLength, byte[] dest,
            uint destLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmControl")]
        private static extern int CmControlWinARM64(uint hcmse, uint ctrl, byte[] src, uint srcLength, byte[] dest,
            uint destLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmControl")]
        private static extern int CmControlLin32(uint hcmse, uint ctrl, byte[] src, uint srcLength, byte[] dest,
            uint destLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmControl")]
        private static extern int CmControlLin64(uint hcmse, uint ctrl, byte[] src, uint srcLength, byte[] dest,
            uint destLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmControl")]
        private static extern int CmControlMac64(uint hcmse, uint ctrl, byte[] src, uint srcLength, byte[] dest,
            uint destLength);

        /// <summary>
        /// CmRevalidateBox takes two uints and no buffer.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmRevalidateBox")]
        private static extern int CmRevalidateBoxWin32(uint hcmse, uint ctrl);

        /// <summary>
        /// Win64 variant of CmRevalidateBox.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmRevalidateBox")]
        private static extern int CmRevalidateBoxWin64(uint hcmse, uint ctrl);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmRevalidateBox")]
        private static extern int CmRevalidateBoxWinARM64(uint hcmse, uint ctrl);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmRevalidateBox")]
        private static extern int CmRevalidateBoxLin32(uint hcmse, uint ctrl);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmRevalidateBox")]
        private static extern int CmRevalidateBoxLin64(uint hcmse, uint ctrl);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmRevalidateBox")]
        private static extern int CmRevalidateBoxMac64(uint hcmse, uint ctrl);

        /// <summary>
        /// CmConvertTime takes no handle, only conversionFlag and an unsized cmtime array. Because
        /// the array is pinned, anything the native side writes into it is in the caller's array
        /// after the call.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmConvertTime")]
        private static extern int CmConvertTimeWin32(uint conversionFlag, byte[] cmtime);

        /// <summary>
        /// Win64 variant of CmConvertTime.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmConvertTime")]
        private static extern int CmConvertTimeWin64(uint conversionFlag, byte[] cmtime);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmConvertTime")]
        private static extern int CmConvertTimeWinARM64(uint conversionFlag, byte[] cmtime);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmConvertTime")]
        private static extern int CmConvertTimeLin32(uint conversionFlag, byte[] cmtime);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmConvertTime")]
        private static extern int CmConvertTimeLin64(uint conversionFlag, byte[] cmtime);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmConvertTime")]
        private static extern int CmConvertTimeMac64(uint conversionFlag, byte[] cmtime);

        /// <summary>
        /// CmAPIInfo returns IntPtr, so the runtime neither copies nor frees what it points to; a
        /// string return type would make the marshaller free the pointer with CoTaskMemFree. The
        /// caller reads the memory itself, for example with Marshal methods, and must not free it
        /// unless it owns it.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmAPIInfo")]
        private static extern IntPtr CmAPIInfoWin32();

        /// <summary>
        /// Win64 variant of CmAPIInfo; the returned pointer is 8 bytes wide.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmAPIInfo")]
        private static extern IntPtr CmAPIInfoWin64();

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmAPIInfo")]
        private static extern IntPtr CmAPIInfoWinARM64();

        /// <summary>
        /// 32-bit Linux variant; the returned pointer is 4 bytes wide.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmAPIInfo")]
        private static extern IntPtr CmAPIInfoLin32();

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmAPIInfo")]
        private static extern IntPtr CmAPIInfoLin64();

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmAPIInfo")]
        private static extern IntPtr CmAPIInfoMac64();

        /// <summary>
        /// CmCloudContainerControl has the same request-and-reply shape as CmActLicenseControl:
        /// data with dataLength in, returnData with returnDataLength out, each length within its
        /// array.
        /// </summary>
        [DllImport(WibuCmDllNameWin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCloudContainerControl")]
        private static extern int CmCloudContainerControlWin32(
            uint hcmse,
            uint ctrl,
            byte[] data,
            uint dataLength,
            byte[] returnData,
            uint returnDataLength);

        /// <summary>
        /// Win64 variant of CmCloudContainerControl.
        /// </summary>
        [DllImport(WibuCmDllNameWin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCloudContainerControl")]
        private static extern int CmCloudContainerControlWin64(
            uint hcmse,
            uint ctrl,
            byte[] data,
            uint dataLength,
            byte[] returnData,
            uint returnDataLength);

        /// <summary>
        /// ARM64 variant.
        /// </summary>
        [DllImport(WibuCmDllNameWinARM64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCloudContainerControl")]
        private static extern int CmCloudContainerControlWinARM64(
            uint hcmse,
            uint ctrl,
            byte[] data,
            uint dataLength,
            byte[] returnData,
            uint returnDataLength);

        /// <summary>
        /// 32-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin32, CallingConvention = CurrCallingConvention, EntryPoint = "CmCloudContainerControl")]
        private static extern int CmCloudContainerControlLin32(
            uint hcmse,
            uint ctrl,
            byte[] data,
            uint dataLength,
            byte[] returnData,
            uint returnDataLength);

        /// <summary>
        /// 64-bit Linux variant.
        /// </summary>
        [DllImport(WibuCmDllNameLin64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCloudContainerControl")]
        private static extern int CmCloudContainerControlLin64(
            uint hcmse,
            uint ctrl,
            byte[] data,
            uint dataLength,
            byte[] returnData,
            uint returnDataLength);

        /// <summary>
        /// macOS variant.
        /// </summary>
        [DllImport(WibuCmDllNameMac64, CallingConvention = CurrCallingConvention, EntryPoint = "CmCloudContainerControl")]
        private static extern int CmCloudContainerControlMac64(
            uint hcmse,
            uint ctrl,
            byte[] data,
            uint dataLength,
            byte[] returnData,
            uint returnDataLength);

        #endregion
    }
}
