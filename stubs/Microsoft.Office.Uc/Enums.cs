// Stand-in for Office's UC interop assembly (Microsoft.Office.Uc): the enumerations that
// OCConnector and Office's calls use, written from those callers. The library was written against
// more than one version of these types, so some values carry several names.
namespace Microsoft.Office.Uc
{
    public enum OIInterface
    {
        ociClient = 1,
        ociClientAutomation = 2,
    }

    [System.Flags]
    public enum OIFeature
    {
        oiOCIClient = 1,
        oiOCIClientAutomation = 2,
        oiOCIContactManager = 4,
        oiOCIContactManager2 = 8,
        oiOCIGroupManager = 16,
    }

    public enum ClientState
    {
        guSignedIn = 1,
    }

    public enum GroupType
    {
        guCustomGroup = 1,
        CustomGroup = guCustomGroup,
    }

    public enum UnifiedCommunicationType
    {
        ucEmail = 1,
        UnifiedCommunicationType_OCS = ucEmail,
        CommunicationTypeOC = ucEmail,
    }

    public enum ContactAvailability
    {
        ucAvailabilityOffline = 0,
        ucAvailabilityFree = 1,
        ucAvailabilityBusy = 2,
        ucAvailabilityDoNotDisturb = 3,
        ucAvailabilityTemporarilyAway = 4,
    }

    public enum ModalityTypes
    {
        ucModalityInstantMessage = 1,
        ucModalityAudio = 2,
    }

    public enum AutomationModalities
    {
        amIm = 1,
        amAudioVideo = 2,
        amVideo = 3,
    }

    public enum ContactEndpointType
    {
        ContactEndpointType_WorkPhone = 1,
        ContactEndpointType_HomePhone = 2,
        ContactEndpointType_MobilePhone = 3,
    }

    /// <summary>
    /// 11, 28 and 29 are fixed by the library's own compatibility numbers; 28 and 29 (the calendar
    /// states) have no name here. The names that change notifications list share the value of the
    /// information that a contact answers for them.
    /// </summary>
    public enum ContactInformationType
    {
        ucPresenceAvailability = 1,
        ucOCSMachineUri = 2,
        ucTimeZoneName = 3,
        ucTimeZoneOffset = 4,
        ucNetworkPhoto = 5,
        ucOCSAppearOffline = 6,
        ucDefaultNoteFilteredContent = 7,
        ucPresenceStatus = 8,
        ucNextCalendarStateChangeTime = 9,
        ucDisplayName = 10,
        ucURI = 11,
        ucInstantMessageAddresses = 12,
        ucEmailAddress = 13,
        ucOCSProfilePhoto = 14,
        ucDefaultNoteSourceID = 15,
        ucDefaultNoteType = 16,
        ucPresenceNote = 17,
        ucCurrentNoteFilteredContent = 18,
        ucSourceNetworkType = 19,
        ucContactEndpoint = 20,
        ucLyncAccountSipUri = 21,
        ucVersion = 22,
        ucVersionReadable = 23,
        ucVersionState = 24,
        ucDefaultPhoneURI = 25,
        ucNextCalendarStateStartTime = 26,
        ContactInformationType_StatusClientId = 27,

        ContactInformationType_Availability = ucPresenceAvailability,
        ContactInformationType_ActivityId = ucPresenceStatus,
        ContactInformationType_PrivateNote = ucPresenceNote,
        ContactInformationType_PublicNote = ucCurrentNoteFilteredContent,
        ContactInformationType_DisplayName = ucDisplayName,
        ContactInformationType_SipUri = ucURI,
        ContactInformationType_AddressUri = ucEmailAddress,
        ContactInformationType_OfficeNumber = ucContactEndpoint,
        ContactInformationType_HomeNumber = ucContactEndpoint,
        ContactInformationType_MobileNumber = ucContactEndpoint,
    }

    public enum DefaultNoteType
    {
        ucDefaultNoteTypeStatusNote = 1,
    }

    public enum SourceNetworkType
    {
        ucSourceNetworkLync = 1,
    }

    public enum ContactCalendarState
    {
        ucContactCalendarStateFree = 1,
    }

    public enum ContactSubscriptionRefreshRate
    {
        Realtime = 1,
    }

    // Named in signatures of members that the library does not support.
    public enum AutomationModalitySettings { }
    public enum ClientType { }
    public enum ContactSetting { }
    public enum GroupAction { }
    public enum LyncClientCapabilityTypes { }
    public enum OrganizationStructureTypes { }
    public enum PublishableContactInformationType { }
    public enum SearchFields { }
    public enum SearchOptions { }
    public enum SearchProviders { }
    public enum SearchProviderStatusType { }
    public enum SettingItemTypeInternal { }
    public enum SupportedFeatures { }
}
