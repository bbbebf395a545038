/*
 * Sizes one reusable byte buffer for passing data to and from native calls, keyed by CommMemKeys.
 * Each key has an element count per instance, seeded from CommMemDefaults, and an element size
 * shared by all instances, taken from the static table or 1 byte when the key is absent. The byte
 * size of a key's data is count times element size. Callers set a count with SetCount or
 * SetDataSize, then call GetCommMemory, which first grows the buffer to fit. All keys share the
 * same array, so data for one key is not kept apart from another's.
 */
using System;
using System.Collections.Generic;

namespace CodeMeter.Communication
{
    class CommunicationMemory
    {
        /// <summary>
        /// Default element counts per key. Any key missing from the switch falls to Standard, a
        /// count of one element.
        /// </summary>
        private static class CommMemDefaults
        {
            private const int CmBoxEntry = 5;
            private const int CmBoxEntry2 = 5;
            private const int CmLicenseInfo = 5;
            private const int CmBoxInfo = 2;
            private const int CmEntryData = 5;
            private const int CmInternalEntryInfo = 5;
            private const int CmEnablingEnableBlockItemList = 5;
            private const int CmEnablingEnableLookupEntryFi = 5;
            private const int CmEnablingEnableLookupEntryPi = 5;
            private const int CmEnableContext = 5;
            private const int CmNetInfoCluster = 5;
            private const int CmNetInfoUser = 5;
            private const int CmNetInfoUserExt = 5;
            private const int CmBorrowItem = 5;
            private const int ServerString = 120;
            private const int ProfilingString = 100;

            /// <summary>
            /// Multiplied by the CmBoxEntry2 size registered for ListBuffer, this leaves room for
            /// 128 such entries.
            /// </summary>
            private const int ListBuffer = 128;

            /// <summary>
            /// LtContext, LtUpdate and LtReceipt have no entry in _elementSizes, so these counts
            /// are byte sizes directly. LtContext at 5000 and LtUpdate at 20000 both exceed the
            /// initial 2640-byte buffer and make it grow.
            /// </summary>
            private const int LtContext = 5000;            
            private const int LtUpdate = 20000;            
            private const int LtReceipt = 2000;
            private const int LtHistory = 10;

            private const int CmNamedUser = 5;
            private const int ListAllPi = 40;
            private const int PiText = 2;
            /// <summary>
            /// ActLicenseControl and BoxIoControl also fall back to a 1-byte element size, so each
            /// asks for 126976 bytes, the largest default here.
            /// </summary>
            private const int ActLicenseControl = 126976;
            private const int BoxIoControl = 126976;
            private const int ErrorText = 1000;
            private const int Standard = 1;

            /// <summary>
            /// One element of the fixed 8192-byte size set in the static constructor gives 8192
            /// bytes.
            /// </summary>
            private const int CloudContainerControl = 1;

