/*
 * Exposes the host instant-messaging client to Office through COM. Constructing OCConnectorHandler
 * registers IMOfficeIntegration as an out-of-process class factory. The static *Call methods pass
 * Office-side requests to static event handlers that the host attaches, and return a fixed
 * fallback when no handler is attached. GroupEntry and ContactEntry carry data through those
 * callbacks. The remaining classes are small COM-visible implementations of Unified Communications
 * interfaces: a contact subscription list, a locale string, a contact endpoint and a read-only
 * contact information dictionary filled through Add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Uc;

namespace OCConnector
{
    public class GroupEntry
    {
        public string id;
        public string name;
    }

    public class ContactEntry
    {
        /// <summary>
        /// AddContactByUri sets id, email and displayName to the same trimmed URI, so one value can
        /// serve as all three here.
        /// </summary>
        public string id;
        public List<string> groups;
        public string email;
        public string displayName;
        public string busPhone;
        public string homePhone;
        public string cellPhone;
    }

    public class OCConnectorHandler
    {
        public delegate void ImShuttingDownDel();

        /// <summary>
        /// LocalServer lets out-of-process clients such as Office create IMOfficeIntegration
        /// objects. MultipleUse lets one registered class factory serve many connections. The
        /// returned cookie identifies this registration to RegistrationServices.
        /// </summary>
        public OCConnectorHandler()
        {
            _regServices = new RegistrationServices();
            _dwCookieType = _regServices.RegisterTypeForComClients(typeof(IMOfficeIntegration), RegistrationClassContext.LocalServer, RegistrationConnectionType.MultipleUse);
        }

        /// <summary>
        /// ImOnShuttingDown is static, so calling ShutDown on any handler instance notifies every
        /// subscriber; the handler's own COM registration is then revoked.
        /// </summary>
        public void ShutDown()
        {
            if (ImOnShuttingDown != null)
            {
                ImOnShuttingDown();
            }
            _regServices.UnregisterTypeForComClients(_dwCookieType);
        }

        #region function callbacks

        /// <summary>
        /// Because these events are static, any object can raise them through the static *Call
        /// wrappers without holding a handler instance. Each wrapper checks for null first, so an
        /// event with no subscriber is skipped instead of throwing NullReferenceException.
        /// </summary>
        public static event RequestOfficeReadyDel RequestOfficeReady;
        public static event RequestAddrBookDel RequestAddrBook;
        public static event RequestGroupsDel RequestGroups;
        public static event RequestCurrentContactDel RequestCurrentContact;
        public static event SetStatusDel SetStatus;
        public static event SetStatusNoteDel SetStatusNote;
        public static event GetStatusDel RequestGetStatus;
        public static event GetStatusNoteDel RequestGetStatusNote;
        public static event RequestChatDel RequestChat;
        public static event RequestAudioDel RequestAudio;
        public static event RequestVideoDel RequestVideo;
        public static event AddContactDel RequestAddContact;
        public static event UpdateContactDel RequestUpdateContact;
        public static event DeleteContactDel RequestDeleteContact;
        public static event AddGroupDel RequestAddGroup;
        public static event UpdateGroupDel RequestUpdateGroup;
        public static event DeleteGroupDel RequestDeleteGroup;
        public static event AddCntToGroupDel AddCntToGroup;
        public static event RemoveCntFromGroupDel RemoveCntFromGroup;
        public static event RequestTraceDel RequestTrace;
        public static event ImShuttingDownDel ImOnShuttingDown;


        public static void RequestOfficeReadyCall()
        {
            if (RequestOfficeReady != null)
            {
                RequestOfficeReady();
            }
        }

        /// <summary>
        /// If several handlers are attached to a multicast delegate with a return value, only the
        /// list returned by the last one reaches the caller. With no handler the caller gets an
        /// empty list, not null.
        /// </summary>
        public static List<ContactEntry> RequestAddrBookCall()
        {
            if (RequestAddrBook != null)
            {
                return RequestAddrBook();
            }
            return new List<ContactEntry>();
        }

        public static List<GroupEntry> RequestGroupsCall()
        {
            if (RequestGroups != null)
            {
                return RequestGroups();
            }
            return new List<GroupEntry>();
        }

        /// <summary>
        /// With no handler the fallback entry has every field null, including the groups list, so
        /// callers must null-check fields before using them.
        /// </summary>
        public static ContactEntry RequestCurrentContactCall()
        {
            if (RequestCurrentContact != null)
            {
                return RequestCurrentContact();
            }
            return new ContactEntry();
        }

        /// <summary>
        /// Unlike the other wrappers, this method and SetStatusNoteCall are instance methods, so
        /// they need an OCConnectorHandler reference even though the events they raise are static.
        /// </summary>
        public void SetStatusCall(string contactId)
        {
            if (SetStatus != null)
            {
                SetStatus(contactId);
            }
        }

        public void SetStatusNoteCall(string contactId)
        {
            if (SetStatusNote != null)
            {
                SetStatusNote(contactId);
            }
        }

        /// <summary>
        /// With no handler attached, every contact is reported as logged out.
        /// </summary>
        public static Client_Presence RequestGetStatusCall(string contactId)
        {
            if (RequestGetStatus != null)
            {
                return RequestGetStatus(contactId);
            }
            return Client_Presence.Client_LoggedOut;
        }

        public static string RequestGetStatusNoteCall(string contactId)
        {
            if (RequestGetStatusNote != null)
            {
                return RequestGetStatusNote(contactId);
            }
            return "";
        }

        public static void RequestChatCall(string recipient)
        {
            if (RequestChat != null)
            {
                RequestChat(recipient);
            }
        }

        public static void RequestAudioCall(string recipient)
        {
            if (RequestAudio != null)
            {
                RequestAudio(recipient);
            }
        }

        public static void RequestVideoCall(string recipient)
        {
            if (RequestVideo != null)
            {
                RequestVideo(recipient);
            }
        }

        public static void AddContactCall(ContactEntry entry)
        {
            if (RequestAddContact != null)
            {
                RequestAddContact(entry);
            }
        }

        public static void UpdateContactCall(ContactEntry entry)
        {
            if (RequestUpdateContact != null)
            {
                RequestUpdateContact(entry);
            }
        }

        public static void DeleteContactCall(string contactId)
        {
            if (RequestDeleteContact != null)
            {
                RequestDeleteContact(contactId);
            }
        }

        public static void AddGroupCall(GroupEntry entry)
        {
            if (RequestAddGroup != null)
            {
                RequestAddGroup(entry);
            }
        }

        public static void UpdateGroupCall(GroupEntry entry)
        {
            if (RequestUpdateGroup != null)
            {
                RequestUpdateGroup(entry);
            }
        }

        public static void DeleteGroupCall(string groupId)
        {
            if (RequestDeleteGroup != null)
            {
                RequestDeleteGroup(groupId);
            }
        }

        public static void AddCntToGroupCall(string contactId, string groupId)
        {
            if (AddCntToGroup != null)
            {
                AddCntToGroup(contactId, groupId);
            }
        }

        public static void RemoveCntFromGroupCall(string contactId, string groupId)
        {
            if (RemoveCntFromGroup != null)
            {
                RemoveCntFromGroup(contactId, groupId);
            }
        }

        /// <summary>
        /// With no trace handler attached, the message is dropped silently.
        /// </summary>
        public static void RequestTraceCall(eLogLevel logLvl, string msg)
        {
            if (RequestTrace != null)
            {
                RequestTrace(logLvl, msg );
            }
        }

        #endregion function callbacks

        private System.Runtime.InteropServices.RegistrationServices _regServices;
        /// <summary>
        /// Holds the cookie returned by RegisterTypeForComClients for the IMOfficeIntegration
        /// registration.
        /// </summary>
        private int _dwCookieType;
    }

    /// <summary>
    /// Implementation for the IContactSubscription interface of Unified Communications API
    /// used to check the state of a contact
    /// </summary>
    [Guid("0BF03804-B8B3-4ea2-8FC7-18557FD7D5EF")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class IMContactSubscription : ContactSubscription, IContactSubscription
    {
        /// <summary>
        /// Starts with no contacts and no information types. _lastRate holds the enum's default
        /// value until Subscribe is called.
        /// </summary>
        public IMContactSubscription()
        {
            _contacts = new List<Contact>();
            _contactsInfo = new List<ContactInformationType>();
        }
        /// <summary>
        /// Returns a snapshot array, so a caller that changes it does not change the subscription.
        /// </summary>
        public virtual Contact[] Contacts { get { return _contacts.ToArray(); } }

        public virtual ContactInformationType[] LastSubscribedContactInformation { get { return _contactsInfo.ToArray(); } }

        public virtual ContactSubscriptionRefreshRate LastSubscribedRefreshRate { get { return _lastRate; } }

        public virtual void AddContact(Contact _contact)
        {
            _contacts.Add(_contact);
        }

        public virtual void AddContactByUri(string contactUri)
        {
            ContactEntry entry = new ContactEntry();
            string trimmedContactUri = contactUri.ToLower().Replace("sip:", string.Empty);
            entry.id = trimmedContactUri;
            entry.email = trimmedContactUri;
            entry.displayName = trimmedContactUri;

            IMContact cnt = new IMContact(entry, null, null, null, UnifiedCommunicationType.ucUnifiedCommunicationEnabled);
            AddContact(cnt);
        }

        /// <summary>
        /// A null array throws ArgumentNullException. Duplicates are not filtered, so the same
        /// contact can appear twice.
        /// </summary>
        public virtual void AddContacts(Contact[] cnts)
        {
            _contacts.AddRange(cnts);
        }

        /// <summary>
        /// Removes only the first matching element, matched by Equals. A contact that is not in the
        /// list is ignored.
        /// </summary>
        public virtual void RemoveContact(Contact _contact)
        {
            _contacts.Remove(_contact);
        }

        /// <summary>
        /// Stores only the rate and a copy of the requested information types. The contact list is
        /// left as it is.
        /// </summary>
        public virtual void Subscribe(ContactSubscriptionRefreshRate _subscriptionFreshness, ContactInformationType[] _contactInformationTypes)
        {
            _lastRate = _subscriptionFreshness;
            _contactsInfo = new List<ContactInformationType>(_contactInformationTypes);
        }

        /// <summary>
        /// Clears the contacts only. LastSubscribedRefreshRate and LastSubscribedContactInformation
        /// keep their values from the last Subscribe.
        /// </summary>
        public virtual void Unsubscribe()
        {
            _contacts.Clear();
        }

        private List<Contact> _contacts;
        private List<ContactInformationType> _contactsInfo;
        private ContactSubscriptionRefreshRate _lastRate;
    }

    /// <summary>
    /// Implementation for the ILocaleString interface of Unified Communications API
    /// </summary>
    [Guid("210CAAE3-17AD-452b-A680-3F3CECB510E4")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class IMLocaleString : LocaleString, ILocaleString
    {
        public IMLocaleString(int localeId, string value)
        {
            _localeId = localeId;
            _value = value;
        }

        public int LocaleId { get { return _localeId; } }

        public string Value { get { return _value; } }

        private int _localeId;
        private string _value;
    }

    /// <summary>
    /// Implementation for the IContactEndpoint interface of Unified Communications API
    /// </summary>
    [Guid("2A327B7A-9E83-488a-A02E-856E307F80BB")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class IMContactEndPoint : ContactEndpoint, IContactEndpoint
    {
        public IMContactEndPoint(string uri, string displayName, ContactEndpointType endPointType)
        {
            _displayName = displayName;
            _endPointType = endPointType;
            _uri = uri;
        }

        public virtual string DisplayName { get { return _displayName; } }

        public virtual ContactEndpointType Type { get { return _endPointType; } }

        public virtual string Uri { get { return _uri; } }

        /// <summary>
        /// Reports every modality as startable on every endpoint, whatever _modalityTypes holds.
        /// </summary>
        public virtual bool CanStart(ModalityTypes _modalityTypes) { return true; }

        private string _displayName;
        private ContactEndpointType _endPointType;
        private string _uri;
    }

    /// <summary>
    /// Implementation for the IContactInformationDictionary interface of Unified Communications API
    /// </summary>
    [Guid("C1694196-83E4-46bc-912D-51DBCB3DCBC7")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class IMContactInformationDict : ContactInformationDictionary, IContactInformationDictionary
    {
        public IMContactInformationDict()
        {
            _infoDict = new Dictionary<ContactInformationType, object>();
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when a key is added twice, so each information
        /// type can be set only once per instance.
        /// </summary>
        public void Add(ContactInformationType key, object value)
        {
            _infoDict.Add(key, value);
        }

        public virtual int Count
        {
            get { return _infoDict.Count; }
        }

        public virtual ContactInformationType[] Keys
        {
            get
            {
                return _infoDict.Keys.ToArray();
            }
        }

        public virtual object[] Values
        {
            get
            {
                return _infoDict.Values.ToArray();
            }
        }

        /// <summary>
        /// A missing key throws KeyNotFoundException. Callers that cannot be sure the key exists
        /// should use TryGetValue or ContainsKey instead.
        /// </summary>
        public virtual object this[ContactInformationType _key]
        {
            get { return _infoDict[_key]; }
        }

        public virtual bool ContainsKey(ContactInformationType _key)
        {
            return _infoDict.ContainsKey(_key);
        }

        /// <summary>
        /// Index-based access is not supported. It logs an Error-level trace and then throws, so
        /// callers must read entries through Keys, Values, the indexer or TryGetValue.
        /// </summary>
        public virtual ContactInformationType GetKeyAt(int _index)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactInformationDict::GetKeyAt");
            throw new NotSupportedException();
        }

        public virtual object GetValueAt(int _index)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactInformationDict::GetValueAt");
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns false and sets _value to null for a missing key instead of throwing, which
        /// matches the out-parameter contract of the interface method.
        /// </summary>
        public virtual bool TryGetValue(ContactInformationType _key, out object _value)
        {
            if (_infoDict.ContainsKey(_key))
            {
                _value = _infoDict[_key];
                return true;
            }

            _value = null;
            return false;
        }

        private Dictionary<ContactInformationType, object> _infoDict;
    }
}
