#pragma warning disable 1591

namespace CodeMeter
{
    /// <summary>
    ///     Access type used for network communication between client and server
    /// </summary>
    /// <remarks>
    ///     <para>
    ///         This enumeration implicitly provides information whether strict matching of server version and library
    ///         version is required or not. This is important for mixed versions like requesting a license from a CM Stick/Net 2.40
    ///         within a CmDongle 2.41 environment.
    ///     </para>
    /// </remarks>
    /// <version>
    ///     <para>Added into CodeMeter 2.30.</para>
    ///     <para>Modified in CodeMeter 2.41.</para>
    /// </version>
    [System.Flags]
    public enum CmAccessOption
    {
        /// <summary>
        ///     Access local device only
        /// </summary>
        Local = 0,

        /// <summary>
        ///     Access LAN device first/only
        /// </summary>
        Lan = 0x01,

        /// <summary>
        ///     Access local device first, then LAN devices
        /// </summary>
        LocalLan = 0x02,

        /// <summary>
        ///     Access LAN device first, then local device
        /// </summary>
        LanLocal = 0x03,

        /// <summary>
        ///     Access WAN device
        /// </summary>
        LanWan = 0x11,

        /// <summary>
        /// WAN variant of LocalLan: 0x10 | 0x02. Masking with CmdMask keeps both bits.
        /// </summary>
        LocalLanWan = 0x12,

        /// <summary>
        /// WAN variant of LanLocal: 0x10 | 0x03.
        /// </summary>
        LanWanLocal = 0x13,

        /// <summary>
        /// Covers bits 0x01, 0x02 and 0x10, so (value &amp; CmdMask) yields one of the seven access
        /// modes above. The members are not independent bits (LanLocal = Lan | LocalLan, and Local
        /// is 0, so HasFlag(Local) is always true). Compare the masked value with == rather than
        /// HasFlag.
        /// </summary>
        CmdMask = 0x13
    }

    /// <summary>
    /// Command codes for a CmActLicense control block. The values are alternatives, not flags. All
    /// of them, 0x11 through 0x24, lie inside Mask (0x7F), so the command is found by comparing
    /// (value &amp; Mask) with a member.
    /// </summary>
    public enum CmActLicenseControlOption
    {
        /// <summary>
        ///     Control block requests creation of the particular CmActLicense information block
        /// </summary>
        CreateLicenseInformation = 0x11,

        /// <summary>
        ///     Control block requests setup of a license
        /// </summary>
        SetupLicense = 0x12,

        /// <summary>
        ///     Control block requests setup of a license in two steps
        /// </summary>
        SetupLicenseStep1 = 0x13,

        /// <summary>
        ///     Control block requests setup of a license in second step (one only)
        /// </summary>
        SetupLicenseStep2 = 0x14,

        /// <summary>
        ///     Control block requests user registration/revocation steps as identified by TransactionState enumeration type
        /// </summary>
        /// <remarks>
        ///     <para>
        ///         This command is introduced to simplify registration/revocation steps for all kinds of users.
        ///         Currently CmActLicense supports the two operations.
        ///         The registration consists of multiple transaction steps identified with
        ///         <see cref="CmTransactionState.InitialRequest">InitialRequest</see>,
        ///         <see cref="CmTransactionState.ChallengeResponse">ChallengeResponse</see>,
        ///         <see cref="CmTransactionState.FinalRequest">FinalRequest</see> and
        ///         <see cref="CmTransactionState.FinalResponse">FinalResponse</see>.
        ///         The revokation consists of:
        ///         <see cref="CmTransactionState.ChallengeRequest">ChallengeRequest</see> and
        ///         <see cref="CmTransactionState.Response">Response</see>
        ///         (the later being used by both).
        ///     </para>
        /// </remarks>
        /// <version>
        ///     Added in CodeMeter 4.40.
        /// </version>
        Register = 0x15,

        /// <summary>
        ///     Control block requests update of license data (container must already exists)
        /// </summary>
        UpdateLicenseData = 0x16,

        /// <summary>
        ///     Control block requests creation of new activation code from template key
        /// </summary>
        ActivationCode = 0x17,

        /// <summary>
        ///     Control block requests setup of license from activation code
        /// </summary>
        LicenseByCode = 0x18,

        /// <summary>
        ///     Control block requests a new license using information from Remote Setup operation
        /// </summary>
        Request = 0x19,

        /// <summary>
        ///     Control block requests creation of new activation code from template key (first step)
        /// </summary>
        CreateActivationStep1 = 0x1A,

        /// <summary>
        ///     Control block requests creation of new activation code from template key (second step, first part with decryption)
        /// </summary>
        CreateActivationStep2 = 0x1B,

