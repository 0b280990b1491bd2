// Stand-in for Office's UC interop assembly (Microsoft.Office.Uc): the COM interfaces through which
// Office talks to an instant-messaging provider, written from OCConnector's classes and from the
// calls Office makes on them. An interface holds only the members that are called through it.
using System.Collections;

namespace Microsoft.Office.Uc
{
    // Entry point that Office activates.
    public interface IUCOfficeIntegration
    {
        string GetAuthenticationInfo(string _version);
        OIFeature GetSupportedFeatures(string _version);
        object GetInterface(string _version, OIInterface _interface);
    }
    public interface _IUCOfficeIntegrationEvents { }
    /// <summary>
    /// The _Event interfaces are empty here. In an interop assembly built from a type library, each
    /// one declares one event per method of its source interface, typed by the delegates declared
    /// beside it. Here the events can be reached only through the library's classes, which is why
    /// callers cast to IMContact or IMOfficeIntegration before attaching a handler.
    /// </summary>
    public interface _IUCOfficeIntegrationEvents_Event { }
    public delegate void _IUCOfficeIntegrationEvents_OnShuttingDownEventHandler();
    public interface UCOfficeIntegration : IUCOfficeIntegration, _IUCOfficeIntegrationEvents_Event { }

    // Client, self and automation.
    public interface IClient
    {
        ContactManager ContactManager { get; }
        Self Self { get; }
        string Uri { get; }
        ClientState State { get; }
    }
    public interface ILyncClient : IClient { }
    public interface Client : IClient { }
    public interface LyncClient : ILyncClient { }
    public interface _ILyncClientEvents { }

    public interface ISelf
    {
        Contact Contact { get; }
    }
    public interface _ISelfEvents { }
    public interface _ISelfEvents_Event { }
    public delegate void _ISelfEvents_OnPhonesChangedEventHandler(Self _eventSource, PhonesChangedEventData _eventData);
    public delegate void _ISelfEvents_OnResiliencyModeChangedEventHandler(Self _eventSource, ResiliencyModeChangedEventData _eventData);
    public interface Self : ISelf, _ISelfEvents_Event { }

    public interface IAutomation
    {
        ConversationWindow StartConversation(AutomationModalities _conversationModes, string[] _participantUris, AutomationModalitySettings[] _contextTypes, object[] _contextDatas);
    }

    // Contacts.
    public interface IContact
    {
        string Uri { get; }
        object GetContactInformation(ContactInformationType _contactInformationType);
        ContactInformationDictionary BatchGetContactInformation(ContactInformationType[] _contactInformationTypes);
        bool CanStart(ModalityTypes _modalityTypes);
    }
    public interface _IContactEvents { }
    public interface _IContactEvents_Event { }
    public delegate void _IContactEvents_OnContactInformationChangedEventHandler(Contact _eventSource, ContactInformationChangedEventData _eventData);
    public delegate void _IContactEvents_OnSettingChangedEventHandler(Contact _eventSource, ContactSettingChangedEventData _eventData);
    public delegate void _IContactEvents_OnUriChangedEventHandler(Contact _eventSource, UriChangedEventData _eventData);
    public interface Contact : IContact, _IContactEvents_Event { }

    public interface IContactEndpoint
    {
        string Uri { get; }
        ContactEndpointType Type { get; }
    }
    public interface ContactEndpoint : IContactEndpoint { }

    public interface IContactInformationDictionary
    {
        object this[ContactInformationType _key] { get; }
    }
    public interface ContactInformationDictionary : IContactInformationDictionary { }
    public interface IContactSettingDictionary { }
    public interface ContactSettingDictionary : IContactSettingDictionary { }
    public interface ILocaleString { }
    public interface LocaleString : ILocaleString { }

