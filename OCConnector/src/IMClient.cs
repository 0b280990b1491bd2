/*
 * Presents a signed-in client object to COM callers through the ILyncClient and IClient
 * interfaces. It is backed by a self object, a contact manager, a state value and a URI that the
 * constructor receives. The contact manager, self and URI getters hand back those stored
 * references, and State can be read or replaced. Every other interface member sends an error-level
 * trace naming itself and then throws NotImplementedException. The public events let COM event
 * sinks connect through _ILyncClientEvents, but only the stub method in this class invokes them.
 */
namespace OCConnector
{
    using System;
    using System.Runtime.InteropServices;
    using Microsoft.Office.Uc;


    /// <summary>
    /// ClassInterfaceType.None gives COM callers no generated class interface, so they reach the
    /// object only through the interfaces it implements. The fixed Guid keeps its COM class id
    /// stable, and ComSourceInterfaces maps each public event below to the method of the same name
    /// on _ILyncClientEvents.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None),
    Guid("DE53868F-C873-4103-8805-EA86F138BB28"),
    ComSourceInterfaces(typeof(_ILyncClientEvents)),
    ComVisible(true)]
    public class IMClient : ILyncClient, IClient
    {

        /// <summary>
        /// Each delegate mirrors an event method of the source interface, taking the sender and its
        /// event data. COM interop matches events to those methods by name, so renaming an event
        /// here would disconnect it from sinks.
        /// </summary>
        public delegate void OnCapabilitiesChangedDel(Microsoft.Office.Uc.LyncClient _eventSource, Microsoft.Office.Uc.PreferredCapabilitiesChangedEventData _eventData);
        public event OnCapabilitiesChangedDel OnCapabilitiesChanged;

        public delegate void OnCredentialRequestedDel(Microsoft.Office.Uc.LyncClient _eventSource, Microsoft.Office.Uc.CredentialRequestedEventData _eventData);
        public event OnCredentialRequestedDel OnCredentialRequested;

        public delegate void OnDelegatorClientAddedDel(LyncClient _eventSource, DelegatorClientCollectionEventData _eventData);
        public event OnDelegatorClientAddedDel OnDelegatorClientAdded;

        public delegate void OnDelegatorClientRemovedDel(LyncClient _eventSource, DelegatorClientCollectionEventData _eventData);
        public event OnDelegatorClientRemovedDel OnDelegatorClientRemoved;

        public delegate void OnNotificationReceivedDel(LyncClient _eventSource, LyncClientNotificationReceivedEventData _eventData);
        public event OnNotificationReceivedDel OnNotificationReceived;

        public delegate void OnSignInDelayedDel(LyncClient _eventSource, SignInDelayedEventData _eventData);
        public event OnSignInDelayedDel OnSignInDelayed;

        /// <summary>
        /// OnStateChanged takes the Client base type rather than LyncClient as its source, and
        /// changing State through the setter does not raise it.
        /// </summary>
        public delegate void OnStateChangedDel(Client _eventSource, ClientStateChangedEventData _eventData);
        public event OnStateChangedDel OnStateChanged;

        // dummy method - never called,
        // but it prevents compiler from optimizing away unused event fields
        private void dummyStubNeverCall()
        {
            OnCapabilitiesChanged(null, null);
            OnCredentialRequested(null, null);
            OnDelegatorClientAdded(null, null);
            OnDelegatorClientRemoved(null, null);
            OnNotificationReceived(null, null);
            OnSignInDelayed(null, null);
            OnStateChanged(null, null);
        }

        /// <summary>
        /// The constructor sets all four fields, and only _clientState can change later, through
        /// the State setter.
        /// </summary>
        ClientState _clientState;
        IMContactManager _contactMgr;
        IMSelf _self;
        string _uri;

        /// <summary>
        /// Stores the arguments without checking them. IMOfficeIntegrationImpl.GetInterface passes
        /// an IMSelf wrapping the current user's contact, the contact manager wired to handler
        /// events, ClientState.guSignedIn and that contact's Uri.
        /// </summary>
        public IMClient(IMSelf self, IMContactManager contactMgr, ClientState clientState, string uri)
        {
            _self = self;
            _contactMgr = contactMgr;
            _clientState = clientState;
            _uri = uri;
        }

        public ClientState State
        {
            get { return _clientState; }
            set { _clientState = value; }
        }
        // http://msdn.microsoft.com/en-us/library/office/jj714066(v=office.14).aspx
        public ConferenceScheduler ConferenceScheduler
        {
            // Like each member below that throws, it logs at error level with its own name before
            // throwing, so the trace shows which member a COM caller tried.
            get { OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClient::ConferenceScheduler"); throw new NotImplementedException(); }
        }

        public ConversationManager ConversationManager
        {
            get { OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClient::ConversationManager"); throw new NotImplementedException(); }
        }
        // http://msdn.microsoft.com/en-us/library/office/jj714066(v=office.14).aspx
        public ContactManager ContactManager
        {
            // Returns the IMContactManager as the library's ContactManager type; it is the same
            // manager GetInterface keeps for later IMClientAutomation objects.
            get { return _contactMgr; }
        }
        // http://msdn.microsoft.com/en-us/library/office/jj714066(v=office.14).aspx
        public Self Self
        {
            get { return _self; }
        }
        // http://msdn.microsoft.com/en-us/library/office/jj714066(v=office.14).aspx
        public string Uri
        {
            // Fixed at construction, so it does not follow later changes to the self contact's
            // Uri.
            get { return _uri; }
        }
        // http://msdn.microsoft.com/en-us/library/office/jj714066(v=office.14).aspx
        public ClientType Type
        {
            get { OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClient::Type"); throw new NotImplementedException(); }
        }
        // http://msdn.microsoft.com/en-us/library/office/jj714066(v=office.14).aspx
        public bool InSuppressedMode
        {
            get { OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClient::InSuppressedMode"); throw new NotImplementedException(); }
        }
        // http://msdn.microsoft.com/en-us/library/office/jj714066(v=office.14).aspx
        public Utilities Utilities
        {
            get { OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClient::Utilities"); throw new NotImplementedException(); }
        }

        // http://msdn.microsoft.com/en-us/library/lync/jj713971(v=office.14).aspx
        public DelegatorClient[] DelegatorClients
        {
            get { OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClient::DelegatorClients"); throw new NotImplementedException(); }
        }
        // http://msdn.microsoft.com/en-us/library/lync/jj713971(v=office.14).aspx
        public DeviceManager DeviceManager
        {
            get { OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClient::DeviceManager"); throw new NotImplementedException(); }
        }
        // http://msdn.microsoft.com/en-us/library/lync/jj713971(v=office.14).aspx
        public LyncClientCapabilityTypes Capabilities
        {
            get { OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClient::Capabilities"); throw new NotImplementedException(); }
        }
        // http://msdn.microsoft.com/en-us/library/lync/jj713971(v=office.14).aspx
        public SignInConfiguration SignInConfiguration
        {
            get { OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClient::SignInConfiguration"); throw new NotImplementedException(); }
        }

        public ApplicationRegistration CreateApplicationRegistration(string _appGuid, string _appName)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClient::CreateApplicationRegistration"); throw new NotImplementedException();
        }
        /// <summary>
        /// Initialize, Shutdown, SignIn and SignOut all trace and throw, so the client's lifecycle
        /// is never driven from here; the only state change is through the State setter.
        /// </summary>
        public AsynchronousOperation Initialize(
            string _clientName,
            string _version,
            string _clientShortName,
            string _clientNameAbbreviation,
            string _clientLongName,
            SupportedFeatures _supportedFeatures,
            object _CommunicatorClientCallback,
            object _state)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClient::Initialize"); throw new NotImplementedException();
        }
        public AsynchronousOperation Shutdown(object _CommunicatorClientCallback, object _state)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClient::Shutdown"); throw new NotImplementedException();
        }
        public AsynchronousOperation SignIn(string _userUri, string _domainAndUsername, string _password, object _CommunicatorClientCallback, object _state) { OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClient::SignIn"); throw new NotImplementedException(); }
        public AsynchronousOperation SignOut(object _CommunicatorClientCallback, object _state)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMClient::SignOut"); throw new NotImplementedException();
        }
    }
}