            /// <summary>
            /// Called once for each enum value when an instance builds its count table.
            /// ProfilingEntry maps to the ProfilingString constant.
            /// </summary>
            internal static int GetDefault(CommMemKeys key)
            {
                switch (key)
                {
                    case CommMemKeys.CmBoxEntry:
                        return CmBoxEntry;
                    case CommMemKeys.CmBoxEntry2:
                        return CmBoxEntry2;
                    case CommMemKeys.CmLicenseInfo:
                        return CmLicenseInfo;
                    case CommMemKeys.CmBoxInfo:
                        return CmBoxInfo;
                    case CommMemKeys.CmEntryData:
                        return CmEntryData;
                    case CommMemKeys.CmInternalEntryInfo:
                        return CmInternalEntryInfo;
                    case CommMemKeys.CmEnablingEnableBlockItemList:
                        return CmEnablingEnableBlockItemList;
                    case CommMemKeys.CmEnablingEnableLookupEntryFi:
                        return CmEnablingEnableLookupEntryFi;
                    case CommMemKeys.CmEnablingEnableLookupEntryPi:
                        return CmEnablingEnableLookupEntryPi;
                    case CommMemKeys.CmEnableContext:
                        return CmEnableContext;
                    case CommMemKeys.CmNetInfoCluster:
                        return CmNetInfoCluster;
                    case CommMemKeys.CmNetInfoUser:
                        return CmNetInfoUser;
                    case CommMemKeys.CmNetInfoUserExt:
                        return CmNetInfoUserExt;
                    case CommMemKeys.CmBorrowItem:
                        return CmBorrowItem;
                    case CommMemKeys.ServerString:
                        return ServerString;
                    case CommMemKeys.ListBuffer:
                        return ListBuffer;
                    case CommMemKeys.ProfilingEntry:
                        return ProfilingString;

                    case CommMemKeys.LtContext:
                        return LtContext;

                    case CommMemKeys.LtUpdate:
                        return LtUpdate;

                    case CommMemKeys.LtReceipt:
                        return LtReceipt;

                    case CommMemKeys.LtHistory:
                        return LtHistory;

                    case CommMemKeys.CmNamedUser:
                        return CmNamedUser;
                    case CommMemKeys.ListAllPi:
                        return ListAllPi;
                    case CommMemKeys.PiText:
                        return PiText;
                    case CommMemKeys.ActLicenseControl:
                        return ActLicenseControl;
                    case CommMemKeys.BoxIoControl:
                        return BoxIoControl;
                    case CommMemKeys.ErrorText:
                        return ErrorText;

                    case CommMemKeys.CloudContainerControl:
                        return CloudContainerControl;

                    // Keys without their own case start with one element, including the InfoData
                    // keys, ResetTime and SystemStatus.
                    default:
                        return Standard;
                }
            }
        }

        /// <summary>
        /// Element size in bytes for each key, filled once by the static constructor and shared by
        /// every instance. GetElementSize treats keys that are not present as 1 byte each.
        /// </summary>
        private static readonly
        Dictionary<CommMemKeys, int> _elementSizes = new Dictionary<CommMemKeys, int>();

        /// <summary>
        /// After construction this holds one entry for every CommMemKeys value. It is changed only
        /// through SetCount and SetDataSize.
        /// </summary>
        private Dictionary<CommMemKeys, int> _communicationMemoryCounts;
        /// <summary>
        /// Starts at 2640 bytes. ResizeBuffer replaces it only with a larger array, so it never
        /// shrinks.
        /// </summary>
        private byte[] _memory = new byte[2640];

        internal CommunicationMemory()
        {
            // The counts must exist before any GetCount lookup, because the dictionary indexer
            // throws KeyNotFoundException for a missing key.
            InitCommunicationMemoryTable();
        }

