/*
 * Exposes contacts from an external messaging client to the office suite through COM-visible
 * classes that implement the suite's unified communications contact interfaces. IMContactImpl
 * answers one information type at a time in GetContactInformation, and BatchGetContactInformation
 * loops over a requested list and gathers the answers into an IMContactInformationDict. Presence
 * queries go through resolveCurrentPresence, which asks OCConnectorHandler for the contact's live
 * client status on every call and translates it through the table that setupPresenceMapping
 * builds. That table must exist before any presence query is answered. IMContactSettingDict and
 * the two event-data classes are small value holders passed back across the COM boundary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Uc;

namespace OCConnector
{
    /// <summary>
    /// A settings map keyed by ContactSetting, backed by a private Dictionary; entries enter only
    /// through Add, and the COM-facing members read from it.
    /// </summary>
    [GuidAttribute("80D914C4-8859-4c06-884C-66CCA6272791")]
    [ComVisibleAttribute(true)]
    [ClassInterface(ClassInterfaceType.None)]

    public class IMContactSettingDict : ContactSettingDictionary, Microsoft.Office.Uc.IContactSettingDictionary
    {
        private Dictionary<ContactSetting, Object> _settingsDict;

        public int Count { 
            get
            {
                return _settingsDict.Count;
            }
        }

        public IMContactSettingDict()
        {
            _settingsDict = new Dictionary<ContactSetting, Object>();
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the key is already present, so each setting
        /// can be added once; there is no replace path.
        /// </summary>
        public void Add(ContactSetting key, Object value)
        {
            _settingsDict.Add(key, value);
        }

        /// <summary>
        /// Each read copies the keys into a fresh array, so callers get a snapshot that later Add
        /// calls do not alter; for an unchanged dictionary, Keys and Values line up index by index.
        /// </summary>
        public ContactSetting[] Keys
        {
            get
            {
                return _settingsDict.Keys.ToArray();
            }
        }

        public Object[] Values
        {
            get 
            {
                return _settingsDict.Values.ToArray();
            }
       }

        /// <summary>
        /// A missing key throws KeyNotFoundException here; callers unsure of the key should use
        /// ContainsKey or TryGetValue.
        /// </summary>
        public Object this[ContactSetting _key]
        {
            get
            {
                return _settingsDict[_key];
            }
        }

        public bool ContainsKey(ContactSetting _key)
        {
            return _settingsDict.ContainsKey(_key);
        }

        public ContactSetting GetKeyAt(int _index)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactSettingDict::GetKeyAt");
            throw new NotImplementedException();
        }

        public Object GetValueAt(int _index)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactSettingDict::GetValueAt");
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns false with a null value for a missing key instead of throwing, at the cost of a
        /// second lookup when the key exists.
        /// </summary>
        public Boolean TryGetValue(ContactSetting _key, out Object _value)
        {
            if (_settingsDict.ContainsKey(_key))
            {
                _value = _settingsDict[_key];
                return true;
            }

            _value = null;
            return false;
        }
    }

    /// <summary>
    /// Pairs a suite availability with two strings: Description holds finer text such as "At Lunch"
    /// and is empty when the state needs none, and StrDescription names the coarse availability,
    /// e.g. "Away".
    /// </summary>
    public class PresenceInfo
    {
        public ContactAvailability OlPresence;
        public String Description;
        public String StrDescription;

        public PresenceInfo(ContactAvailability olPresence, String description, String strDescription)
        {
            OlPresence = olPresence;
            Description = description;
            StrDescription = strDescription;
        }
    }

    /// <summary>
    /// Carries the list of information types reported as changed in a contact-information change
    /// notification.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [GuidAttribute("DC0AC609-B27B-49dd-85B4-A646127B8426")]
    [ComVisibleAttribute(true)]
    public class ContactInformationChangedEventDataImpl : ContactInformationChangedEventData, Microsoft.Office.Uc.IContactInformationChangedEventData
    {
        public virtual ContactInformationType[] ChangedContactInformation { get; set; }
    }

    /// <summary>
    /// Carries the previous and new URI of a contact for a URI change notification.
    /// </summary>
    [GuidAttribute("655F3F62-007E-49b0-8F1D-00F5DE82064B")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisibleAttribute(true)]
    public class UriChangedEventDataImpl : UriChangedEventData, Microsoft.Office.Uc.IUriChangedEventData
    {
        public virtual String NewUri { get; set; }
        public virtual String OldUri { get; set; }
    }

    /// <summary>
    /// A contact seen by the suite, whose identity fields (Id, Email, display name, URI) are held
    /// locally while presence is fetched live from the messaging client through OCConnectorHandler.
    /// Both the single and the batch information methods lock on the instance; Monitor locks are
    /// re-entrant, so the batch method can call the single method while already holding the lock.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisibleAttribute(true)]
    [GuidAttribute("FE659059-7E06-4873-9BF1-D0504F8946D1")]
    public class IMContactImpl : Contact, Microsoft.Office.Uc.IContact, _IContactEvents_Event
    {
        #region Data Members. Setup

        /// <summary>
        /// Returned as an array for endpoint queries; it must be non-null by then, or List.ToArray
        /// on it throws NullReferenceException.
        /// </summary>
        protected List<IMContactEndPoint> _endpoints;

        protected String _id;
        protected String _email;
        protected String _displayName;
        protected String _uri;
        protected ContactManager _contactManager;
        protected IMGroupCollection _customGroups;
        protected ContactSettingDictionary _settings;
        protected UnifiedCommunicationType _unifiedCommunicationType;
        /// <summary>
        /// Client status to presence lookup built by setupPresenceMapping; resolveCurrentPresence
        /// reads it.
        /// </summary>
        protected Dictionary<Client_Presence, PresenceInfo> _presenceMapping;
        protected PresenceInfo _presence;

        private enum eLyncCompatibilities
        {
            ucPresenceInstantMessageAddresses = 11,
            ucPresenceCurrentCalendarState = 28,
            ucPresenceNextCalendarState = 29
        }

        public event _IContactEvents_OnContactInformationChangedEventHandler OnContactInformationChanged;
        
        public event _IContactEvents_OnSettingChangedEventHandler OnSettingChanged;
        
        public event _IContactEvents_OnUriChangedEventHandler OnUriChanged;

        private void dummyStubNeverCall() {
            OnContactInformationChanged(null, null);
            OnSettingChanged(null, null);
            OnUriChanged(null, null);
        }

        #endregion

        #region Custom Properties

        /// <summary>
        /// The key passed to OCConnectorHandler for status and status-note requests, so it must
        /// match the messaging client's identifier for this contact.
        /// </summary>
        public String Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Serves the SMTP address list, the preferred SMTP address and the IM address list; a null
        /// Email yields arrays holding one null element.
        /// </summary>
        public String Email { 
            get { return _email; }
            set { _email = value;}
        }

        #endregion

        #region Custom Methods
        /// <summary>
        /// Several client states collapse onto one suite availability: Client_OnThePhone and
        /// Client_InAMeeting both become ucBusy with "Busy", and differ only in Description.
        /// Calling this again replaces the whole table with a new one, so repeated setup cannot hit
        /// duplicate-key errors.
        /// </summary>
        protected void setupPresenceMapping()
        {
            _presenceMapping = new Dictionary<Client_Presence, PresenceInfo>();

            _presenceMapping.Add(Client_Presence.Client_Avaliable, new PresenceInfo(ContactAvailability.ucFree, "", "Free"));
            _presenceMapping.Add(Client_Presence.Client_Busy,  new PresenceInfo(ContactAvailability.ucBusy, "", "Busy") );
            _presenceMapping.Add( Client_Presence.Client_OnThePhone, new PresenceInfo( ContactAvailability.ucBusy,"On the Phone", "Busy") );
            _presenceMapping.Add( Client_Presence.Client_InAMeeting, new PresenceInfo(ContactAvailability.ucBusy,"In a Meeting", "Busy") );
            _presenceMapping.Add( Client_Presence.Client_NotAvaliable, new PresenceInfo(ContactAvailability.ucDoNotDisturb, "Not Available", "DoNotDisturb") );
            _presenceMapping.Add( Client_Presence.Client_BeRightBack, new PresenceInfo(ContactAvailability.ucAway, "Be Right Back", "Away") );
            _presenceMapping.Add( Client_Presence.Client_AtLunch, new PresenceInfo(ContactAvailability.ucAway,"At Lunch", "Away") );
            _presenceMapping.Add( Client_Presence.Client_NotAllowed, new PresenceInfo(ContactAvailability.ucOffline, "Not Allowed", "Offline") );
            _presenceMapping.Add( Client_Presence.Client_Subscribing, new PresenceInfo(ContactAvailability.ucOffline, "", "Offline") );
            _presenceMapping.Add( Client_Presence.Client_LoggedOut, new PresenceInfo(ContactAvailability.ucOffline, "", "Offline") );
            _presenceMapping.Add( Client_Presence.Client_AppearOffline, new PresenceInfo(ContactAvailability.ucOffline, "", "Offline") );
        }

        /// <summary>
        /// Fetches the status anew on every call, with no caching. A status missing from the table
        /// is logged at error level and becomes a fresh offline entry (ucOffline, "", "Offline").
        /// If setupPresenceMapping has not run, _presenceMapping is null and ContainsKey throws
        /// NullReferenceException.
        /// </summary>
        protected PresenceInfo resolveCurrentPresence()
        {
            Client_Presence prs = OCConnectorHandler.RequestGetStatusCall(this.Id);
            if (_presenceMapping.ContainsKey(prs))
            {
                return _presenceMapping[prs];
            }

            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, String.Format("resolveCurrentPresence can not be resolved contact, id={0}, presence={1}",
                this.Id, prs));
            return new PresenceInfo(ContactAvailability.ucOffline, "", "Offline");
        }

        #endregion

        #region IContact Members

        public virtual ContactManager ContactManager
        {
            get { return _contactManager; }
        }

        public virtual Microsoft.Office.Uc.GroupCollection CustomGroups
        {
            get { return _customGroups; }
        }
        public virtual string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
            }
        }

        /// <summary>
        /// Each requested type is resolved separately, so a batch asking for availability, busy
        /// status and availability description makes three status requests, and the status may
        /// change between them. A null array throws in the foreach, and any unsupported type throws
        /// NotImplementedException, which abandons the whole batch.
        /// </summary>
        public virtual ContactInformationDictionary BatchGetContactInformation(ContactInformationType[] _contactInformationTypes)
        {
            lock (this)
            {
                IMContactInformationDict result = new IMContactInformationDict();
                foreach (ContactInformationType _contactInformationType in _contactInformationTypes)
                {
                    result.Add(_contactInformationType, GetContactInformation(_contactInformationType));
                }

                return result;
            }
        }

        public virtual bool CanChangeSetting(ContactSetting _contactSetting)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactImpl::CanChangeSetting");
            throw new NotImplementedException();
        }

        public virtual bool CanMoveToGroup(Microsoft.Office.Uc.Group _targetGroup, Microsoft.Office.Uc.Group _sourceGroup)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactImpl::CanMoveToGroup");
            throw new NotImplementedException();
        }

        /// <summary>
        /// Matches the exact enum value: only the IM and audio members on their own return true,
        /// and any other value, including a combination of both, returns false.
        /// </summary>
        public virtual bool CanStart(ModalityTypes _modalityTypes)
        {
            switch (_modalityTypes)
            {
                case ModalityTypes.ucModalityTypeIm:
                    return true;
                case ModalityTypes.ucModalityTypeAudio:
                    return true;
                default:
                    return false;
            }
        }

        public virtual AsynchronousOperation ChangeSetting(ContactSetting _contactSettingType, object _contactSettingValue, object _contactCallback, object _state)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactImpl::ChangeSetting");
            throw new NotImplementedException();
        }

        public virtual ContactEndpoint CreateContactEndpoint(String _telephoneUri)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactImpl::CreateContactEndpoint");
            throw new NotImplementedException();
        }

        public virtual Object GetContactInformation(ContactInformationType _contactInformationType)
        {
            lock (this)
            {
                switch (_contactInformationType)
                {
                    // Converts the live client status into the suite's availability enum, e.g.
                    // Client_AtLunch gives ucAway.
                    case ContactInformationType.ucPresenceAvailability: 
                        return resolveCurrentPresence().OlPresence;
                    case ContactInformationType.ucPresenceHasViewableFormerWorkingHours:
                        return "";
                    // Reports the local machine's time zone, not one belonging to the contact, and
                    // always uses the standard-time name, even during daylight time.
                    case ContactInformationType.ucPresenceLocalTimeZoneDescription:
                        var tzone = TimeZone.CurrentTimeZone;
                        return tzone.StandardName;
                    // The offset at this moment in minutes, returned as a string and including any
                    // daylight adjustment; at UTC+2 this yields "120", and west of UTC it is
                    // negative, e.g. "-300".
                    case ContactInformationType.ucPresenceLocalTimeZoneBias:
                        var utcOffset = TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now);
                        var str = utcOffset.TotalMinutes.ToString();
                        return str;
                    case ContactInformationType.ucPresenceWorkingHoursTimeZoneDescription:
                    case ContactInformationType.ucPresenceWorkingHoursTimeZoneBias:
                        return "";
                    
                    // Both types return the coarse word, e.g. "Busy" for on-the-phone,
                    // in-a-meeting and busy alike.
                    case ContactInformationType.ucPresenceActivity:
                    case ContactInformationType.ucPresenceBusyStatus:
                        return resolveCurrentPresence().StrDescription;
                    // Recomputed on each query as the current local time plus 16 minutes, so the
                    // value moves forward with every request.
                    case ContactInformationType.ucPresenceEndTime:
                        DateTime dt = DateTime.Now;
                        dt = dt.AddMinutes(16);
                        return dt;
                    case ContactInformationType.ucPresenceDisplayName:
                        var str2 = DisplayName;
                        return str2;
                    
                    // Braces scope this case's local so its name cannot clash with locals declared
                    // in other cases of the shared switch block.
                    case ContactInformationType.ucPresenceSmtpAddresses:
                        {
                            var emailsCollection = new List<String>();
                            emailsCollection.Add(Email);
                            return emailsCollection.ToArray();
                        }
                    case ContactInformationType.ucPresencePreferredSmtpAddress:
                        return this.Email;
                    // An empty IMLocaleString array, so the contact reports no locale names.
                    case ContactInformationType.ucPresenceLocaleName:
                        var locales = new List<IMLocaleString>();
                        return locales.ToArray();
                    
                    case ContactInformationType.ucPresenceWorkingHoursDescription:
                        return "";
                    case ContactInformationType.ucPresenceNoteType:
                        return DefaultNoteType.ucUserNote;
                    case ContactInformationType.ucPresenceIrmComplianceRequired:
                        return false;
                    // Returns the contact's status-note text from the messaging client, fetched on
                    // each call.
                    case ContactInformationType.ucPresenceValue:
                        return OCConnectorHandler.RequestGetStatusNoteCall(this.Id);
                    case ContactInformationType.ucPresenceSourceSubNetworkType:
                        return SourceNetworkType.ucUnifiedCommunications;
                    // Copies the list so the caller cannot change _endpoints through the returned
                    // array.
                    case ContactInformationType.ucPresenceEndpoints:
                        return _endpoints.ToArray();
                    // Empty for states without finer text, such as Client_Avaliable or
                    // Client_Busy; "Be Right Back" for Client_BeRightBack.
                    case ContactInformationType.ucPresenceAvailabilityDescription:
                        return resolveCurrentPresence().Description;
                    // The full display name is returned as the first name, since no separate given
                    // name is held.
                    case ContactInformationType.ucPresenceFirstName:
                        return DisplayName;
                    case ContactInformationType.ucPresenceCompany:
                    case ContactInformationType.ucPresenceJobTitle:
                    case ContactInformationType.ucPresenceOfficeLocation:
                        return "";
                    // Both calendar states report that no calendar information is available.
                    case ContactInformationType.ucPresenceCurrentCalendarState:
                    case ContactInformationType.ucPresenceNextCalendarState:
                        return ContactCalendarState.ucNoCalendarInfo;
                    
                    // The current local time plus 7 minutes, recomputed on each query.
                    case ContactInformationType.ucPresenceNextCalendarStateEvent:
                        DateTime dbt = DateTime.Now;
                        dbt = dbt.AddMinutes(7);
                        return dbt;

                    // The IM address list is the email address alone, so IM and SMTP addresses
                    // always match.
                    case ContactInformationType.ucPresenceInstantMessageAddresses:
                        var im_collection = new List<String>();
                        im_collection.Add(Email);
                        return im_collection.ToArray();
                    // Any type not listed is logged and rejected with NotImplementedException;
                    // through BatchGetContactInformation this fails the whole batch.
                    default:
                        {
                            OCConnectorHandler.RequestTraceCall(eLogLevel.Info, "GetContactInformation END");
                            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, String.Format("IMContactImpl::GetContactInformation _contactInformationType={0}", _contactInformationType));
                            throw new NotImplementedException();
                        }
                }
            }
        }

        public virtual ContactInformationDictionary GetMultipleContactInformation(ContactInformationType[] _contactInformationTypes)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactImpl::GetMultipleContactInformation");
            throw new NotImplementedException();
        }

        public virtual AsynchronousOperation GetOrganizationInformation(OrganizationStructureTypes _orgInfoTypes, object _contactCallback, object _state)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactImpl::GetOrganizationInformation");
            throw new NotImplementedException();
        }

        public virtual AsynchronousOperation MoveToGroup(Microsoft.Office.Uc.Group _targetGroup, Microsoft.Office.Uc.Group _sourceGroup, Object _contactCallback, Object _state)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactImpl::MoveToGroup");
            throw new NotImplementedException();
        }

        public virtual string Uri {
            get 
            {
                return _uri;
            }
            set 
            {
                _uri = value;
            }
        }

        public virtual ContactSettingDictionary Settings
        {
            get { return _settings; }
        }

        public virtual UnifiedCommunicationType UnifiedCommunicationType
        {
            get { return _unifiedCommunicationType; }
        }

        #endregion
    }

}