        /// <summary>
        ///     Control block requests creation of new activation code from template key (final step, second part of step two)
        /// </summary>
        CreateActivationStep3 = 0x1C,

        /// <summary>
        ///     Control block requests removal of a license (or product item of container)
        /// </summary>
        Remove = 0X1D,

        /// <summary>
        ///     Control block requests generic information about a license file
        /// </summary>
        GetFileInfo = 0x1E,

        /// <summary>
        ///     Request the installation ID for a contextualized license store. Does not use any additional data in
        ///     CmStructActLicense.
        /// </summary>
        /// <version>
        ///     Added in CodeMeter 4.60
        /// </version>
        GetInstallationId = 0x1F,

        /// <summary>
        ///     Request to analyze and split an installation ID as provided by
        ///     <see cref="CmActLicenseControlOption.GetInstallationId">GetInstallationId</see>.
        /// </summary>
        /// <version>
        ///     Added in CodeMeter 4.60
        /// </version>
        SplitInstallationId = 0x20,

        /// <summary>
        ///     Request to get the raw template key bytes
        /// </summary>
        /// <version>
        ///     Added in CodeMeter 5.00
        /// </version>
        GetTemplateKey = 0x21,

        /// <summary>
        /// Request to analyze and split an activation code as provided by the License Store 
        /// </summary>
        /// <version>
        /// Added in CodeMeter 5.00
        /// </version>
        SplitActivationCode = 0x22,

        /// <summary>
        /// Request for extended file information including references to activations
        /// </summary>
        /// <version>
        /// Added in CodeMeter 5.00
        /// </version>
        GetFileInfo2 = 0x23,

        /// <summary>
        /// Create Activation Code Step 2A
        /// </summary>
        /// <version>
        /// Added in CodeMeter 5.20
        /// </version>
        CreateActivationStep2A = 0x24,

        /// <summary>
        ///     Mask for command selection
        ///     <note type="note">Only relevant bits should be used.</note>
        /// </summary>
        Mask = 0x7F
    }

    /// <summary>
    ///     Allowed event combinations to check in parameter CheckFlags during a call to <see cref="CmDll.CmCheckEvents">CmCheckEvents()</see>.
    /// </summary>
    /// <remarks>
    ///     <para>
    ///         Events can be enabled while calling <see cref="CmDll.CmCheckEvents">CmCheckEvents()</see>. If an enabled event
    ///         occurs the method will return immediately. To bypass event handling meanwhile, event checking can be disabled.
    ///     </para>
    ///     <para>
    ///         <b>Example:</b> Bypassing legacy event handling
    ///     </para>
    ///     <para>In system software, it is recommended to disable the events and at the same time run the
    ///         legacy event handling as an independent background operation.
    ///     </para>
    ///     <para>
    ///         <b>Example:</b> Constantly checking events
    ///     </para>
    ///     <para>
    ///         Normally one instance of the program permanently checks for events.
    ///         To avoid losing events, one should directly call <see cref="CmDll.CmCheckEvents">CmCheckEvents()</see>
    ///         right after processing an event message.
    ///     </para>
    /// </remarks>
    [System.Flags]
    public enum CmCheckEventsOption
    {
        /// <summary>
        ///     Event checking is disabled
        /// </summary>
        Error = 0x00,

        /// <summary>
        ///     A previously accessible device was removed from the system
        /// </summary>
        BoxRemoved = 0x01,

        /// <summary>
        ///     A connected device was replaced by another one
        /// </summary>
        BoxReplaced = 0x02,

        /// <summary>
        ///     A new device was connected
        /// </summary>
        BoxAdded = 0x04,

        /// <summary>
        ///     A network connection was lost
        /// </summary>
        NetworkLost = 0x08,

        /// <summary>
        ///     A device was reconnected via a different path
        /// </summary>
        NetworkReplaced = 0x10,

        /// <summary>
        ///     Entry or license data was modified by another process or device
        /// </summary>
        EntryModified = 0x20,

        /// <summary>
        ///     An unit counter was exhausted
        /// </summary>
        ThresholdUnitCounter = 0x40,

        /// <summary>
        ///     An expiration time was reached
        /// </summary>
        ThresholdExpirationTime = 0x80,

        /// <summary>
        ///     A server was disconnected on server host
        /// </summary>
        ServerTerminated = 0x100,

        /// <summary>
        ///     The license of a device was modified to be enabled
        ///     after or during a software authorization process
        /// </summary>
        BoxEnabled = 0x200,

        /// <summary>
        ///     The license of a device was modified to be disabled
        ///     after or during a software authorization process
        /// </summary>
        BoxDisabled = 0x400,

        /// <summary>
        ///     A license was modified (additions and removals are
        ///     signaled with the corresponding bits as well)
        /// </summary>
        EntryAltered = 0x800,