        /// <summary>
        /// Runs once before the class is first used. Serializer.SizeOf builds an instance of
        /// ICmGetSet types and asks for its GetSize; other types get their marshal size. Some keys
        /// share one type: both lookup keys use CmEnablingEnableLookupEntry, and InfoDataEnableInfo
        /// reuses CmEnableContext.
        /// </summary>
        static CommunicationMemory()
        {
            _elementSizes[CommMemKeys.CmBoxEntry] = Managing.Serializer.SizeOf(typeof(CmBoxEntry));
            _elementSizes[CommMemKeys.CmBoxEntry2] = Managing.Serializer.SizeOf(typeof(CmBoxEntry2));
            _elementSizes[CommMemKeys.CmNetInfoUser] = Managing.Serializer.SizeOf(typeof(CmNetInfoUser));
            _elementSizes[CommMemKeys.CmNetInfoUserExt] = Managing.Serializer.SizeOf(typeof(CmNetInfoUserExt));
            _elementSizes[CommMemKeys.InfoDataSystem] = Managing.Serializer.SizeOf(typeof(CmSystem));
            _elementSizes[CommMemKeys.InfoDataUsbChipInfo] = Managing.Serializer.SizeOf(typeof(CmUsbChipInfo));
            _elementSizes[CommMemKeys.InfoDataCredential] = Managing.Serializer.SizeOf(typeof(CmCredential));
            _elementSizes[CommMemKeys.InfoDataCmActLicenseInfo] = Managing.Serializer.SizeOf(typeof(CmActLicenseInfo));
            _elementSizes[CommMemKeys.InfoDataCmActErrorInfo] = Managing.Serializer.SizeOf(typeof(CmActErrorInfo));
            _elementSizes[CommMemKeys.InfoDataCmBorrowClient] = Managing.Serializer.SizeOf(typeof(CmBorrowClient));
            _elementSizes[CommMemKeys.InfoDataCmBorrowData] = Managing.Serializer.SizeOf(typeof(CmBorrowData));
            _elementSizes[CommMemKeys.ListAllPi] = Managing.Serializer.SizeOf(typeof(CmPiEntryBase));
            _elementSizes[CommMemKeys.CmLicenseInfo] = Managing.Serializer.SizeOf(typeof(CmLicenseInfo));
            _elementSizes[CommMemKeys.CmBoxInfo] = Managing.Serializer.SizeOf(typeof(CmBoxInfo));
            _elementSizes[CommMemKeys.CmEntryData] = Managing.Serializer.SizeOf(typeof(CmEntryData));
            _elementSizes[CommMemKeys.CmInternalEntryInfo] = Managing.Serializer.SizeOf(typeof(CmInternalEntryInfo));
            _elementSizes[CommMemKeys.CmEnablingEnableBlockItemList] =
                Managing.Serializer.SizeOf(typeof(CmEnablingEnableBlockItemList));
            _elementSizes[CommMemKeys.CmEnablingEnableLookupEntryFi] =
                Managing.Serializer.SizeOf(typeof(CmEnablingEnableLookupEntry));
            _elementSizes[CommMemKeys.CmEnablingEnableLookupEntryPi] =
                Managing.Serializer.SizeOf(typeof(CmEnablingEnableLookupEntry));
            _elementSizes[CommMemKeys.CmEnableContext] = Managing.Serializer.SizeOf(typeof(CmEnableContext));
            _elementSizes[CommMemKeys.InfoDataEnableInfo] = Managing.Serializer.SizeOf(typeof(CmEnableContext));
            _elementSizes[CommMemKeys.CmNetInfoCluster] = Managing.Serializer.SizeOf(typeof(CmNetInfoCluster));
            _elementSizes[CommMemKeys.CmBorrowItem] = Managing.Serializer.SizeOf(typeof(CmBorrowItem));
            _elementSizes[CommMemKeys.InfoDataBoxControl] = Managing.Serializer.SizeOf(typeof(CmBoxControl));
            _elementSizes[CommMemKeys.InfoDataBoxSecurity] = Managing.Serializer.SizeOf(typeof(CmBoxSecurity));
            _elementSizes[CommMemKeys.InfoDataBoxTime] = Managing.Serializer.SizeOf(typeof(CmBoxTime));
            _elementSizes[CommMemKeys.InfoDataMemInfo] = Managing.Serializer.SizeOf(typeof(CmMemInfo));
            _elementSizes[CommMemKeys.InfoDataMemInfo2] = Managing.Serializer.SizeOf(typeof(CmMemInfo2));
            _elementSizes[CommMemKeys.InfoDataSignedTime] = Managing.Serializer.SizeOf(typeof(CmSignedTime));
            _elementSizes[CommMemKeys.InfoDataVersion] = Managing.Serializer.SizeOf(typeof(CmVersion));
            _elementSizes[CommMemKeys.InfoDataChipInfo] = Managing.Serializer.SizeOf(typeof(CmChipInfo));
            // Box status and, further down, ResetTime are single primitives, so their sizes are
            // one UInt32 and one UInt64 rather than a structure size.
            _elementSizes[CommMemKeys.InfoDataBoxStatus] = Managing.Serializer.UInt32Size;
            _elementSizes[CommMemKeys.InfoDataBoxInfo] = Managing.Serializer.SizeOf(typeof(CmBoxInfo));
            _elementSizes[CommMemKeys.InfoDataEntryInfo] = Managing.Serializer.SizeOf(typeof(CmBoxEntry));
            _elementSizes[CommMemKeys.InfoDataEntryInfo2] = Managing.Serializer.SizeOf(typeof(CmBoxEntry2));
            _elementSizes[CommMemKeys.InfoDataSecurityVersion] = Managing.Serializer.SizeOf(typeof(CmSecurityVersion));
            _elementSizes[CommMemKeys.InfoDataCmActVersion] = Managing.Serializer.SizeOf(typeof(CmVersion));
            _elementSizes[CommMemKeys.ListBuffer] = Managing.Serializer.SizeOf(typeof(CmBoxEntry2));
            _elementSizes[CommMemKeys.CmNamedUser] = Managing.Serializer.SizeOf(typeof(CmNamedUser));
            _elementSizes[CommMemKeys.PiText] = Managing.Serializer.SizeOf(typeof(CmEntryData));
            _elementSizes[CommMemKeys.ResetTime] = Managing.Serializer.UInt64Size;
            _elementSizes[CommMemKeys.SystemStatus] = Managing.Serializer.SizeOf(typeof(CmSystemStatus));
            _elementSizes[CommMemKeys.Communication] = Managing.Serializer.SizeOf(typeof(CmCommunication));
            _elementSizes[CommMemKeys.LtTransferOptions] = Managing.Serializer.SizeOf(typeof(CmLtTransferOptions));
            _elementSizes[CommMemKeys.LtHistory] = Managing.Serializer.SizeOf(typeof(CmLtHistory));
            _elementSizes[CommMemKeys.CloudLicenseInfo] = Managing.Serializer.SizeOf(typeof(CmCloudLicenseInfo));
            // A fixed element size, not derived from a type.
            _elementSizes[CommMemKeys.CloudContainerControl] = 8192;
        }
        
