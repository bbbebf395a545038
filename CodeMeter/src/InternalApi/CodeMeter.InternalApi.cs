/*
 * Wraps the native licensing functions exposed through ExternDll in internal static methods that
 * check arguments, size output buffers and turn raw bytes into typed results. Most methods reject
 * null or empty inputs by storing an error in a per-thread last-error slot and returning a neutral
 * value (false, 0, null or an empty array) without calling native code. Variable-size outputs go
 * through a per-thread CommunicationMemory keyed by CommMemKeys. A call is made, and while it
 * reports more data than the buffer holds together with BufferOverflow, the buffer is enlarged and
 * the call repeated. Results are then cut to the reported length and decoded, and callers read
 * failures back through GetLastErrorCode2.
 */
using CodeMeter.Communication;
using CodeMeter.Managing;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace CodeMeter.InternalApi
{
    /// <summary>
    /// Holds no state apart from two thread-local fields, so each thread has its own communication
    /// buffers and its own last error. An error stored on one thread is never seen by
    /// GetLastErrorCode2 on another.
    /// </summary>
    internal static class InternalApiClass
    {
        #region CmAccess
        /// <summary>
        /// Returns null with InvalidParameter when no access description is given. Otherwise the
        /// native result is returned unchanged, including any null or error it reports.
        /// </summary>
        internal static HCMSysEntry Access(CmAccessOption ctrl, CmAccess acc)
        {
            if (acc == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return null;
            }
            return ExternDll.NativeCmAccess(ctrl, acc);
        }

        /// <summary>
        /// Same contract as Access, for the CmAccess2 description.
        /// </summary>
        internal static HCMSysEntry Access2(CmAccessOption ctrl, CmAccess2 acc)
        {
            if (acc == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return null;
            }
            return ExternDll.NativeCmAccess2(ctrl, acc);
        }
        #endregion
        #region CmCheck
        /// <summary>
        /// A null handle returns false without touching the last error code, unlike most methods
        /// here. A caller that checks the error after releasing null sees whatever was stored
        /// before.
        /// </summary>
        internal static bool Release(HCMSysEntry hcmse)
        {
            if (hcmse == null)
                return false;
            return ExternDll.NativeCmRelease(hcmse);
        }

        /// <summary>
        /// A null handle is reported as InvalidParameter rather than BadHandle; any non-null handle
        /// is passed to the native check.
        /// </summary>
        internal static bool CheckBox(HCMSysEntry hcmse)
        {
            if (hcmse == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }
            return ExternDll.NativeCmCheckBox(hcmse);
        }
        #endregion
        #region CmCheckEvents
        /// <summary>
        /// Any exception thrown by the native call is caught and turned into the Error flag, with
        /// NoEventOccurred as the last error, so callers never see an exception from this method.
        /// </summary>
        internal static CmCheckEventsOption CheckEvents(CmCheckEventsOption flEvents)
        {
            try
            {
                return ExternDll.NativeCmCheckEvents(flEvents);
            }
            catch (Exception)
            {
                SetLastErrorCode2(ErrorCodes2.NoEventOccurred);
                return CmCheckEventsOption.Error;
            }
        }
        #endregion
        #region CmCrypt
        /// <summary>
        /// Checks that the destination window fits inside dest before the native call. Example:
        /// with a 64-byte dest and startIndex 16, destLength may be up to 48; 49 fails because 16 +
        /// 49 &gt; 64. A null handle is reported as BadHandle and every other rejected argument as
        /// InvalidParameter; both return 0.
        /// </summary>
        internal static int Crypt(HCMSysEntry hcmse, CmCryptOption ctrl, CmCrypt cmCrypt, byte[] dest, int startIndex, UInt32 destLength)
        {
            if (hcmse == null)
            {
                SetLastErrorCode2(ErrorCodes2.BadHandle);
                return 0;
            }
            // startIndex + destLength adds an int and a uint, which C# evaluates as long, so a
            // huge destLength cannot wrap around and slip past the last test.
            if (cmCrypt == null || startIndex < 0 || startIndex >= dest.Length || destLength > dest.Length || dest.Length < startIndex + destLength)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return 0;
            }
            // The cast to int cannot overflow here because destLength has already been shown to be
            // at most dest.Length.
            return ExternDll.NativeCmCrypt(hcmse, ctrl, cmCrypt, dest, startIndex, (int)destLength);
        }
        #endregion
        #region CmCrypt2
        /// <summary>
        /// The handle rules depend on the command bits: the two direct AES CBC commands must be
        /// called without a handle, and every other command needs one. After that, the same window
        /// check as in Crypt applies to dest.
        /// </summary>
        internal static int Crypt2(HCMSysEntry hcmse, CmCryptOption ctrl, CmCrypt2 cmCrypt2, byte[] dest, int startIndex, UInt32 destLength)
        {
            // Only the command part of ctrl selects the case; other flag bits in ctrl do not
            // affect validation.
            switch (ctrl & CmCryptOption.CmdMask)
            {
                case CmCryptOption.AesEncryptCbcDirect:
                case CmCryptOption.AesDecryptCbcDirect:
                    {
                        // For the direct commands a supplied handle is an error; it is not
                        // silently ignored.
                        if (hcmse != null)
                        {
                            SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                            return 0;
                        }
                    }
                    break;
                default:
                    {
                        if (hcmse == null)
                        {
                            SetLastErrorCode2(ErrorCodes2.BadHandle);
                            return 0;
                        }
                        break;
                    }
            }
            if (cmCrypt2 == null || startIndex < 0 ||
                startIndex >= dest.Length || destLength > dest.Length || dest.Length < startIndex + destLength)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return 0;
            }
            // Direct commands arrive here with a null handle, so a handle built from 0 takes its
            // place, because the native call always receives an HCMSysEntry object.
            return ExternDll.NativeCmCrypt2(hcmse == null ? new HCMSysEntry(0) : hcmse, ctrl, cmCrypt2, dest, startIndex, (int)destLength);
        }

        /// <summary>
        /// Unlike Crypt, a null handle is reported as InvalidParameter, folded into the same check
        /// as the range tests on dest.
        /// </summary>
        internal static int CryptSim(HCMSysEntry hcmse, CmCryptOption ctrl, CmCryptSim cmCryptSim, byte[] dest, int startIndex, UInt32 destLength)
        {
            if (hcmse == null || cmCryptSim == null || startIndex < 0 ||
                startIndex >= dest.Length || destLength > dest.Length ||
                dest.Length < startIndex + destLength)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return 0;
            }
            return ExternDll.NativeCmCryptSim(hcmse, ctrl, cmCryptSim, dest, startIndex, destLength);
        }
        /// <summary>
        /// Same checks and error code as CryptSim, for the CmCryptSim2 parameter block.
        /// </summary>
        internal static int CryptSim2(HCMSysEntry hcmse, CmCryptOption ctrl, CmCryptSim2 cmCryptSim2, byte[] dest, int startIndex, UInt32 destLength)
        {
            if (hcmse == null || cmCryptSim2 == null || startIndex < 0 ||
                startIndex >= dest.Length || destLength > dest.Length ||
                dest.Length < startIndex + destLength)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return 0;
            }
            return ExternDll.NativeCmCryptSim2(hcmse, ctrl, cmCryptSim2, dest, startIndex, destLength);
        }
        #endregion
        #region CmCryptEcies
        /// <summary>
        /// Clears the last error first, and after the call copies the native layer's own error code
        /// into the thread-local slot, so a successful call leaves NoError rather than an older
        /// error. Returns the encrypted length, or 0 for rejected input.
        /// </summary>
        internal static int CryptEcies(byte[] publicKey, byte[] data)
        {
            SetLastErrorCode2(ErrorCodes2.NoError);
            if (publicKey == null || data == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return 0;
            }
            int lengthEncr = ExternDll.NativeCmCryptEcies(publicKey, data);
            SetLastErrorCode2((ErrorCodes2)ExternDll.NativeCmGetLastErrorCode());
            return lengthEncr;
        }

        /// <summary>
        /// On rejected input, data is set to an empty array rather than null, so callers can always
        /// read its Length. As in CryptEcies, the native error code replaces the thread-local one
        /// after the call.
        /// </summary>
        internal static int CryptEcies2(uint ctrl, CmPublicKey publicKey, byte[] plainData, out byte[] data)
        {
            SetLastErrorCode2(ErrorCodes2.NoError);
            if (plainData == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                data = new byte[0];
                return 0;
            }
            // The public key is handed to the native call in its serialized form, as returned by
            // Get().
            int lengthEncr = ExternDll.NativeCmCryptEcies2(ctrl, publicKey.Get(), plainData, out data);
            SetLastErrorCode2((ErrorCodes2)ExternDll.NativeCmGetLastErrorCode());
            return lengthEncr;
        }
        #endregion
        #region CmCalculatePioCoreKey
        /// <summary>
        /// abPioCK stays null whenever the argument checks fail; only the native call fills it.
        /// </summary>
        internal static bool CalculatePioCoreKey(HCMSysEntry hcmse,
            CmPioCk cmPioCK,
            out byte[] abPioCK)
        {
            abPioCK = null;
            if (hcmse == null || cmPioCK == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }
            return ExternDll.NativeCmCalculatePioCoreKey(hcmse, cmPioCK, out abPioCK);
        }
        #endregion
        #region CmGetSecureData
        /// <summary>
        /// cmEntryData is always a new object, even on rejected input, and only the native call
        /// fills it. The return value is the native result, or 0 for rejected input.
        /// </summary>
        internal static int GetSecureData(HCMSysEntry hcmse, CmSecureData cmSecureData, out CmEntryData cmEntryData)
        {
            cmEntryData = new CmEntryData();
            if (hcmse == null || cmSecureData == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return 0;
            }
            return ExternDll.NativeCmGetSecureData(hcmse, cmSecureData, cmEntryData);
        }
        #endregion
        #region CmGetPioDataKey
        /// <summary>
        /// The 16-byte destination is allocated before validation, so the out array is never null
        /// even when false is returned. Both input keys must be exactly 16 bytes; 15 or 17 bytes
        /// are rejected.
        /// </summary>
        internal static bool CmGetPioDataKey(out byte[] abPiodkDest,
            byte[] abPioCk,
            byte[] abPioEk)
        {
            abPiodkDest = new byte[16];
            if (abPioCk == null || abPioCk.Length != 16 || abPioEk == null || abPioEk.Length != 16)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }
            return ExternDll.NativeCmGetPioDataKey(abPiodkDest, abPioCk, abPioEk);
        }

        #region CmDecryptPioData
        /// <summary>
        /// The key must be exactly 16 bytes, the size CmGetPioDataKey produces; dest only has to be
        /// non-null.
        /// </summary>
        internal static bool CmDecryptPioData(byte[] dest,
            byte[] abPiodkDest)
        {
            if (dest == null || abPiodkDest == null || abPiodkDest.Length != 16)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            } 
            return ExternDll.NativeCmDecryptPioData(dest, abPiodkDest);
        }
        #endregion
        #endregion
        #region CmGetLastErrorCode2
        /// <summary>
        /// One CommunicationMemory per thread, created on first use on that thread. Every
        /// buffer-growing method below keys into it, so a result must be copied out before the same
        /// thread makes another call with the same key.
        /// </summary>
        private static readonly ThreadLocal<CommunicationMemory> _commMemory =
            new ThreadLocal<CommunicationMemory>(() => new CommunicationMemory());

        /// <summary>
        /// The last error of each thread; it reads NoError on a thread that has never stored one.
        /// </summary>
        private static ThreadLocal<ErrorCodes2> _lastErrorCode = new ThreadLocal<ErrorCodes2>(() => ErrorCodes2.NoError);

        /// <summary>
        /// Reads only the calling thread's slot, so errors set on other threads are invisible here.
        /// </summary>
        internal static ErrorCodes2 GetLastErrorCode2()
        {
            return _lastErrorCode.Value;
        }
        #endregion
        #region CmGetLastErrorText
        /// <summary>
        /// Asks the native layer for the error text. The return value is the size needed, and the
        /// ErrorText buffer is enlarged and the call repeated until that size fits. Example: a
        /// 40-byte need against a 32-byte buffer grows the buffer to 40 and calls again. The bytes
        /// are decoded as UTF-8 with the zero terminator stripped.
        /// </summary>
        internal static string GetLastErrorText(CmGetLastErrorTextOption ctrl)
        {
            CommMemorySpan commMemory = _commMemory.Value.GetCommMemory(CommMemKeys.ErrorText);
            int returnVal = ExternDll.NativeCmGetLastErrorText(ctrl, commMemory);
            // This loop is decided by the size comparison alone; it does not look at
            // BufferOverflow like the other growth loops.
            while (returnVal > _commMemory.Value.GetDataSize(CommMemKeys.ErrorText))
            {
                _commMemory.Value.SetDataSize(CommMemKeys.ErrorText, returnVal);
                commMemory = _commMemory.Value.GetCommMemory(CommMemKeys.ErrorText);
                returnVal = ExternDll.NativeCmGetLastErrorText(ctrl, commMemory);
            }
            // Decodes from the thread's memory using the size returned by the last call.
            return ConversionTool.GetEncodedStringFromZeroTerminationStrippedBytes(_commMemory.Value.GetMemory(), 0, returnVal, Encoding.UTF8);
        }
        #endregion
        #region CmGetLastErrorCode2
        /// <summary>
        /// Any exception raised while storing the value is discarded, so setting an error never
        /// throws to the caller.
        /// </summary>
        internal static void SetLastErrorCode2(ErrorCodes2 idError)
        {
            try
            {
                _lastErrorCode.Value = idError;
            }
            catch (Exception)
            {
                // ignored
            }
        }
        #endregion
        #region CmVersion
        /// <summary>
        /// Both arguments must be non-null; the comparison itself is done by the native call.
        /// </summary>
        internal static bool CheckVersion(HCMSysEntry hcmse, CmVersion cmver)
        {
            if (hcmse == null || cmver == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }
            return ExternDll.NativeCmCheckVersion(hcmse, cmver);
        }
        #endregion
        #region CmControl
        /// <summary>
        /// Requires a handle and a non-empty source array; a null destination is replaced by an
        /// empty array before the native call.
        /// </summary>
        internal static int CmControl(HCMSysEntry hcmse, int ctrl, byte[] pbSrc, byte[] pbDest)
        {
            if (pbDest == null)
            {
                pbDest = new byte[0];
            }
            if (hcmse == null || pbSrc == null || pbSrc.Length == 0)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return 0;
            }
            return ExternDll.NativeCmControl(hcmse, ctrl, pbSrc, pbDest);
        }
        #endregion
        #region CmBoxControl
        /// <summary>
        /// The output is read from the BoxIoControl slot, which grows while the native layer
        /// reports a larger size together with BufferOverflow. The first returnVal bytes are copied
        /// into a new array, so a zero result gives an empty array and false. abOutBuffer is an
        /// empty array on rejected input.
        /// </summary>
        internal static bool BoxIoControl(HCMSysEntry hcmse, byte[] abInBuffer, uint cbInBuffer, out byte[] abOutBuffer)
        {
            abOutBuffer = new byte[0];
            if (hcmse == null || abInBuffer == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }

            CommMemorySpan commMemory = _commMemory.Value.GetCommMemory(CommMemKeys.BoxIoControl);
            UInt32 returnVal = ExternDll.NativeCmBoxIoControl(hcmse, abInBuffer, commMemory);
            // Growth needs both a larger reported size and BufferOverflow; a larger size under any
            // other error ends the loop.
            while(returnVal > _commMemory.Value.GetDataSize(CommMemKeys.BoxIoControl) && GetLastErrorCode2() == ErrorCodes2.BufferOverflow)
            {
                _commMemory.Value.SetDataSize(CommMemKeys.BoxIoControl, (Int32)returnVal);
                commMemory = _commMemory.Value.GetCommMemory(CommMemKeys.BoxIoControl);
                returnVal = ExternDll.NativeCmBoxIoControl(hcmse, abInBuffer, commMemory);
            }

            abOutBuffer = new byte[returnVal];
            // Copies from the span used in the last call, so the bytes come from the final buffer
            // that was large enough.
            Array.Copy(commMemory.Memory, 0, abOutBuffer, 0, abOutBuffer.Length);

            return returnVal != 0;
        }
        #endregion
        #region CmGetBoxContents
        /// <summary>
        /// Converts each CmBoxEntry2 into the older CmBoxEntry form; a null result from the shared
        /// path becomes an empty array.
        /// </summary>
        internal static CmBoxEntry[] GetBoxContents(HCMSysEntry hcmse,
            CmGetBoxContentsOption ctrl,
            uint ulFirmCode,
            CmBoxInfo cmBoxInfo)
        {
            CmBoxEntry2[] cmBoxEntry2S = ExecuteGetBoxContents(hcmse, ctrl, ulFirmCode, cmBoxInfo);
            if (cmBoxEntry2S == null)
            {
                return new CmBoxEntry[0];
            }

            CmBoxEntry[] returnVal = new CmBoxEntry[cmBoxEntry2S.Length];
            for (int i = 0; i < cmBoxEntry2S.Length; ++i)
            {
                returnVal[i] = new CmBoxEntry(cmBoxEntry2S[i]);
            }
            return returnVal;
        }

        /// <summary>
        /// Returns the CmBoxEntry2 records directly, without conversion.
        /// </summary>
        internal static CmBoxEntry2[] GetBoxContents2(HCMSysEntry hcmse,
            CmGetBoxContentsOption ctrl,
            uint ulFirmCode,
            CmBoxInfo cmBoxInfo)
        {
            return ExecuteGetBoxContents(hcmse, ctrl, ulFirmCode, cmBoxInfo);
        }

        /// <summary>
        /// A null handle gives an empty array and InvalidParameter. Otherwise the native result is
        /// used as the record count when deserializing from the calling thread's communication
        /// memory.
        /// </summary>
        private static CmBoxEntry2[] ExecuteGetBoxContents(HCMSysEntry hcmse,
            CmGetBoxContentsOption ctrl,
            uint ulFirmCode,
            CmBoxInfo cmBoxInfo)
        {
            if (hcmse == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return new CmBoxEntry2[0];
            }

            int length = GetBoxContentsFromNativeDll(hcmse, ctrl, ulFirmCode, cmBoxInfo);
            return Utility.ByteArrayToArray<CmBoxEntry2>(_commMemory.Value.GetMemory(), length);
        }

        /// <summary>
        /// Here the buffer is sized by entry count (Count/SetCount) rather than by bytes. If the
        /// native call reports more entries than fit and sets BufferOverflow, the count is raised
        /// to that number and the call repeated. The final native return value is passed back as
        /// the record count.
        /// </summary>
        private static int GetBoxContentsFromNativeDll(HCMSysEntry hcmse,
            CmGetBoxContentsOption ctrl,
            uint ulFirmCode,
            CmBoxInfo cmBoxInfo)
        {
            CommMemorySpan commMemory = _commMemory.Value.GetCommMemory(CommMemKeys.CmBoxEntry2);
            int returnVal = ExternDll.NativeCmGetBoxContents2(hcmse, ctrl, ulFirmCode, cmBoxInfo, commMemory);
            while (returnVal > commMemory.Count && GetLastErrorCode2() == ErrorCodes2.BufferOverflow)
            {
                _commMemory.Value.SetCount(CommMemKeys.CmBoxEntry2, returnVal);
                commMemory = _commMemory.Value.GetCommMemory(CommMemKeys.CmBoxEntry2);
                returnVal = ExternDll.NativeCmGetBoxContents2(hcmse, ctrl, ulFirmCode, cmBoxInfo, commMemory);
            }

            return returnVal;
        }
        #endregion
        #region CmGetBoxes
        /// <summary>
        /// Uses the same count-based growth as box contents, but the handle is not checked and goes
        /// to the native call as given. The raw memory and its entry count are passed separately
        /// instead of a span.
        /// </summary>
        internal static CmBoxInfo[] GetBoxes(HCMSysEntry hcmse, CmGetBoxesOption idPort)
        {
            CommMemorySpan commMemory = _commMemory.Value.GetCommMemory(CommMemKeys.CmBoxInfo);
            int returnVal = ExternDll.NativeCmGetBoxes(hcmse, idPort, commMemory.Memory, (UInt32)commMemory.Count);
            while (returnVal > commMemory.Count && GetLastErrorCode2() == ErrorCodes2.BufferOverflow)
            {
                _commMemory.Value.SetCount(CommMemKeys.CmBoxInfo, returnVal);
                commMemory = _commMemory.Value.GetCommMemory(CommMemKeys.CmBoxInfo);
                returnVal = ExternDll.NativeCmGetBoxes(hcmse, idPort, commMemory.Memory, (UInt32)commMemory.Count);
            }

            // The final native count decides how many CmBoxInfo records are read.
            return Utility.ByteArrayToArray<CmBoxInfo>(_commMemory.Value.GetMemory(), returnVal);
        }
        #endregion
        #region CmGetInfo
        /// <summary>
        /// The Version command with no handle returns the wrapper's own assembly version without
        /// any native call; any other command with a null handle gives BadHandle and null. The
        /// command then chooses between one call for a fixed-size record and a growing retry loop
        /// for variable-length lists.
        /// </summary>
        internal static object GetInfo(HCMSysEntry hcmse, CmGetInfoOption ctrl)
        {
            if (ctrl == CmGetInfoOption.Version && hcmse == null)
            {
                return GetInfoGetDllVersion();
            }

            if (hcmse == null)
            {
                SetLastErrorCode2(ErrorCodes2.BadHandle);
                return null;
            }

            return GetInfoIsSingleReturnObject(ctrl) ? GetInfoSingleObject(hcmse, ctrl) : GetInfoArrayResult(hcmse, ctrl);
        }

        /// <summary>
        /// A fixed-size result is fetched with one call and no retry. If fewer bytes come back than
        /// the record needs, BuildGetInfoResult gives null for the record types.
        /// </summary>
        private static object GetInfoSingleObject(HCMSysEntry hcmse, CmGetInfoOption ctrl)
        {
            CommMemKeys memKey = GetInfoCommMemKey(ctrl);
            CommMemorySpan commMemory = _commMemory.Value.GetCommMemory(memKey);
            int returnVal = ExternDll.NativeCmGetInfo(hcmse, ctrl, commMemory);

            return BuildGetInfoResult(ctrl, commMemory.Memory, returnVal);
        }

        /// <summary>
        /// Variable-length results use the byte-size growth loop on the command's memory slot, then
        /// decode from the calling thread's memory.
        /// </summary>
        private static object GetInfoArrayResult(HCMSysEntry hcmse, CmGetInfoOption ctrl)
        {
            CommMemKeys memKey = GetInfoCommMemKey(ctrl);
            CommMemorySpan commMemory = _commMemory.Value.GetCommMemory(memKey);
            int returnVal = ExternDll.NativeCmGetInfo(hcmse, ctrl, commMemory);

            while (returnVal > _commMemory.Value.GetDataSize(memKey) && GetLastErrorCode2() == ErrorCodes2.BufferOverflow)
            {
                _commMemory.Value.SetDataSize(memKey, returnVal);
                commMemory = _commMemory.Value.GetCommMemory(memKey);
                returnVal = ExternDll.NativeCmGetInfo(hcmse, ctrl, commMemory);
            }
            return BuildGetInfoResult(ctrl, _commMemory.Value.GetMemory(), returnVal);
        }

        /// <summary>
        /// Lists the commands whose result is one fixed-size record. Every other command goes
        /// through the retry loop, including EntryData, SignedList, the network and borrow lists,
        /// LtHistory, NamedUser, ListAllPi and PiText.
        /// </summary>
        private static bool GetInfoIsSingleReturnObject(CmGetInfoOption ctrl)
        {
            switch (ctrl & CmGetInfoOption.CmdMask)
            {
                case CmGetInfoOption.BoxControl:
                case CmGetInfoOption.BoxInfo:
                case CmGetInfoOption.BoxSecurity:
                case CmGetInfoOption.BoxTime:
                case CmGetInfoOption.EntryInfo:
                case CmGetInfoOption.MemInfo:
                case CmGetInfoOption.SignedTime:
                case CmGetInfoOption.System:
                case CmGetInfoOption.Version:
                case CmGetInfoOption.ChipInfo:
                case CmGetInfoOption.BoxStatus:
                case CmGetInfoOption.UsbChipInfo:
                case CmGetInfoOption.Credential:
                case CmGetInfoOption.SecurityVersion:
                case CmGetInfoOption.MemInfo2:
                case CmGetInfoOption.CmActLicenseInfo:
                case CmGetInfoOption.CmActErrorInfo:
                case CmGetInfoOption.CmActVersion:
                case CmGetInfoOption.CmBorrowClient:
                case CmGetInfoOption.CmBorrowData:
                case CmGetInfoOption.EntryInfo2:
                case CmGetInfoOption.CmActLicenseInfo2:
                case CmGetInfoOption.SystemStatus:
                case CmGetInfoOption.Communication:
                case CmGetInfoOption.LtTransferOptions:
                case CmGetInfoOption.ResetTime:
                case CmGetInfoOption.CloudLicenseInfo:
                    {
                        return true;
                    }
            }

            return false;
        }

        /// <summary>
        /// Maps the command bits to the communication-memory slot that receives the result.
        /// List-type commands are matched in the outer switch and record-type commands in the
        /// nested one. A command matched by neither falls back to the CmBoxEntry slot.
        /// </summary>
        private static CommMemKeys GetInfoCommMemKey(CmGetInfoOption ctrl)
        {
            CommMemKeys memKey;
            switch (ctrl & CmGetInfoOption.CmdMask)
            {
                case CmGetInfoOption.EntryData: memKey = CommMemKeys.CmEntryData;
                    break;
                case CmGetInfoOption.InternalEntryInfo: memKey = CommMemKeys.CmInternalEntryInfo;
                    break;
                case CmGetInfoOption.SignedList: memKey = CommMemKeys.InfoDataSignedList;
                    break;
                case CmGetInfoOption.EnableBlockItems: memKey = CommMemKeys.CmEnablingEnableBlockItemList;
                    break;
                case CmGetInfoOption.EnableLookupItemsFi: memKey = CommMemKeys.CmEnablingEnableLookupEntryFi;
                    break;
                case CmGetInfoOption.EnableLookupItemsPi: memKey = CommMemKeys.CmEnablingEnableLookupEntryPi;
                    break;
                case CmGetInfoOption.NetInfoCluster: memKey = CommMemKeys.CmNetInfoCluster;
                    break;
                case CmGetInfoOption.NetInfoUser: memKey = CommMemKeys.CmNetInfoUser;
                    break;
                case CmGetInfoOption.NetInfoUserExt: memKey = CommMemKeys.CmNetInfoUserExt;
                    break;
                case CmGetInfoOption.CmBorrowItems: memKey = CommMemKeys.CmBorrowItem;
                    break;
                default:
                    {
                        switch (ctrl & CmGetInfoOption.CmdMask)
                        {
                            case CmGetInfoOption.EnableInfo: memKey = CommMemKeys.InfoDataEnableInfo;
                                break;
                            case CmGetInfoOption.ListAllPi: memKey = CommMemKeys.ListAllPi;
                                break;
                            case CmGetInfoOption.PiText: memKey = CommMemKeys.PiText;
                                break;
                            case CmGetInfoOption.BoxControl: memKey = CommMemKeys.InfoDataBoxControl;
                                break;
                            case CmGetInfoOption.BoxInfo: memKey = CommMemKeys.CmBoxInfo;
                                break;
                            case CmGetInfoOption.BoxSecurity: memKey = CommMemKeys.InfoDataBoxSecurity;
                                break;
                            case CmGetInfoOption.BoxTime: memKey = CommMemKeys.InfoDataBoxTime;
                                break;
                            case CmGetInfoOption.EntryInfo: memKey = CommMemKeys.InfoDataEntryInfo;
                                break;
                            case CmGetInfoOption.MemInfo: memKey = CommMemKeys.InfoDataMemInfo;
                                break;
                            case CmGetInfoOption.SignedTime: memKey = CommMemKeys.InfoDataSignedTime;
                                break;
                            case CmGetInfoOption.System: memKey = CommMemKeys.InfoDataSystem;
                                break;
                            case CmGetInfoOption.Version: memKey = CommMemKeys.InfoDataVersion;
                                break;
                            case CmGetInfoOption.ChipInfo: memKey = CommMemKeys.InfoDataChipInfo;
                                break;
                            case CmGetInfoOption.BoxStatus: memKey = CommMemKeys.InfoDataBoxStatus;
                                break;
                            case CmGetInfoOption.UsbChipInfo: memKey = CommMemKeys.InfoDataUsbChipInfo;
                                break;
                            case CmGetInfoOption.Credential: memKey = CommMemKeys.InfoDataCredential;
                                break;
                            case CmGetInfoOption.SecurityVersion: memKey = CommMemKeys.InfoDataSecurityVersion;
                                break;
                            case CmGetInfoOption.MemInfo2: memKey = CommMemKeys.InfoDataMemInfo2;
                                break;
                            case CmGetInfoOption.CmActLicenseInfo: memKey = CommMemKeys.InfoDataCmActLicenseInfo;
                                break;
                            case CmGetInfoOption.CmActErrorInfo: memKey = CommMemKeys.InfoDataCmActErrorInfo;
                                break;
                            case CmGetInfoOption.CmActVersion: memKey = CommMemKeys.InfoDataCmActVersion;
                                break;
                            case CmGetInfoOption.CmBorrowClient: memKey = CommMemKeys.InfoDataCmBorrowClient;
                                break;
                            case CmGetInfoOption.CmBorrowData: memKey = CommMemKeys.InfoDataCmBorrowData;
                                break;
                            case CmGetInfoOption.EntryInfo2: memKey = CommMemKeys.InfoDataEntryInfo2;
                                break;
                            case CmGetInfoOption.CmActLicenseInfo2: memKey = CommMemKeys.InfoDataCmActLicenseInfo;
                                break;
                            case CmGetInfoOption.SystemStatus: memKey = CommMemKeys.SystemStatus;
                                break;
                            case CmGetInfoOption.Communication: memKey = CommMemKeys.Communication;
                                break;
                            case CmGetInfoOption.LtHistory: memKey = CommMemKeys.LtHistory;
                                break;
                            case CmGetInfoOption.LtTransferOptions: memKey = CommMemKeys.LtTransferOptions;
                                break;
                            case CmGetInfoOption.NamedUser: memKey = CommMemKeys.CmNamedUser;
                                break;
                            case CmGetInfoOption.ResetTime: memKey = CommMemKeys.ResetTime;
                                break;
                            case CmGetInfoOption.CloudLicenseInfo: memKey = CommMemKeys.CloudLicenseInfo;
                                break;
                            default: memKey = CommMemKeys.CmBoxEntry;
                                break;
                        }
                    }
                    break;
            }

            return memKey;
        }

        /// <summary>
        /// Turns the raw bytes into the object the caller casts: a single record, an array of
        /// records, a byte array for SignedList, a string for PiText or a number for ResetTime.
        /// Commands without a case return null.
        /// </summary>
        private static object BuildGetInfoResult(CmGetInfoOption ctrl, byte[] getInfoData, int dataLength)
        {
            switch (ctrl & CmGetInfoOption.CmdMask)
            {
                case CmGetInfoOption.BoxControl:
                    {
                        return GetInfoSingleObjectResult<CmBoxControl>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.BoxInfo:
                    {
                        return GetInfoSingleObjectResult<CmBoxInfo>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.BoxSecurity:
                    {
                        return GetInfoSingleObjectResult<CmBoxSecurity>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.BoxTime:
                    {
                        return GetInfoSingleObjectResult<CmBoxTime>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.EntryData:
                    {
                        return GetInfoArrayResult<CmEntryData>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.EntryInfo:
                    {
                        return GetInfoSingleObjectResult<CmBoxEntry>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.InternalEntryInfo:
                    {
                        return GetInfoArrayResult<CmInternalEntryInfo>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.MemInfo:
                    {
                        return GetInfoSingleObjectResult<CmMemInfo>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.SignedList:
                    {
                        // The signed list is passed back as raw bytes, cut to the reported length.
                        return getInfoData.Take(dataLength).ToArray();
                    }
                case CmGetInfoOption.SignedTime:
                    {
                        return GetInfoSingleObjectResult<CmSignedTime>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.System:
                    {
                        return GetInfoSingleObjectResult<CmSystem>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.Version:
                    {
                        return GetInfoSingleObjectResult<CmVersion>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.EnableBlockItems:
                    {
                        return GetInfoArrayResult<CmEnablingEnableBlockItemList>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.EnableLookupItemsFi:
                case CmGetInfoOption.EnableLookupItemsPi:
                    {
                        return GetInfoArrayResult<CmEnablingEnableLookupEntry>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.ChipInfo:
                    {
                        return GetInfoSingleObjectResult<CmChipInfo>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.BoxStatus:
                    {
                        return GetInfoSingleObjectResult<CmBoxStatus>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.UsbChipInfo:
                    {
                        return GetInfoSingleObjectResult<CmUsbChipInfo>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.NetInfoCluster:
                    {
                        return GetInfoArrayResult<CmNetInfoCluster>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.NetInfoUser:
                    {
                        return GetInfoArrayResult<CmNetInfoUser>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.Credential:
                    {
                        return GetInfoSingleObjectResult<CmCredential>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.SecurityVersion:
                    {
                        return GetInfoSingleObjectResult<CmSecurityVersion>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.NetInfoUserExt:
                    {
                        return GetInfoArrayResult<CmNetInfoUserExt>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.MemInfo2:
                    {
                        return GetInfoSingleObjectResult<CmMemInfo2>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.CmActLicenseInfo:
                    {
                        return GetInfoSingleObjectResult<CmActLicenseInfo>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.CmActErrorInfo:
                    {
                        return GetInfoSingleObjectResult<CmActErrorInfo>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.CmActVersion:
                    {
                        return GetInfoSingleObjectResult<CmVersion>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.CmBorrowClient:
                    {
                        return GetInfoSingleObjectResult<CmBorrowClient>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.CmBorrowData:
                    {
                        return GetInfoSingleObjectResult<CmBorrowData>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.CmBorrowItems:
                    {
                        return GetInfoArrayResult<CmBorrowItem>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.EntryInfo2:
                    {
                        return GetInfoSingleObjectResult<CmBoxEntry2>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.EnableInfo:
                    {
                        return GetInfoArrayResult<CmEnableContext>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.CmActLicenseInfo2:
                    {
                        return GetInfoSingleObjectResult<CmActLicenseInfo2>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.SystemStatus:
                    {
                        return GetInfoSingleObjectResult<CmSystemStatus>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.Communication:
                    {
                        return GetInfoSingleObjectResult<CmCommunication>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.LtHistory:
                    {
                        return GetInfoArrayResult<CmLtHistory>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.LtTransferOptions:
                    {
                        return GetInfoSingleObjectResult<CmLtTransferOptions>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.ListAllPi:
                    {
                        return GetInfoArrayResult<CmPiEntryBase>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.NamedUser:
                    {
                        return GetInfoArrayResult<CmNamedUser>(getInfoData, dataLength);
                    }
                case CmGetInfoOption.PiText:
                    {
                        // Only the first CmEntryData record is used. Its DataLen is multiplied by
                        // the size of a UInt16 to get a byte count, then decoded with
                        // Encoding.Unicode; for example, DataLen 5 gives 10 bytes. No record at
                        // all gives an empty string.
                        CmEntryData[] cmEntryData = GetInfoArrayResult<CmEntryData>(getInfoData, dataLength);
                        if (cmEntryData.Length == 0)
                        {
                            return string.Empty;
                        }
                        CmEntryData cm = cmEntryData[0];
                        int strLen = (int)(cm.DataLen * Serializer.UInt16Size);
                        return ConversionTool.GetEncodedStringFromZeroTerminationStrippedBytes(cm.Data, 0, strLen, Encoding.Unicode);
                    }
                case CmGetInfoOption.ResetTime:
                    {
                        // Needs at least UInt64Size bytes; with fewer, zero is returned instead of
                        // letting BitConverter read past the data.
                        return dataLength >= Serializer.UInt64Size ? BitConverter.ToUInt64(getInfoData, 0) : 0L;
                    }
                case CmGetInfoOption.CloudLicenseInfo:
                    {
                        return GetInfoSingleObjectResult<CmCloudLicenseInfo>(getInfoData, dataLength);
                    }
            }

            return null;
        }

        /// <summary>
        /// Splits the data into dataLength / record-size records, dropping any remainder. Example:
        /// 100 bytes of 40-byte records give 2 records, and the last 20 bytes are ignored; less
        /// than one record's worth gives an empty array.
        /// </summary>
        private static T[] GetInfoArrayResult<T>(byte[] getInfoData, int dataLength) where T: ICmGetSet, new()
        {
            int sizeOfEntry = Serializer.SizeOf(typeof(T));
            T[] returnVal = new T[dataLength / sizeOfEntry];
            for (int idx = 0; idx < returnVal.Length; ++idx)
            {
                returnVal[idx] = new T();
                // Each record is handed the data starting at its own offset, idx times the record
                // size.
                returnVal[idx].Set(getInfoData.Skip(idx * sizeOfEntry).ToArray());
            }

            return returnVal;
        }

        /// <summary>
        /// Returns null when the data is shorter than the record's own size. Longer data is
        /// accepted, and the whole buffer is handed to Set.
        /// </summary>
        private static T GetInfoSingleObjectResult<T>(byte[] getInfoData, int dataLength) where T : class, ICmGetSet, new()
        {
            T returnVal = new T();
            if (returnVal.GetSize() > dataLength)
            {
                return null;
            }

            returnVal.Set(getInfoData);
            return returnVal;
        }
        #endregion
        #region CmGetInfoDllVersion
        /// <summary>
        /// Builds a version record for the wrapper itself, with the numbers taken from the assembly
        /// version and the date from the informational version attribute.
        /// </summary>
        private static CmVersion GetInfoGetDllVersion()
        {
            CmVersion cmVersion = new CmVersion();
            GetInfoDllVersionSetVersion(GetVersion(null), cmVersion);
            GetInfoDllVersionSetDate(cmVersion);
            return cmVersion;
        }

        /// <summary>
        /// Copies the four parts of the assembly version into the 16-bit fields, narrowing each one
        /// with a cast.
        /// </summary>
        private static void GetInfoDllVersionSetVersion(Version version, CmVersion cmVersion)
        {
            cmVersion.Version = (UInt16)version.Major;
            cmVersion.SubVersion = (UInt16)version.Minor;
            cmVersion.Build = (UInt16)version.Build;
            cmVersion.Count = (UInt16)version.Revision;
        }

        /// <summary>
        /// Takes the last space-separated token of the informational version and parses it with
        /// en-US month names as a four-digit year, a three-letter month abbreviation and a
        /// two-digit day, separated by hyphens. If the attribute is missing or the token does not
        /// match, the date fields keep their previous values.
        /// </summary>
        private static void GetInfoDllVersionSetDate(CmVersion cmVersion)
        {
            System.Reflection.AssemblyInformationalVersionAttribute[] attributes = (System.Reflection.AssemblyInformationalVersionAttribute[])
                System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyInformationalVersionAttribute), false);
            if (attributes != null && attributes.Length > 0)
            {
                string[] informationalVersion = attributes[0].InformationalVersion.Split(' ');
                if (informationalVersion.Length > 0)
                {
                    CultureInfo en_US = new CultureInfo("en-US");
                    try
                    {

                        // ParseExact throws on any other shape; the empty catch below keeps that
                        // exception from escaping.
                        DateTime vDate = DateTime.ParseExact(informationalVersion[informationalVersion.Length - 1], "yyyy-MMM-dd", en_US);
                        cmVersion.Year = (UInt16)(vDate.Year);
                        cmVersion.Month = (UInt16)(vDate.Month);
                        cmVersion.Day = (UInt16)(vDate.Day);
                    }
                    catch { }
                }
            }
        }
        #endregion
        #region CmGetLicenseInfo
        /// <summary>
        /// A null handle gives an empty array and InvalidParameter. Otherwise this uses count-based
        /// growth like GetBoxes, and the final count decides how many CmLicenseInfo records are
        /// read from the last span.
        /// </summary>
        internal static CmLicenseInfo[] GetLicenseInfo(HCMSysEntry hcmse)
        {
            if (hcmse == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return new CmLicenseInfo[0];
            }
            CommMemorySpan commMemory = _commMemory.Value.GetCommMemory(CommMemKeys.CmLicenseInfo);
            int returnVal = ExternDll.NativeCmGetLicenseInfo(hcmse, commMemory.Memory, (UInt32)commMemory.Count);
            while (returnVal > commMemory.Count && GetLastErrorCode2() == ErrorCodes2.BufferOverflow)
            {
                _commMemory.Value.SetCount(CommMemKeys.CmLicenseInfo, returnVal);
                commMemory = _commMemory.Value.GetCommMemory(CommMemKeys.CmLicenseInfo);
                returnVal = ExternDll.NativeCmGetLicenseInfo(hcmse, commMemory.Memory, (UInt32)commMemory.Count);
            }

            return Utility.ByteArrayToArray<CmLicenseInfo>(commMemory.Memory, returnVal);
        }
        #endregion
        #region CmGetServers
        /// <summary>
        /// The server names come back as one ASCII string separated by '|', and the span's Length
        /// is compared with the size needed. nNumberOfServers comes from the last native call.
        /// </summary>
        internal static string[] GetServers(CmGetServersOption ctrl, out int nNumberOfServers)
        {
            CommMemorySpan commMemory = _commMemory.Value.GetCommMemory(CommMemKeys.ServerString);
            int returnVal = ExternDll.NativeCmGetServers(ctrl, commMemory, out nNumberOfServers);

            while (returnVal > commMemory.Length && GetLastErrorCode2() == ErrorCodes2.BufferOverflow)
            {
                _commMemory.Value.SetDataSize(CommMemKeys.ServerString, returnVal);
                commMemory = _commMemory.Value.GetCommMemory(CommMemKeys.ServerString);
                returnVal = ExternDll.NativeCmGetServers(ctrl, commMemory, out nNumberOfServers);
            }

            string[] retArr = BuildServersString(returnVal);
            // In NameIpAddress mode the list alternates names and addresses, so consecutive pairs
            // are joined back with '|'. Example: name1, addr1, name2, addr2 becomes "name1|addr1"
            // and "name2|addr2". With three items, (3 + 1) / 2 = 2 slots are made and the last
            // item stays alone.
            if (ctrl == CmGetServersOption.NameIpAddress)
            {
                string[] retArr2 = new string[(retArr.Length + 1)/2];
                for (int index = 0; index < retArr.Length; index += 2)
                {
                    retArr2[index/2] = retArr[index];
                    if (index + 1 < retArr.Length)
                    {
                        retArr2[index/2] += "|" + retArr[index + 1];
                    }
                }
                return retArr2;
            }
            return retArr;
        }

        /// <summary>
        /// A length of 0 or 1, at most the terminator, means no servers and gives an empty array
        /// rather than an array holding one empty string.
        /// </summary>
        private static string[] BuildServersString(int length)
        {
            if (length <= 1)
            {
                return new string[0];
            }

            return ConversionTool.GetEncodedStringFromZeroTerminationStrippedBytes(_commMemory.Value.GetMemory(), 0, length, Encoding.ASCII).Split('|');
        }
        #endregion
        #region CmGetVersion
        /// <summary>
        /// Without a handle this is the wrapper's own assembly version. With a handle, the native
        /// Version info is queried, and a missing or too-short record gives 0.0.0.0.
        /// </summary>
        internal static Version GetVersion(HCMSysEntry hcmse)
        {
            if (hcmse == null) return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            CmVersion cmVersion = (CmVersion)GetInfo(hcmse, CmGetInfoOption.Version);
            if (cmVersion == null)
                return new Version(0, 0, 0, 0);

            return cmVersion.GetVersion();

        }
        #endregion
        #region CmReserveFirmItem
        /// <summary>
        /// cmReserveFi is always a new object, so callers never receive null; only the native call
        /// fills it.
        /// </summary>
        internal static bool ReserveFirmItem(HCMSysEntry hcmse,
            uint ulFirmCode,
            out CmReserveFi cmReserveFi)
        {
            cmReserveFi = new CmReserveFi();
            if (hcmse == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }

            return ExternDll.NativeCmReserveFirmItem(hcmse, ulFirmCode, cmReserveFi);
        }
        #endregion
        #region CmProgram
        #region CmCreateProductItemOption
        /// <summary>
        /// Requires a handle and an option object; the object is serialized to bytes for the native
        /// call.
        /// </summary>
        internal static bool CreateProductItemOption(HCMSysEntry hcmse, CmCreateProductItemOptionOption ctrl, object pio)
        {
            if (hcmse == null || pio == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }

            return ExternDll.NativeCmCreateProductItemOption(hcmse, ctrl, Serializer.ToByteArray(pio));
        }
        #endregion
        #region CmCreateSequence
        /// <summary>
        /// Builds a programming sequence in a buffer that holds the serialized ctrl at its start,
        /// and returns only the bytes the native call reports. If a larger size is reported
        /// together with BufferOverflow, the buffer is rebuilt at that size and the call repeated.
        /// Returns null on rejected input.
        /// </summary>
        internal static byte[] CreateSequence(HCMSysEntry hcmse,
            GlobalProgrammingOption ctrlFlags,
            ref CmCreateItem cmCreateItem,
            object ctrl)
        {
            if (hcmse == null || cmCreateItem == null || ctrl == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return null;
            }

            // SetBoxPassword is replaced by SetBoxPassword2 while every bit outside ItemMask is
            // kept, so both commands reach the native layer as the second form.
            if ((ctrlFlags & GlobalProgrammingOption.ItemMask) == GlobalProgrammingOption.SetBoxPassword)
            {
                ctrlFlags = (ctrlFlags & (~GlobalProgrammingOption.ItemMask)) | GlobalProgrammingOption.SetBoxPassword2;
            }

            int dataLength = GetCreateSequenceDataLen(ctrl);
            byte[] ctrlBuffer;
            do
            {
                // Each pass starts from a fresh buffer and copies the serialized ctrl into it
                // again, because the native call may have written into the previous one.
                ctrlBuffer = new byte[dataLength];
                byte[] ctrlData = Serializer.ToByteArray(ctrl);
                Array.Copy(ctrlData, 0, ctrlBuffer, 0, ctrlData.Length);
                dataLength = ExternDll.NativeCmCreateSequence(hcmse, ctrlFlags, cmCreateItem, ctrlBuffer);
            } while (dataLength > ctrlBuffer.Length && GetLastErrorCode2() == ErrorCodes2.BufferOverflow);
            // Take keeps only the reported length; when that is smaller than the buffer, the
            // trailing bytes are dropped.
            return ctrlBuffer.Take(dataLength).ToArray();
        }

        /// <summary>
        /// The two enabling-write types get a buffer of exactly their serialized size; any other
        /// control object gets 0xF000 bytes.
        /// </summary>
        private static int GetCreateSequenceDataLen(object ctrl)
        {
            if (ctrl is CmEnablingWriteAttachDetach || ctrl is CmEnablingWriteDelete)
            {
                return Serializer.SizeOf(ctrl);
            }

            return 0xF000;
        }
        #endregion
        #region CmProgram
        /// <summary>
        /// Looks up the control and verify sizes for the item in ctrl, pads abCtrl if needed and
        /// passes a zeroed verify buffer, which the native call may replace through ref. abVerify
        /// is an empty array on rejected input.
        /// </summary>
        internal static bool Program(HCMSysEntry hcmse,
            GlobalProgrammingOption ctrl,
            byte[] abCtrl,
            out byte[] abVerify)
        {
            abVerify = new byte[0];
            if (hcmse == null || abCtrl == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }

            (int ctrlLen, int verifyLen, bool exactLength) = GetProgramDataLen(ctrl);

            (byte[] data, var verifyData) = GetProgramData(abCtrl, ctrlLen, verifyLen, exactLength);
            abVerify = verifyData;
            return ExternDll.NativeCmProgram(hcmse, ctrl, data, ref abVerify);
        }
        #region GetProgramListData[Len]
        /// <summary>
        /// For each item, ctrlLen is the size of the expected control record and verifyLen the size
        /// of the verify buffer: 0xF000 for most items, and 0 where no verify data is used.
        /// exactLength is false where a shorter abCtrl may be zero-padded. Unknown items get
        /// ctrlLen 0 and a 0xF000 verify buffer.
        /// </summary>
        private static (int ctrlLen, int verifyLen, bool exactLength) GetProgramDataLen(GlobalProgrammingOption ctrl)
        {
            int ctrlLen;
            int verifyLen = 0;
            var exactLength = true;
            switch (ctrl & GlobalProgrammingOption.ItemMask)
            {
                case GlobalProgrammingOption.AddEnableBlock:
                    {
                        verifyLen = 0xF000;
                        ctrlLen = Serializer.SizeOf(typeof(CmEnablingWriteAdd));
                    }
                    break;
                case GlobalProgrammingOption.AddFirmItem:
                    {
                        exactLength = false;
                        verifyLen = 0xF000;
                        ctrlLen = Serializer.SizeOf(typeof(CmProgramAddFirmItem));
                    }
                    break;
                case GlobalProgrammingOption.AddProductItem:
                    {
                        exactLength = false;
                        verifyLen = 0xF000;
                        ctrlLen = Serializer.SizeOf(typeof(CmProgramAddProductItem));
                    }
                    break;
                case GlobalProgrammingOption.AttachEnableBlock:
                case GlobalProgrammingOption.DetachEnableBlock:
                    {
                        verifyLen = 0xF000;
                        ctrlLen = Serializer.SizeOf(typeof(CmEnablingWriteAttachDetach));
                    }
                    break;
                case GlobalProgrammingOption.ActivateFieldUpdate:
                    {
                        verifyLen = 0xF000;
                        ctrlLen = Serializer.SizeOf(typeof(CmActivateFieldUpdate));
                    }
                    break;
                case GlobalProgrammingOption.DeleteEnableBlock:
                    {
                        verifyLen = 0xF000;
                        ctrlLen = Serializer.SizeOf(typeof(CmEnablingWriteDelete));
                    }
                    break;
                case GlobalProgrammingOption.DeleteFirmItem:
                    {
                        // Deleting a firm item is the one case whose verify buffer is sized to a
                        // record instead of the fixed 0xF000.
                        verifyLen = Serializer.SizeOf(typeof(CmValidateDeleteFi));
                        ctrlLen = Serializer.SizeOf(typeof(CmProgramDeleteFirmItem));
                    }
                    break;
                case GlobalProgrammingOption.DeleteProductItem:
                    {
                        verifyLen = 0xF000;
                        ctrlLen = Serializer.SizeOf(typeof(CmProgramDeleteProductItem));
                    }
                    break;
                case GlobalProgrammingOption.SetBoxControl:
                    {
                        verifyLen = 0;
                        ctrlLen = Serializer.SizeOf(typeof(CmProgramBoxControl));
                    }
                    break;
                case GlobalProgrammingOption.SetBoxLock:
                    {
                        verifyLen = 0;
                        ctrlLen = Serializer.SizeOf(typeof(CmProgramBoxLock));
                    }
                    break;
                case GlobalProgrammingOption.SetFirmKey:
                    {
                        verifyLen = 0;
                        // The firm key control is a fixed 32 bytes rather than a serialized record
                        // size.
                        ctrlLen = 32;
                    }
                    break;
                case GlobalProgrammingOption.SetUserKey:
                    {
                        verifyLen = 0;
                        ctrlLen = Serializer.SizeOf(typeof(CmProgramUserKey));
                    }
                    break;
                case GlobalProgrammingOption.UpdateFirmItem:
                    {
                        exactLength = false;
                        verifyLen = 0xF000;
                        ctrlLen = Serializer.SizeOf(typeof(CmProgramUpdateFirmItem));
                    }
                    break;
                case GlobalProgrammingOption.UpdateProductItem:
                    {
                        exactLength = false;
                        verifyLen = 0xF000;
                        ctrlLen = Serializer.SizeOf(typeof(CmProgramUpdateProductItem));
                    }
                    break;
                case GlobalProgrammingOption.UpdateEnableBlock:
                    {
                        exactLength = false;
                        verifyLen = 0xF000;
                        ctrlLen = Serializer.SizeOf(typeof(CmEnablingEnableBlockItem));
                    }
                    break;
                // ItemMask used as the item value itself passes a single 4-byte integer.
                case GlobalProgrammingOption.ItemMask:
                    {
                        verifyLen = 0;
                        ctrlLen = sizeof(Int32);
                    }
                    break;
                case GlobalProgrammingOption.SetEnableBlock:
                case GlobalProgrammingOption.EnableItem:
                case GlobalProgrammingOption.DisableItem:
                case GlobalProgrammingOption.TempEnableItem:
                    {
                        verifyLen = 0xF000;
                        ctrlLen = Serializer.SizeOf(typeof(CmEnableContext));
                        exactLength = false;
                    }
                    break;
                default:
                    {
                        ctrlLen = 0;
                        verifyLen = 0xF000;
                    }
                    break;
            }
            return (ctrlLen, verifyLen, exactLength);
        }

        /// <summary>
        /// Allocates the zeroed verify buffer and decides the control bytes. A caller buffer at
        /// least ctrlLen long, or any buffer when exactLength is set, is used as it is. Example:
        /// ctrlLen 100 with a 60-byte ctrl and exactLength false gives 100 bytes whose last 40 are
        /// zero.
        /// </summary>
        private static (byte[] data, byte[] verifyData) GetProgramData(byte[] ctrl, int ctrlLen, int verifyLen, bool exactLength)
        {
            byte[] data = new byte[verifyLen];
            if (ctrlLen <= ctrl.Length || exactLength)
                return (ctrl, data);

            // no exact length but ctrl is smaller than ctrlLen
            byte[] ctrlBuffer = new byte[ctrlLen];
            Array.Copy(ctrl, ctrlBuffer, ctrl.Length);
            return (ctrlBuffer, data);
        }
        #endregion
        #endregion
        #endregion
        #region CmValidateEntry
        /// <summary>
        /// All three inputs must be non-null; the validation itself is done by the native call.
        /// </summary>
        internal static bool ValidateEntry(HCMSysEntry hcmse,
            CmValidateEntryOption ctrl,
            CmBoxInfo cmBoxInfo,
            byte[] abValidate)
        {
            if (hcmse == null || cmBoxInfo == null || abValidate == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }
            return ExternDll.NativeCmValidateEntry(hcmse, ctrl, cmBoxInfo, abValidate);
        }
        #endregion
        #region CmValidateEntry2
        /// <summary>
        /// Unlike ValidateEntry, the handle is not checked and may be null. signedListKeyInfo stays
        /// null on rejected input; otherwise it is a new object that the native call fills.
        /// </summary>
        internal static bool ValidateEntry2(HCMSysEntry hcmse,
            CmValidateEntryOption ctrl,
            CmBoxInfo cmBoxInfo,
            byte[] abValidate,
            out CmSignedListKeyInfo signedListKeyInfo)
        {
            signedListKeyInfo = null;
            if (cmBoxInfo == null || abValidate == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }
            signedListKeyInfo = new CmSignedListKeyInfo();
            return ExternDll.NativeCmValidateEntry2(hcmse, ctrl, cmBoxInfo, abValidate, signedListKeyInfo);
        }
        #endregion
        #region CmCreateLicenseFile
        /// <summary>
        /// The firm key must be non-empty as well as non-null.
        /// </summary>
        internal static bool CreateLicenseFile(HCMSysEntry hcmse,
            CmLicenseInfo cmLicenseInfo,
            byte[] abFirmKey)
        {
            if (hcmse == null || cmLicenseInfo == null || abFirmKey == null || abFirmKey.Length == 0)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }

            return ExternDll.NativeCmCreateLicenseFile(hcmse, cmLicenseInfo, abFirmKey);
        }
        #endregion
        #region CmRemoteUpdate
        #region CmGetRemoteContext

        /// <summary>
        /// Needs at least one firm code. In file mode the native call writes racFile itself, and
        /// success means it handled every firm code. In buffer mode the context goes into the
        /// LtContext slot, which is enlarged to the reported length on BufferOverflow. The call
        /// repeats while fewer than all firm codes were handled and the error is still
        /// BufferOverflow.
        /// </summary>
        internal static bool GetRemoteContext(ref string racFile,
            CmGetContextFileOption ctrl,
            HCMSysEntry hcmBox,
            uint[] firmCodes,
            RemoteUpdateMode mode)
        {
            if (firmCodes == null || firmCodes.Length == 0)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }

            if (mode == RemoteUpdateMode.IniFile)
            {
                return ExternDll.NativeCmGetRemoteContext(hcmBox, ctrl, racFile, firmCodes) == firmCodes.Length;
            }

            CommMemorySpan commMemory;
            int trials;
            UInt32 length;
            do
            {
                commMemory = _commMemory.Value.GetCommMemory(CommMemKeys.LtContext);
                trials = ExternDll.NativeCmGetRemoteContextBuffer(hcmBox, ctrl, commMemory, firmCodes, out length);
                // The buffer is grown inside the loop body, so the next pass picks up the larger
                // span at the top of the loop.
                if (length > commMemory.Length && 
                    GetLastErrorCode2() == ErrorCodes2.BufferOverflow)
                {
                    _commMemory.Value.SetDataSize(CommMemKeys.LtContext, (int)length);
                }
            } while (trials < firmCodes.Length && GetLastErrorCode2() == ErrorCodes2.BufferOverflow);

            if (trials == firmCodes.Length)
            {
                // racFile is changed only on full success; a failed call leaves the caller's
                // string as it was.
                racFile = ConversionTool.GetEncodedStringFromZeroTerminationStrippedBytes(commMemory.Memory, 0, (int)length, Encoding.UTF8);
                return true;
            }

            return false;
        }
#endregion
#region CmSetRemoteUpdate

        /// <summary>
        /// Either a non-empty path or string, or a non-empty buffer, must be given. In file mode
        /// the file's bytes replace any buffer; in string mode the string is converted to ASCII
        /// bytes only when no buffer was passed; other modes use the buffer as given. Returns 1 on
        /// success and 0 otherwise.
        /// </summary>
        internal static int SetRemoteUpdate(string rauFile,
            byte[] buffer,
            HCMSysEntry hcmBox,
            RemoteUpdateMode mode)
        {
            if ((rauFile == null || "" == rauFile) && (buffer == null || buffer.Length == 0))
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return 0;
            }

            switch (mode)
            {
                case RemoteUpdateMode.IniFile:
                    {
                        // A missing file is reported as UpdateFailed, not InvalidParameter.
                        if (!File.Exists(rauFile))
                        {
                            SetLastErrorCode2(ErrorCodes2.UpdateFailed);
                            return 0;
                        }
                        buffer = File.ReadAllBytes(rauFile);
                    }
                    break;

                case RemoteUpdateMode.MemoryString:
                    {
                        if (buffer == null)
                        {
                            buffer = ConversionTool.GetBytesFromEncodedString(rauFile, null, Encoding.ASCII, false);
                        }
                    }
                    break;
            }

            return RunCmExecuteRemoteUpdate(hcmBox, buffer);
        }
#endregion
#region CmListRemoteUpdate
        /// <summary>
        /// Lists the serial numbers in an update, first into a 100-slot array. If the native call
        /// reports more serials than fit, an array of exactly that size is filled with fresh
        /// CmSerial objects and the same call is made again. Example: 130 serials overflow the
        /// first pass, so the second uses 130 slots. A count of zero on either pass gives an empty
        /// array and false.
        /// </summary>
        internal static bool ListRemoteUpdate(string rauFile, out CmSerial[] serials, RemoteUpdateMode mode)
        {
            SetLastErrorCode2(ErrorCodes2.NoError);

            int iLink = 100;
            CmSerial[] serialMax = new CmSerial[iLink];
            int nSerials;
            switch (mode)
            {
                case RemoteUpdateMode.IniFile:
                    {
                        nSerials = ExternDll.NativeCmListRemoteUpdate(rauFile, serialMax);
                    }
                    break;
                case RemoteUpdateMode.MemoryString:
                    {
                        nSerials = ExternDll.NativeCmListRemoteUpdateBuffer(rauFile, serialMax);
                    }
                    break;
                default:
                    {
                        SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                        serials = new CmSerial[0];
                        return false;
                    }
            }

           // The native error code is copied into the thread-local slot after each pass, replacing
           // the NoError set at the start.
           SetLastErrorCode2((ErrorCodes2)ExternDll.NativeCmGetLastErrorCode());
            if (nSerials == 0)
            {
                serials = new CmSerial[0];
                return false;
            }

            // When the count fits, only the first nSerials slots are copied out.
            if (serialMax.Length >= nSerials)
            {
                serials = new CmSerial[nSerials];
                Array.Copy(serialMax, 0, serials, 0, nSerials);
                return true;
            }
            else
            {
                // Too many items in rauFile.
                serialMax = new CmSerial[nSerials];
                for (int loop = 0; loop < nSerials; loop++)
                {
                    serialMax[loop] = new CmSerial();
                }

                switch (mode)
                {
                    case RemoteUpdateMode.IniFile:
                        {
                            nSerials = ExternDll.NativeCmListRemoteUpdate(rauFile, serialMax);
                        }
                        break;
                    case RemoteUpdateMode.MemoryString:
                        {
                            nSerials = ExternDll.NativeCmListRemoteUpdateBuffer(rauFile, serialMax);
                        }
                        break;
                    default:
                        {
                            SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                            serials = new CmSerial[0];
                            return false;
                        }
                }

                SetLastErrorCode2((ErrorCodes2)ExternDll.NativeCmGetLastErrorCode());
                if (nSerials == 0)
                {
                    serials = new CmSerial[0];
                    return false;
                }

                // The whole second array is returned; its size is the count reported by the first
                // pass.
                serials = new CmSerial[serialMax.Length];
                Array.Copy(serialMax, 0, serials, 0, serialMax.Length);
                return true;
            }
        }
#endregion
#region CmExecuteRemoteUpdate

        /// <summary>
        /// The string is converted to UTF-8 and copied into an array one byte longer, whose last
        /// byte stays zero as a terminator. Example: "[x]" is three bytes plus the zero, four in
        /// all. A null string is forwarded as a null byte array.
        /// </summary>
        internal static bool ExecuteRemoteUpdate(HCMSysEntry hcmSubSystem,
            CmExecuteRemoteUpdateOption ctrl,
            string buffer,
            CmFas[] cmFasSelect,
            out CmFas[] cmFasResult)
        {
            if (buffer == null)
            {
                return ExecuteRemoteUpdate(hcmSubSystem, ctrl, (byte[])null, cmFasSelect, out cmFasResult);
            }

            byte[] baBuffer = Encoding.UTF8.GetBytes(buffer);
            byte[] cbBuffer = new byte[baBuffer.Length + 1];
            Array.Copy(baBuffer, 0, cbBuffer, 0, baBuffer.Length);
            return ExecuteRemoteUpdate(hcmSubSystem, ctrl, cbBuffer, cmFasSelect, out cmFasResult);
        }

        /// <summary>
        /// Any bytes before a recognized start are stripped first. The result array starts empty,
        /// so the first call works as a size probe. While the call fails with BufferOverflow, the
        /// array is reallocated to the size the native layer reports in nSize and the call
        /// repeated. Returns true when the native status is non-zero.
        /// </summary>
        internal static bool ExecuteRemoteUpdate(HCMSysEntry hcmSubSystem,
            CmExecuteRemoteUpdateOption ctrl,
            byte[] buffer,
            CmFas[] cmFasSelect,
            out CmFas[] cmFasResult)
        {
            if (buffer != null && buffer.Length > 0)
            {
                buffer = SkipAllInvalidCharactersAtTheBeginning(buffer);
            }

            UInt32 nSize = 0;
            int iStatus;
            do
            {
                // nSize holds the size reported by the previous pass, 0 on the first.
                cmFasResult = new CmFas[nSize];
                iStatus = ExternDll.NativeCmExecuteRemoteUpdate(hcmSubSystem, ctrl, buffer, cmFasSelect, cmFasResult, out nSize);
            } while (iStatus == 0 && GetLastErrorCode2() == ErrorCodes2.BufferOverflow);
            return iStatus != 0;
        }
#endregion
#region RunCmExecuteRemoteUpdate
        /// <summary>
        /// Runs an import-and-apply update. A serial-number selection is passed only when four
        /// conditions hold, checked left to right by the &amp;&amp; chain. The handle's access
        /// options must be readable and have their 32 bit clear, the handle's serial must be found,
        /// and the update must not be a CmAct license. IsCmActLicense makes its own native call in
        /// list mode, so it runs only when the earlier tests pass.
        /// </summary>
        private static int RunCmExecuteRemoteUpdate(HCMSysEntry hcm, byte[] buffer)
        {
            CmFas[] cmFasResult;

            CmFas selectedFas = new CmFas();
            selectedFas.Select = CmFas.OptionSelect.SelectSerialnumber;
            CmFas[] cmFasSelect = null;
            CmCredential.Option cmOption;
            if (Utility.GetHandleAccessCtrl(hcm, out cmOption) &&
                (32 != ((int)cmOption & 32)) &&
                Utility.GetSerialNumberForHandle(hcm, out selectedFas.Mask, out selectedFas.Serial) &&
                !IsCmActLicense(hcm, buffer))
            {
                // License is not a CmActLicense, so the serial number might be useful.
                cmFasSelect = new CmFas[1];
                cmFasSelect[0] = selectedFas;
            }

            var success = ExecuteRemoteUpdate(hcm, CmExecuteRemoteUpdateOption.Import | CmExecuteRemoteUpdateOption.ApplyLicense, buffer, cmFasSelect, out cmFasResult);
            if (!success)
            {
                var errCode = GetLastErrorCode2();
                // On UpdateFailed, the per-item results are searched for the first entry whose
                // Result is not NoError, and that code replaces the general one. If every entry
                // reports NoError, UpdateFailed stays.
                if (ErrorCodes2.UpdateFailed == errCode)
                {
                    // Update was refused. Check all reasons, why the calling did fail.
                    errCode = ErrorCodes2.NoError;
                    for (int idx = 0; idx < cmFasResult.Length && errCode == ErrorCodes2.NoError; ++idx)
                    {
                        errCode = (ErrorCodes2)cmFasResult[idx].Result;
                    }

                    if (errCode != ErrorCodes2.NoError)
                    {
                        SetLastErrorCode2(errCode);
                    }
                }
            }

            return success ? 1 : 0;
        }

        /// <summary>
        /// Lists the update's contents and treats it as a CmAct license only when exactly one item
        /// is listed and every bit of the constant is set in its ItemType. A failed listing or more
        /// than one item gives false.
        /// </summary>
        private static bool IsCmActLicense(HCMSysEntry hcm, byte[] buffer)
        {
            const int cmActLicenseItemType = unchecked((int)0x80000001);
            bool isCmActLicense = false;

            CmFas[] fasResult;
            if (ExecuteRemoteUpdate(hcm, CmExecuteRemoteUpdateOption.CmdList, buffer, null, out fasResult) &&
                1 == fasResult.Length)
            {
                isCmActLicense = (cmActLicenseItemType == (cmActLicenseItemType & (int)fasResult[0].ItemType));
            }

            return isCmActLicense;
        }
        #endregion
        #endregion
        #region CmEnablingWriteApplicationKey
        /// <summary>
        /// Serializes ctrl and passes the bytes; returns the native result, or 0 for rejected
        /// input.
        /// </summary>
        internal static int EnablingWriteApplicationKey(HCMSysEntry hcmse,
            CmEnablingWriteApplicationKeyOption ctrlFlags,
            object ctrl)
        {
            if (hcmse == null || ctrl == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return 0;
            }

            return ExternDll.NativeCmEnablingWriteApplicationKey(hcmse, ctrlFlags, Serializer.ToByteArray(ctrl));
        }

        #endregion
        #region CmEnablingGetApplicationContext
        /// <summary>
        /// cmAppContext is always a fresh object, filled only by the native call.
        /// </summary>
        internal static bool EnablingGetApplicationContext(HCMSysEntry hcmse,
            out CmEnablingAppContext cmAppContext)
        {
            cmAppContext = new CmEnablingAppContext();
            if (hcmse == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }

            return ExternDll.NativeCmEnablingGetApplicationContext(hcmse, cmAppContext);
        }
        #endregion
        #region CmEnablingGetChallenge
        /// <summary>
        /// Starts with a buffer of abChallengeLength bytes. The native call returns the challenge
        /// length, and a larger value together with BufferOverflow makes the loop reallocate to
        /// that size and try again. abChallenge is an empty array on rejected input; a non-zero
        /// final length means success.
        /// </summary>
        internal static bool EnablingGetChallenge(HCMSysEntry hcmse,
            CmEnablingAppContext cmAppContext,
            out byte[] abChallenge,
            uint abChallengeLength)
        {
            abChallenge = new byte[0];
            if (hcmse == null || cmAppContext == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }

            int tmp = (int)abChallengeLength;
            do
            {
                abChallenge = new byte[tmp];
                tmp = ExternDll.NativeCmEnablingGetChallenge(hcmse, cmAppContext, abChallenge);
            } while (tmp > abChallengeLength && GetLastErrorCode2() == ErrorCodes2.BufferOverflow);
            return tmp != 0;
        }
        #endregion
        #region CmEnablingSendResponse
        /// <summary>
        /// All three inputs must be non-null before the response is passed to the native call.
        /// </summary>
        internal static bool EnablingSendResponse(HCMSysEntry hcmse,
            CmEnablingAppContext cmAppContext,
            byte[] abResponse)
        {
            if (hcmse == null || cmAppContext == null || abResponse == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }

            return ExternDll.NativeCmEnablingSendResponse(hcmse, cmAppContext, abResponse);
        }
        #endregion
        #region CmCtcs

        /// <summary>
        /// Only the handle is checked; the server string is passed on as given, including null.
        /// </summary>
        internal static bool SetCertifiedTimeUpdate(HCMSysEntry hcmse, string strCtcsServer)
        {
            if (hcmse == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }

            return ExternDll.NativeCmSetCertifiedTimeUpdate(hcmse, strCtcsServer);
        }
        #endregion
        #region CmValidateSignature
        #region CmCalculateDigest
        /// <summary>
        /// digest stays null unless the native call sets it; only input is checked here.
        /// </summary>
        internal static bool CalculateDigest(byte[] input,
            uint digestLength,
            out byte[] digest)
        {
            digest = null;
            if (input == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }

            return ExternDll.NativeCmCalculateDigest(input, digestLength, out digest);
        }
        #endregion
        #region CmCalculateSignature

        /// <summary>
        /// signature is null on rejected input and is set only by the native call.
        /// </summary>
        internal static bool CalculateSignature(HCMSysEntry hcmse,
            CmAuthenticate auth,
            out byte[] signature)
        {
            signature = null;
            if (hcmse == null || auth == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }

            return ExternDll.NativeCmCalculateSignature(hcmse, auth, out signature);
        }

        /// <summary>
        /// Same checks as CalculateSignature; login and the requested signature length are passed
        /// through unchecked.
        /// </summary>
        internal static bool CalculateSignature2(HCMSysEntry hcmse,
            uint login,
            CmAuthenticate2 auth,
            uint signatureLength,
            out byte[] signature)
        {
            signature = null;
            if (hcmse == null || auth == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }

            return ExternDll.NativeCmCalculateSignature2(hcmse, login, auth, signatureLength, out signature);
        }
        #endregion
        #region CmGetPublicKey
        /// <summary>
        /// pubKey is null on rejected input.
        /// </summary>
        internal static bool GetPublicKey(HCMSysEntry hcmse, CmAuthenticate auth, out byte[] pubKey)
        {
            pubKey = null;
            if (hcmse == null || auth == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }

            return ExternDll.NativeCmGetPublicKey(hcmse, auth, out pubKey);
        }

        /// <summary>
        /// pubKey starts as an empty CmPublicKey rather than null, so callers get an object even on
        /// rejected input; the native call replaces it.
        /// </summary>
        internal static bool GetPublicKey2(HCMSysEntry hcmse,
            uint login,
            CmAuthenticate2 auth,
            out CmPublicKey pubKey)
        {
            pubKey = new CmPublicKey();
            if (hcmse == null || auth == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }

            return ExternDll.NativeCmGetPublicKey2(hcmse, login, auth, out pubKey);
        }
        #endregion
        #region CmValidateSignature
        /// <summary>
        /// The key and the signature must each hold at least 64 bytes; a shorter one is
        /// InvalidParameter before any native call. The null checks come first, so Length is never
        /// read on null.
        /// </summary>
        internal static bool ValidateSignature(CmAuthenticate auth,
            byte[] signature,
            byte[] pubKey)
        {
            if (auth == null || signature == null || pubKey == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }

            if (pubKey.Length < 64 || signature.Length < 64)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }
            return ExternDll.NativeCmValidateSignature(auth, signature, pubKey);
        }

        /// <summary>
        /// Same checks as ValidateSignature, for the CmAuthenticate2 form.
        /// </summary>
        internal static bool ValidateSignature2(CmAuthenticate2 auth2,
            byte[] signature,
            byte[] pubKey)
        {
            if (auth2 == null || signature == null || pubKey == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }

            if (pubKey.Length < 64 || signature.Length < 64)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }
            return ExternDll.NativeCmValidateSignature2(auth2, signature, pubKey);
        }
        #endregion
        #endregion
        #region CmEnablingActLicens
        /// <summary>
        /// Turns any input into bytes: null becomes an empty array, an ICmGetSet object gives its
        /// Get() bytes, and anything else goes through the Serializer. The calls then resolve to
        /// the private byte-array overload, because returnVal is an out byte[].
        /// </summary>
        internal static bool CmActLicenseControl(HCMSysEntry hcmse,
            CmActLicenseControlOption ctrl,
            object data,
            out byte[] returnVal)
        {
            if (data == null)
            {
                return CmActLicenseControl(hcmse, ctrl, new byte[0], out returnVal);
            }
            if (data is ICmGetSet)
            {
                return CmActLicenseControl(hcmse, ctrl, ((ICmGetSet)data).Get(), out returnVal);
            }
            return CmActLicenseControl(hcmse, ctrl, Serializer.ToByteArray(data), out returnVal);
        }

        /// <summary>
        /// Runs the raw call and, for the commands listed, deserializes the reply into the matching
        /// record. A reply shorter than that record gives InvalidParameter and false. Other
        /// commands succeed with returnVal left null.
        /// </summary>
        internal static bool CmActLicenseControl(HCMSysEntry hcmse, CmActLicenseControlOption ctrl, byte[] data, out object returnVal)
        {
            returnVal = null;
            if (!CmActLicenseControl(hcmse, ctrl, data, out byte[] returnData))
            {
                return false;
            }
            switch (ctrl)
            {
                case CmActLicenseControlOption.SetupLicenseStep1:
                case CmActLicenseControlOption.CreateActivationStep2:
                case CmActLicenseControlOption.CreateActivationStep2A:
                {
                    if (returnData.Length >= Serializer.SizeOf(typeof(CmActDigest)))
                    {
                        returnVal = (CmActDigest)Serializer.FromByteArray(typeof(CmActDigest), returnData);
                    }
                    else
                    {
                        SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                        return false;
                    }
                    break;
                }
                case CmActLicenseControlOption.GetFileInfo:
                {
                    if (returnData.Length >= Serializer.SizeOf(typeof(CmActFileInfo)))
                    {
                        returnVal = (CmActFileInfo)Serializer.FromByteArray(typeof(CmActFileInfo), returnData);
                    }
                    else
                    {
                        SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                        return false;
                    }
                    break;
                }
                case CmActLicenseControlOption.GetFileInfo2:
                {
                    if (returnData.Length >= Serializer.SizeOf(typeof(CmActFileInfo2)))
                    {
                        returnVal = (CmActFileInfo2)Serializer.FromByteArray(typeof(CmActFileInfo2), returnData);
                    }
                    else
                    {
                        SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                        return false;
                    }
                    break;
                }
                case CmActLicenseControlOption.CreateActivationStep1:
                {
                    if (returnData.Length >= Serializer.SizeOf(typeof(CmActSymKey)))
                    {
                        returnVal = (CmActSymKey)Serializer.FromByteArray(typeof(CmActSymKey), returnData);
                    }
                    else
                    {
                        SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                        return false;
                    }
                    break;
                }

                case CmActLicenseControlOption.GetInstallationId:
                case CmActLicenseControlOption.SplitInstallationId:
                {
                    if (returnData.Length >= Serializer.SizeOf(typeof(CmActActivation)))
                    {
                        returnVal = (CmActActivation)Serializer.FromByteArray(typeof(CmActActivation), returnData);
                    }
                    else
                    {
                        SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                        return false;
                    }
                    break;
                }
            }

            return true;
        }

        /// <summary>
        /// For Register and the two file-info commands, bytes before the first recognized start are
        /// dropped first. The reply grows in the ActLicenseControl slot on BufferOverflow and is
        /// copied into a new array of the reported length; a zero length gives an empty array and
        /// false.
        /// </summary>
        private static bool CmActLicenseControl(HCMSysEntry hcmse, CmActLicenseControlOption ctrl, byte[] data, out byte[] returnVal)
        {
            returnVal = new byte[0];
            if (hcmse == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }

            switch (ctrl)
            {
                case CmActLicenseControlOption.Register:
                case CmActLicenseControlOption.GetFileInfo:
                case CmActLicenseControlOption.GetFileInfo2:
                {
                    data = SkipAllInvalidCharactersAtTheBeginning(data);
                    break;
                }
            }
            CommMemorySpan commMemory = _commMemory.Value.GetCommMemory(CommMemKeys.ActLicenseControl);
            int returns = ExternDll.NativeCmActLicenseControl(hcmse, ctrl, data, commMemory);
            while (returns > commMemory.Length && GetLastErrorCode2() == ErrorCodes2.BufferOverflow)
            {
                _commMemory.Value.SetDataSize(CommMemKeys.ActLicenseControl, returns);
                commMemory = _commMemory.Value.GetCommMemory(CommMemKeys.ActLicenseControl);
                returns = ExternDll.NativeCmActLicenseControl(hcmse, ctrl, data, commMemory);
            }

            returnVal = new byte[returns];
            Array.Copy(_commMemory.Value.GetMemory(), 0, returnVal, 0, returnVal.Length);
            return returns != 0;
        }


        #endregion
        #region CmRevalidateBox
        /// <summary>
        /// Only the handle is checked; ctrl is passed on unchanged.
        /// </summary>
        internal static bool RevalidateBox(HCMSysEntry hcmse,
            uint ctrl)
        {
            if (hcmse == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }
            return ExternDll.NativeCmRevalidateBox(hcmse, ctrl);
        }
        #endregion
        #region CmReadProfilingEntry
        /// <summary>
        /// Needs a handle and a non-empty entry name. The value comes back as UTF-8 text in the
        /// ProfilingEntry slot, which grows on BufferOverflow. value is an empty string on rejected
        /// input and the decoded text otherwise; a zero length returns false.
        /// </summary>
        internal static bool ReadProfilingEntry(HCMSysEntry hcmse, uint ctrl, string entryName, out string value)
        {
            value = "";
            if (hcmse == null || String.IsNullOrEmpty(entryName))
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }
            CommMemorySpan commMemory = _commMemory.Value.GetCommMemory(CommMemKeys.ProfilingEntry);
            int returnVal = ExternDll.NativeCmReadProfilingEntry(hcmse, ctrl, entryName, commMemory);
            while (returnVal > commMemory.Length && GetLastErrorCode2() == ErrorCodes2.BufferOverflow)
            {
                _commMemory.Value.SetDataSize(CommMemKeys.ProfilingEntry, returnVal);
                commMemory = _commMemory.Value.GetCommMemory(CommMemKeys.ProfilingEntry);
                returnVal = ExternDll.NativeCmReadProfilingEntry(hcmse, ctrl, entryName, commMemory);
            }
         
            value = ConversionTool.GetEncodedStringFromZeroTerminationStrippedBytes(_commMemory.Value.GetMemory(), 0, returnVal, Encoding.UTF8);
            return returnVal != 0;
        }
        #endregion 
        #region CmBorrow
        /// <summary>
        /// Needs a handle and a non-null server string; a non-zero native result means success.
        /// </summary>
        internal static bool Borrow(HCMSysEntry hcmse, uint ctrl, uint borrowTime, string server)
        {
            if (hcmse == null || server == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }
            return ExternDll.NativeCmBorrow(hcmse, ctrl, borrowTime, server) != 0;
        }
        #endregion
        #region CmLtCreateContext
        /// <summary>
        /// contextForPull is not checked and may be null. The context buffer grows on either
        /// BufferOverflow or TransferBufferOverflow, and the result is the first returnVal bytes of
        /// the calling thread's memory.
        /// </summary>
        internal static bool CmLtCreateContext(HCMSysEntry hcmse,
            CmLtFlags ctrl,
            CmLtRequest requestData,
            byte[] contextForPull,
            out byte[] context)
        {
            context = new byte[0];

            if (hcmse == null || requestData == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }

            CommMemorySpan commMemory = _commMemory.Value.GetCommMemory(CommMemKeys.LtContext);
            int returnVal = ExternDll.NativeCmLtCreateContext(hcmse, ctrl, requestData, contextForPull, commMemory);
            while (returnVal > commMemory.Length &&
                (GetLastErrorCode2() == ErrorCodes2.BufferOverflow || GetLastErrorCode2() == ErrorCodes2.TransferBufferOverflow))
            {
                _commMemory.Value.SetDataSize(CommMemKeys.LtContext,returnVal);
                commMemory = _commMemory.Value.GetCommMemory(CommMemKeys.LtContext);
                returnVal = ExternDll.NativeCmLtCreateContext(hcmse, ctrl, requestData, contextForPull, commMemory);
            }

            // ToArray copies the bytes into a new array, so later calls that reuse the LtContext
            // slot do not change the caller's context.
            context = _commMemory.Value.GetMemory().Take(returnVal).ToArray();
            return returnVal != 0;
        }
        #endregion
        #region CmLtDoTransfer
        /// <summary>
        /// request must be non-empty. Uses the same growth rule as context creation, on the
        /// LtUpdate slot, and returns the first returnVal bytes as the update.
        /// </summary>
        internal static bool CmLtDoTransfer(HCMSysEntry hcmse,
            CmLtFlags ctrl,
            CmLtTransfer transfer,
            byte[] request,
            out byte[] update)
        {
            update = new byte[0];

            if (hcmse == null || transfer == null || request == null || request.Length == 0)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }

            CommMemorySpan commMemory = _commMemory.Value.GetCommMemory(CommMemKeys.LtUpdate);
            int returnVal = ExternDll.NativeCmLtDoTransfer(hcmse, ctrl, transfer, request, commMemory);
            while (returnVal > commMemory.Length &&
                   (GetLastErrorCode2() == ErrorCodes2.BufferOverflow || GetLastErrorCode2() == ErrorCodes2.TransferBufferOverflow))
            {
                _commMemory.Value.SetDataSize(CommMemKeys.LtUpdate,returnVal);
                commMemory = _commMemory.Value.GetCommMemory(CommMemKeys.LtUpdate);
                returnVal = ExternDll.NativeCmLtDoTransfer(hcmse, ctrl, transfer, request, commMemory);
            }

            update = _commMemory.Value.GetMemory().Take(returnVal).ToArray();
            return returnVal != 0;
        }
        #endregion
        #region CmLtImportUpdate
        /// <summary>
        /// The update must be non-null and non-empty; the native result is reduced to a bool.
        /// </summary>
        internal static bool CmLtImportUpdate(HCMSysEntry hcmse, CmLtFlags ctrl, byte[] update)
        {
            if (hcmse == null || update == null || update.Length == 0)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }

            // clear all CmLtFlags.OptionsMask bits to force option 0 
            CmLtFlags options = ctrl & ~(CmLtFlags.OptionsMask);

            return ExternDll.NativeCmLtImportUpdate(hcmse, options, update) != 0;
        }
        #endregion
        #region CmLtCreateReceipt
        /// <summary>
        /// The receipt grows in the LtReceipt slot on either overflow code and is returned as a
        /// copy of the reported length; it is an empty array on rejected input.
        /// </summary>
        internal static bool CmLtCreateReceipt(HCMSysEntry hcmse,
            CmLtFlags ctrl,
            CmLtRequest requestData,
            out byte[] receipt)
        {
            receipt = new byte[0];
            if (hcmse == null || requestData == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }

            // clear all CmLtFlags.OptionsMask bits to force CmLtFlags.OptionsNone 
            CmLtFlags options = ctrl & ~(CmLtFlags.OptionsMask);

            CommMemorySpan commMemory = _commMemory.Value.GetCommMemory(CommMemKeys.LtReceipt);
            int returnVal = ExternDll.NativeCmLtCreateReceipt(hcmse, options, requestData, commMemory);
            while (returnVal > commMemory.Length &&
                (GetLastErrorCode2() == ErrorCodes2.BufferOverflow || GetLastErrorCode2() == ErrorCodes2.TransferBufferOverflow))
            {
                _commMemory.Value.SetDataSize(CommMemKeys.LtReceipt,returnVal);
                commMemory = _commMemory.Value.GetCommMemory(CommMemKeys.LtReceipt);
                returnVal = ExternDll.NativeCmLtCreateReceipt(hcmse, options, requestData, commMemory);
            }

            receipt = _commMemory.Value.GetMemory().Take(returnVal).ToArray();
            return returnVal != 0;
        }
        #endregion
        #region CmLtConfirmTransfer
        /// <summary>
        /// The receipt must be non-null and non-empty; a non-zero native result means success.
        /// </summary>
        internal static bool CmLtConfirmTransfer(HCMSysEntry hcmse, CmLtFlags ctrl, byte[] receipt)
        {
            if (hcmse == null || receipt == null || receipt.Length == 0)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }

            // clear all CmLtFlags.OptionsMask bits to force CmLtFlags.OptionsNone 
            CmLtFlags options = ctrl & ~(CmLtFlags.OptionsMask);

            return ExternDll.NativeCmLtConfirmTransfer(hcmse, options, receipt) != 0;
        }
        #endregion
        #region CmLtCleanup
        /// <summary>
        /// Only the handle is checked; a non-zero native result means success.
        /// </summary>
        internal static bool CmLtCleanup(HCMSysEntry hcmse, CmLtCleanupOption ctrl)
        {
            if (hcmse == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }

            return ExternDll.NativeCmLtCleanup(hcmse, ctrl) != 0;
        }
        #endregion
        #region CmLtLiveTransfer
        /// <summary>
        /// Needs two non-null handles and a transfer description; handles with the same handle
        /// value are rejected, so source and target must differ.
        /// </summary>
        internal static bool CmLtLiveTransfer(HCMSysEntry hcmseFrom,
            HCMSysEntry hcmseTo,
            CmLtFlags ctrl,
            CmLtTransfer ltTransfer)
        {
            SetLastErrorCode2(ErrorCodes2.InvalidParameter);
            if (hcmseFrom == null || hcmseTo == null ||
                ltTransfer == null || hcmseFrom.handle == hcmseTo.handle)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }

            return ExternDll.NativeCmLtLiveTransfer(hcmseFrom, hcmseTo, ctrl, ltTransfer) != 0;
        }
        #endregion
        /// <summary>
        /// Tests whether the four bytes at adr are 0x50 0x4B 0x03 0x04, the ZIP local file header
        /// signature. With fewer than four bytes left it returns false, which keeps the index reads
        /// in range.
        /// </summary>
        private static bool HasTmrZipHeader(byte[] buffer, int adr)
        {
            if (buffer.Length - adr < 4)
            {
                return false;
            }

            return (buffer[adr + 3] == 0x04) && (buffer[adr + 2] == 0x03) && (buffer[adr + 1] == 0x4B) && (buffer[adr] == 0x50);
        }

        /// <summary>
        /// Returns a copy that starts at the first '[' byte, 0x1A byte or ZIP signature. Example: a
        /// UTF-8 byte order mark (EF BB BF) before '[' is dropped, so '[' comes first. If none is
        /// found, every byte is skipped and an empty array is returned; null comes back as null.
        /// </summary>
        private static byte[] SkipAllInvalidCharactersAtTheBeginning(byte[] baBuffer)
        {
            if (baBuffer == null)
            {
                return baBuffer;
            }

            int offset = 0;
            int len = baBuffer.Length;
            // len counts the bytes left from offset, so the loop stops at the end of the buffer.
            while (len > 0)
            {
                if (baBuffer[offset] == '[' ||
                    baBuffer[offset] == 0x1A || // suspend character int UTF8
                    HasTmrZipHeader(baBuffer, offset))
                {
                    break;
                }

                offset++;
                len--;
            }
            // The copy holds exactly the bytes from the stop point to the end.
            byte[] returnValue = new byte[len];
            Array.Copy(baBuffer, offset, returnValue, 0, len);
            return returnValue;
        }

        #region CmConvertTime
        /// <summary>
        /// The flag is passed to the native call as a raw uint, with no checks on either argument.
        /// </summary>
        internal static bool CmConvertTime(CmConvertTimeOption conversionFlag, CmTime cmtime)
        {
            return ExternDll.NativeCmConvertTime((uint)conversionFlag, cmtime);
        }
        #endregion

        #region CmAPIInfo
        /// <summary>
        /// Returns the native pointer unchanged; this wrapper does not read or release it.
        /// </summary>
        internal static IntPtr CmAPIInfo()
        {
            return ExternDll.NativeCmAPIInfo();
        }
        #endregion

        #region CmCloudContainerControl
        /// <summary>
        /// Only the handle is checked, so data may be null. The reply grows in the
        /// CloudContainerControl slot on BufferOverflow and is copied into a new array of the
        /// reported length; zero gives an empty array and false.
        /// </summary>
        internal static bool CmCloudContainerControl(HCMSysEntry hcmse, uint ctrl, byte[] data, out byte[] returnVal)
        {
            returnVal = new byte[0];
            if (hcmse == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }

            CommMemorySpan commMemory = _commMemory.Value.GetCommMemory(CommMemKeys.CloudContainerControl);
            int returns = ExternDll.NativeCmCloudContainerControl(hcmse, ctrl, data, commMemory);
            while (returns > commMemory.Length && GetLastErrorCode2() == ErrorCodes2.BufferOverflow)
            {
                _commMemory.Value.SetDataSize(CommMemKeys.CloudContainerControl, returns);
                commMemory = _commMemory.Value.GetCommMemory(CommMemKeys.CloudContainerControl);
                returns = ExternDll.NativeCmCloudContainerControl(hcmse, ctrl, data, commMemory);
            }

            returnVal = new byte[returns];
            Array.Copy(_commMemory.Value.GetMemory(), 0, returnVal, 0, returnVal.Length);
            return returns != 0;
        }
        #endregion

        #region UVD
        #region CmLoginUvd
        /// <summary>
        /// The native call returns a 32-bit login value, where 0 means failure; a non-zero value is
        /// wrapped in a CmUvdLogin. returnVal is a default CmUvdLogin whenever false is returned.
        /// </summary>
        internal static bool LoginUvd(HCMSysEntry hcmse, CmLoginUvdOption ctrl, UInt16 index, string password, out CmUvdLogin returnVal)
        {
            returnVal = new CmUvdLogin();
            if (hcmse == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }
            UInt32 ret = ExternDll.NativeCmLoginUvd(hcmse.handle, (UInt32)ctrl, index, password);
            if (ret == 0)
            {
                return false;
            }
            returnVal = new CmUvdLogin(ret);
            return true;
        }
        #endregion
        #region CmLogoutUvd
        /// <summary>
        /// A login that fails IsValid is rejected before any native call; a non-zero native result
        /// means success.
        /// </summary>
        internal static bool LogoutUvd(CmUvdLogin login)
        {
            if (!login.IsValid())
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }
            return ExternDll.NativeCmLogoutUvd(login.Get()) != 0;
        }
        #endregion
        #region CmNewSessionUvd
        /// <summary>
        /// Same IsValid check as LogoutUvd before a new session is started.
        /// </summary>
        internal static bool NewSessionUvd(CmUvdLogin login)
        {
            if (!login.IsValid())
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }
            return ExternDll.NativeCmNewSessionUvd(login.Get()) != 0;
        }
        #endregion
        #region CmReadUvd
        /// <summary>
        /// Starts with a buffer of toRead bytes; the native call returns a byte count. A larger
        /// count together with BufferOverflow reallocates to that size and retries. Any last error
        /// other than NoError, or a negative count, gives false. Otherwise dest is cut to the
        /// count: 100 requested and 40 returned leave 40 bytes.
        /// </summary>
        internal static bool ReadUvd(HCMSysEntry hcmse, CmReadUvdOption ctrl, UInt16 index, CmUvdLogin login, UInt32 startIndex, UInt32 toRead, out byte[] dest)
        {
            dest = new byte[0];
            if (hcmse == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }
            Int32 ret = (Int32)toRead;
            do
            {
                dest = new byte[ret];
                ret = ExternDll.NativeCmReadUvd(hcmse.handle, (UInt32)ctrl, index, login.Get(), startIndex, toRead, dest);
            } while (ret > dest.Length && GetLastErrorCode2() == ErrorCodes2.BufferOverflow);

            if (GetLastErrorCode2() != ErrorCodes2.NoError || ret < 0)
            {
                return false;
            }
            Array.Resize(ref dest, ret);
            return true;
        }
        #endregion
        #region CmWriteUvd
        /// <summary>
        /// Needs a handle and non-null data. The login's Get() value and the subtype are passed as
        /// given, and a non-zero native result means success.
        /// </summary>
        internal static bool WriteUvd(HCMSysEntry hcmse, CmWriteUvdOption ctrl, UInt16 index, CmUvdLogin login, UInt16 subType, byte[] data)
        {
            if (hcmse == null || data == null)
            {
                SetLastErrorCode2(ErrorCodes2.InvalidParameter);
                return false;
            }
            return ExternDll.NativeCmWriteUvd(hcmse.handle, (UInt32)ctrl, index, login.Get(), subType, data) != 0;
        }
        #endregion
        #endregion UVD

    }
}