    // Contact manager, subscriptions and lookups.
    public interface IContactManager
    {
        GroupCollection Groups { get; }
        Contact GetContactByUri(string contactUri);
        ContactSubscription CreateSubscription();
    }
    public interface _IContactManagerEvents { }
    public interface _IContactManagerEvents_Event { }
    public delegate void _IContactManagerEvents_OnGroupAddedEventHandler(ContactManager _eventSource, GroupCollectionChangedEventData _eventData);
    public delegate void _IContactManagerEvents_OnGroupRemovedEventHandler(ContactManager _eventSource, GroupCollectionChangedEventData _eventData);
    public delegate void _IContactManagerEvents_OnSearchProviderStateChangedEventHandler(ContactManager _eventSource, SearchProviderStateChangedEventData _eventData);
    public interface ContactManager : IContactManager, _IContactManagerEvents_Event { }

    public interface _IContactsAndGroupsCallback
    {
        void OnLookup(ContactManager _source, bool _lookupResult, AsynchronousOperation _asyncOperation);
    }

    public interface IContactSubscription
    {
        void AddContact(Contact _contact);
        void Subscribe(ContactSubscriptionRefreshRate _subscriptionFreshness, ContactInformationType[] _contactInformationTypes);
    }
    public interface ContactSubscription : IContactSubscription { }

    public interface IAsynchronousOperation { }
    public interface AsynchronousOperation : IAsynchronousOperation { }

    // Groups: each enumerates its contacts, a collection its groups.
    public interface IGroup : IEnumerable
    {
        string Id { get; }
        string Name { get; }
    }
    public interface Group : IGroup { }
    public interface IContactCollection : IEnumerable { }
    public interface ICustomGroup : IGroup { }
    public interface _ICustomGroupEvents { }
    public interface _ICustomGroupEvents_Event { }
    public delegate void _ICustomGroupEvents_OnContactAddedEventHandler(Group _eventSource, GroupMemberChangedEventData _eventData);
    public delegate void _ICustomGroupEvents_OnContactRemovedEventHandler(Group _eventSource, GroupMemberChangedEventData _eventData);
    public delegate void _ICustomGroupEvents_OnNameChangedEventHandler(Group _eventSource, GroupNameChangedEventData _eventData);
    public interface CustomGroup : ICustomGroup, Group, _ICustomGroupEvents_Event { }

    public interface IGroupCollection : IEnumerable
    {
        int Count { get; }
    }
    public interface GroupCollection : IGroupCollection { }

    // Event data.
    public interface IContactInformationChangedEventData
    {
        ContactInformationType[] ChangedContactInformation { get; }
    }
    public interface ContactInformationChangedEventData : IContactInformationChangedEventData { }
    public interface IUriChangedEventData { }
    public interface UriChangedEventData : IUriChangedEventData { }
    public interface IGroupMemberChangedEventData
    {
        Contact Contact { get; }
    }
    public interface GroupMemberChangedEventData : IGroupMemberChangedEventData { }
    public interface IGroupNameChangedEventData
    {
        string NewName { get; }
    }
    public interface GroupNameChangedEventData : IGroupNameChangedEventData { }
    public interface IGroupCollectionChangedEventData
    {
        Group Group { get; }
    }
    public interface GroupCollectionChangedEventData : IGroupCollectionChangedEventData { }

    // Named in signatures of members that the library does not support.
    public interface AccessPermission { }
    public interface ApplicationRegistration { }
    public interface ClientStateChangedEventData { }
    public interface ConferenceScheduler { }
    public interface ContactSettingChangedEventData { }
    public interface Conversation { }
    public interface ConversationManager { }
    public interface ConversationWindow { }
    public interface CredentialRequestedEventData { }
    public interface CustomAvailabilityState { }
    public interface DelegatorClient { }
    public interface DelegatorClientCollectionEventData { }
    public interface DeviceManager { }
    public interface DistributionGroup { }
    public interface LyncClientNotificationReceivedEventData { }
    public interface Phone { }
    public interface PhonesChangedEventData { }
    public interface PreferredCapabilitiesChangedEventData { }
    public interface ResiliencyModeChangedEventData { }
    public interface SearchProviderStateChangedEventData { }
    public interface SignInConfiguration { }
    public interface SignInDelayedEventData { }
    public interface Utilities { }
}