        /// <summary>
        /// The resize must come before the span is built, so that Length never exceeds
        /// Memory.Length. Count is in elements and Length is in bytes. Memory is the same array
        /// GetMemory returns, not a copy.
        /// </summary>
        internal CommMemorySpan GetCommMemory( CommMemKeys key )
        {
            ResizeBuffer( key );
            CommMemorySpan memory = new CommMemorySpan()
            {
                Memory = _memory, 
                Count = GetCount( key ), 
                Length = GetDataSize( key )
            };
            
            return memory;
        }

        internal void SetCount( CommMemKeys key, int count )
        {
            // Overwrites the count without any range check. The next GetDataSize or GetCommMemory
            // for this key uses the new value.
            _communicationMemoryCounts[key] = count;
        }

        private void InitCommunicationMemoryTable()
        {
            _communicationMemoryCounts = new Dictionary<CommMemKeys, int>();
            // Enum.GetValues yields every defined value, so each key gets a count. A duplicated
            // numeric value only reassigns the same entry.
            foreach ( CommMemKeys key in Enum.GetValues( typeof ( CommMemKeys ) ) )
            {
                _communicationMemoryCounts[key] = CommMemDefaults.GetDefault( key );
            }
        }
        
        private int GetCount( CommMemKeys key )
        {
            return _communicationMemoryCounts[key];
        }

        internal int GetDataSize( CommMemKeys key )
        {
            // Example: LtReceipt has a count of 2000 and an element size of 1, giving 2000 bytes.
            // PiText has a count of 2, giving twice the size of CmEntryData.
            return GetCount( key ) * GetElementSize( key );
        }

        internal void SetDataSize( CommMemKeys key, int newSize )
        {
            // Integer division truncates. With an element size of 40 and newSize 100, the count
            // becomes 2, so GetDataSize later reports 80, not 100. For 1-byte keys the count
            // equals newSize.
            int newCount = newSize / GetElementSize( key );
            SetCount( key, newCount );
        }
        
        internal byte[] GetMemory()
        {
            // After a ResizeBuffer this may be a different array object than one returned earlier.
            return _memory;
        }

        private int GetElementSize( CommMemKeys key )
        {
            // The fallback of 1 means keys without a registered type are counted in plain bytes.
            return _elementSizes.ContainsKey( key ) ? _elementSizes[key] : 1;
        }

        private void ResizeBuffer( CommMemKeys key )
        {
            int dataSize = GetDataSize( key );
            // Grows only when the key's data would not fit. The new array is zero-filled, and the
            // previous contents are not copied over.
            if ( dataSize > _memory.Length )
            {
                _memory = new byte[dataSize];
            }
        }
    }
}