        /// <summary>
        ///     A provided signal event was already released.
        /// </summary>
        ReleaseEvent = 0x800000
    }

    /// <summary>
    /// Two alternative conversion directions, compared by equality. Both values have bit 0x80 set,
    /// so testing a single bit cannot tell them apart.
    /// </summary>
    public enum CmConvertTimeOption : uint
    {
        SecondsToCalendar = 0x81,

        CalendarToSeconds = 0x82
    }
    /// <summary>
    /// The low four bits (CmdMask, 0x0F) select the object, 0x00 through 0x0E. The bits from
    /// 0x00010000 up are modifiers OR'd onto it. Example: Add | ExpirationTime | Relative =
    /// 0x00010000 | 0x02 | 0x00200000 = 0x00210002. The enum has no [Flags] attribute, so such
    /// combinations print as plain numbers. ProductCode is 0 and is identified only as (value &amp;
    /// CmdMask) == 0.
    /// </summary>
    public enum CmCreateProductItemOptionOption
    {
        // first byte describes objects to handle

        /// <summary>
        ///     ProductCode object
        /// </summary>
        ProductCode = 0x00,

        /// <summary>
        ///     FeatureMap object
        /// </summary>
        FeatureMap = 0x01,

        /// <summary>
        ///     ExpirationTime object
        /// </summary>
        ExpirationTime = 0x02,

        /// <summary>
        ///     ActivationTime object
        /// </summary>
        ActivationTime = 0x03,

        /// <summary>
        ///     UnitCounter object
        /// </summary>
        UnitCounter = 0x04,

        /// <summary>
        ///     ProtectedData object
        /// </summary>
        ProtectedData = 0x05,

        /// <summary>
        ///     ExtendedProtectedData object
        /// </summary>
        ExtendedProtectedData = 0x06,

        /// <summary>
        ///     HiddenData object
        /// </summary>
        HiddenData = 0x07,

        /// <summary>
        ///     ProductData object
        /// </summary>
        SecretData = 0x08,

        /// <summary>
        ///     UserData object
        /// </summary>
        UserData = 0x09,

        /// <summary>
        ///     Text object
        /// </summary>
        Text = 0x0A,

        /// <summary>
        ///     Delete all objects
        /// </summary>
        DeleteAll = 0x0B,

        /// <summary>
        ///     ProductItemDependency object
        /// </summary>
        ChangeDependency = 0x0C,

        /// <summary>
        /// UsagePeriod object
        /// </summary>
        UsagePeriod = 0x0D,

        /// <summary>
        /// Maintenance object
        /// </summary>
        MaintenancePeriod = 0x0E,

        /// <summary>
        /// Mask of objects to handle
        /// </summary>
        CmdMask = 0x0F,

        /// <summary>
        ///     <para>
        ///         Add an object (depends on low byte). If an object is already available, it will be overwritten and no
        ///         warning will be returned (from this version of CodeMeter on, before it was just ignored).
        ///         If the object is not available yet, it will be added (from this version of CodeMeter on, before it was ignored).
        ///     </para>
        ///     <para>
        ///         <b>Version:</b> <see cref="CmConstants.DateOfChange">1.40d</see>
        ///     </para>
        /// </summary>
        Add = 0x00010000,

        /// <summary>
        ///     <para>Update an object (depends on low byte).</para>
        ///     <para>
        ///         <b>Version:</b> <see cref="CmConstants.DateOfChange">1.40d</see>
        ///     </para>
        /// </summary>
        Update = 0x00020000,

        /// <summary>
        ///     <para>
        ///         Internal use only: Used to move PIO entries. Not to be used by customers, because the TransactionCode then
        ///         wouldn't fit.
        ///     </para>
        ///     <para>
        ///         <b>Version:</b> <see cref="CmConstants.DateOfChange">1.40d</see>
        ///     </para>
        /// </summary>
        DeletePio = 0x00100000,

        /// <summary>
        ///     <para>
        ///         Values of times are related to current time. (actual Time Server principles relates to 2000)
        ///     </para>
        ///     <para>
        ///         Only relevant for ExpirationTime, ActivationTime, ProtectedData and ExtendedProtectedData.
        ///     </para>
        ///     <para>
        ///         <b>Version:</b> <see cref="CmConstants.DateOfChange">1.40d</see>
        ///     </para>
        /// </summary>
        Relative = 0x00200000,

        /// <summary>
        ///     <para>Create a terminate object</para>
        ///     <para>Only relevant for ExpirationTime.</para>
        ///     <para>
        ///         <b>Version:</b> <see cref="CmConstants.DateOfChange">1.58</see>
        ///     </para>
        /// </summary>
        Terminate = 0x00400000
    }
}

#pragma warning restore 1591
