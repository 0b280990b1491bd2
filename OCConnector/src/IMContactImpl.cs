/*
 * Implements a COM-visible contact whose presence, notes and identity fields are produced when
 * asked, mostly through the static OCConnectorHandler calls to the host. setupPresenceMapping
 * fills a table from host presence states to availability and status text. resolveCurrentPresence
 * asks the host for the contact's state on each call and looks it up in that table.
 * GetContactInformation answers one information type at a time under a lock on the instance, and
 * BatchGetContactInformation loops over it to fill an IMContactInformationDict. In this class
 * _presenceMapping is assigned only in setupPresenceMapping, so that method has to run before any
 * presence query.
 */
using Microsoft.Office.Uc;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace OCConnector
{
    /// <summary>
    /// Pairs an availability value with two strings. GetContactInformation reads OlPresence and
    /// StrDescription. Description holds a longer label and may be empty.
    /// </summary>
    public class PresenceInfo
    {
        public ContactAvailability OlPresence;
        public string Description;
        public string StrDescription;

        public PresenceInfo(ContactAvailability olPresence, string description, string strDescription)
        {
            OlPresence = olPresence;
            Description = description;
            StrDescription = strDescription;
        }
    }

    /// <summary>
    /// Event payload listing which information types changed. The array is settable and stored as
    /// given.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("DC0AC609-B27B-49dd-85B4-A646127B8426")]
    [ComVisible(true)]
    public class ContactInformationChangedEventDataImpl : ContactInformationChangedEventData, IContactInformationChangedEventData
    {
        public virtual ContactInformationType[] ChangedContactInformation { get; set; }
    }

    /// <summary>
    /// Event payload holding the previous and the new URI of a contact.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("655F3F62-007E-49b0-8F1D-00F5DE82064B")]
    [ComVisible(true)]
    public class UriChangedEventDataImpl : UriChangedEventData, IUriChangedEventData
    {
        public virtual string NewUri { get; set; }
        public virtual string OldUri { get; set; }
    }

    /// <summary>
    /// Contact object handed to COM clients. Many interface members are not supported and throw
    /// after logging an error through the host trace callback.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("FE659059-7E06-4873-9BF1-D0504F8946D1")]
    [ComVisible(true)]
    public class IMContactImpl : Contact, _IContactEvents_Event, IContact
    {
        public event _IContactEvents_OnContactInformationChangedEventHandler OnContactInformationChanged;

        public event _IContactEvents_OnSettingChangedEventHandler OnSettingChanged;

        public event _IContactEvents_OnUriChangedEventHandler OnUriChanged;

        private void dummyStubNeverCall()
        {
            OnContactInformationChanged(null, null);
            OnSettingChanged(null, null);
            OnUriChanged(null, null);
        }

        /// <summary>
        /// Key passed to the host status and status-note callbacks, so it must match the id the
        /// host uses for this contact.
        /// </summary>
        public string Id
        {
            get { return _id; }
            set { _id = value;}
        }

        /// <summary>
        /// Returned as the email address and also as the single element of the instant message
        /// address and URI arrays.
        /// </summary>
        public string Email
        {
            get { return _email; }
            set { _email = value; }
        }

        public virtual string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        /// <summary>
        /// Returned for the ucLyncAccountSipUri information type.
        /// </summary>
        public virtual string Uri
        {
            get { return _uri; }
            set { _uri = value; }
        }

        /// <summary>
        /// This property and the next three are read-only here and return protected fields that
        /// this class never assigns.
        /// </summary>
        public virtual ContactManager ContactManager
        {
            get { return _contactManager; }
        }

        public virtual Microsoft.Office.Uc.GroupCollection CustomGroups
        {
            get { return _customGroups; }
        }

        public virtual ContactSettingDictionary Settings
        {
            get { return _settings; }
        }
        public virtual UnifiedCommunicationType UnifiedCommunicationType
        {
            get { return _unifiedCommunicationType; }
        }



        /// <summary>
        /// Each value is cast to ContactInformationType in GetContactInformation's switch, so a
        /// request arriving with that numeric code reaches the matching case.
        /// </summary>
        private enum eLyncCompatibilities
        {
            ucPresenceInstantMessageAddresses = 11,
            ucPresenceCurrentCalendarState = 28,
            ucPresenceNextCalendarState = 29
        }

        /// <summary>
        /// Replaces any previous table with a new one. Dictionary.Add throws on a repeated key, so
        /// each host state can appear only once. Several states collapse onto one availability. For
        /// example, OnThePhone and InAMeeting both give ucAvailabilityBusy with status text "Busy"
        /// and differ only in Description. Subscribing, LoggedOut and AppearOffline all give
        /// Offline.
        /// </summary>
        protected void setupPresenceMapping()
        {
            _presenceMapping = new Dictionary<Client_Presence, PresenceInfo>();
            _presenceMapping.Add(Client_Presence.Client_Avaliable, new PresenceInfo(ContactAvailability.ucAvailabilityFree, "", "Free"));
            _presenceMapping.Add(Client_Presence.Client_Busy, new PresenceInfo(ContactAvailability.ucAvailabilityBusy, "", "Busy"));
            _presenceMapping.Add(Client_Presence.Client_OnThePhone, new PresenceInfo(ContactAvailability.ucAvailabilityBusy, "On the Phone", "Busy"));
            _presenceMapping.Add(Client_Presence.Client_InAMeeting, new PresenceInfo(ContactAvailability.ucAvailabilityBusy, "In a Meeting", "Busy"));
            _presenceMapping.Add(Client_Presence.Client_NotAvaliable, new PresenceInfo(ContactAvailability.ucAvailabilityDoNotDisturb, "Not Available", "DoNotDisturb"));
            _presenceMapping.Add(Client_Presence.Client_BeRightBack, new PresenceInfo(ContactAvailability.ucAvailabilityTemporarilyAway, "Be Right Back", "Away"));
            _presenceMapping.Add(Client_Presence.Client_AtLunch, new PresenceInfo(ContactAvailability.ucAvailabilityTemporarilyAway, "At Lunch", "Away"));
            _presenceMapping.Add(Client_Presence.Client_NotAllowed, new PresenceInfo(ContactAvailability.ucAvailabilityOffline, "Not Allowed", "Offline"));
            _presenceMapping.Add(Client_Presence.Client_Subscribing, new PresenceInfo(ContactAvailability.ucAvailabilityOffline, "", "Offline"));
            _presenceMapping.Add(Client_Presence.Client_LoggedOut, new PresenceInfo(ContactAvailability.ucAvailabilityOffline, "", "Offline"));
            _presenceMapping.Add(Client_Presence.Client_AppearOffline, new PresenceInfo(ContactAvailability.ucAvailabilityOffline, "", "Offline"));
        }

        /// <summary>
        /// Nothing is cached, so every call makes one host round trip. With no status handler
        /// attached, RequestGetStatusCall yields Client_LoggedOut, which maps to Offline. A state
        /// missing from the table does not throw: it is logged as an error and reported as a new
        /// Offline entry.
        /// </summary>
        protected PresenceInfo resolveCurrentPresence()
        {
            Client_Presence presence = OCConnectorHandler.RequestGetStatusCall(Id);
            if (_presenceMapping.ContainsKey(presence))
                return _presenceMapping[presence];

            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, string.Format("resolveCurrentPresence can not be resolved contact, id={0}, presence={1}", Id, presence));
            return new PresenceInfo(ContactAvailability.ucAvailabilityOffline, "", "Offline");
        }

        /// <summary>
        /// Locks the instance and then calls GetContactInformation, which locks it again. C#
        /// monitors are reentrant, so the same thread does not deadlock. A repeated type in the
        /// input makes IMContactInformationDict.Add throw ArgumentException. A type
        /// GetContactInformation does not handle throws NotImplementedException. Either way, one
        /// bad entry fails the whole batch and no partial dictionary is returned.
        /// </summary>
        public virtual ContactInformationDictionary BatchGetContactInformation(ContactInformationType[] _contactInformationTypes)
        {
            lock (this)
            {
                var ret = new IMContactInformationDict();
                foreach (var t in _contactInformationTypes)
                    ret.Add(t, GetContactInformation(t));

                return ret;
            }
        }

        /// <summary>
        /// The error trace runs before the throw so that the unsupported call shows up in the host
        /// log. The other unsupported members below follow the same pattern.
        /// </summary>
        public virtual bool CanChangeSetting(ContactSetting _contactSetting)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactImpl::CanChangeSetting");
            throw new System.NotImplementedException();
        }

        public virtual bool CanMoveToGroup(Microsoft.Office.Uc.Group _targetGroup, Microsoft.Office.Uc.Group _sourceGroup)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactImpl::CanMoveToGroup");
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// The switch compares the whole value with single members. Any value that equals neither
        /// exactly returns false, including a combination of instant message and audio.
        /// </summary>
        public virtual bool CanStart(ModalityTypes _modalityTypes)
        {
            switch (_modalityTypes)
            {
                case ModalityTypes.ucModalityInstantMessage: return true;
                case ModalityTypes.ucModalityAudio: return true;
            }
            
            return false;
        }

        public virtual AsynchronousOperation ChangeSetting(ContactSetting _contactSettingType, object _contactSettingValue, object _contactCallback, object _state)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactImpl::ChangeSetting");
            throw new System.NotImplementedException();
        }

        public virtual ContactEndpoint CreateContactEndpoint(string _telephoneUri)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactImpl::CreateContactEndpoint");
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Each type is answered from local fields, from the host callbacks or from a fixed value.
        /// Only the presence and note cases go to the host. The time zone answers describe the
        /// machine running this code. The calendar times are relative to the moment of the call.
        /// Unlisted types log twice and throw NotImplementedException.
        /// </summary>
        public virtual object GetContactInformation(ContactInformationType _contactInformationType)
        {
            lock (this)
            {
                switch (_contactInformationType)
                {
                    case ContactInformationType.ucPresenceAvailability:
                        return resolveCurrentPresence().OlPresence;
                    case ContactInformationType.ucOCSMachineUri:
                        return "";
                    case ContactInformationType.ucTimeZoneName:
                        return System.TimeZone.CurrentTimeZone.StandardName;
                    case ContactInformationType.ucTimeZoneOffset:
                        // Gives the offset in minutes as a string. A machine at UTC+2 yields
                        // "120", and one at UTC-5 yields "-300".
                        return System.TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalMinutes.ToString();
                    case ContactInformationType.ucNetworkPhoto:
                        return "";
                    case ContactInformationType.ucOCSAppearOffline:
                        return "";
                    case ContactInformationType.ucDefaultNoteFilteredContent:
                    // ucDefaultNoteFilteredContent falls through to this case, so both types
                    // return the short status word, such as "Busy" or "Away".
                    case ContactInformationType.ucPresenceStatus:
                        return resolveCurrentPresence().StrDescription;
                    case ContactInformationType.ucNextCalendarStateChangeTime:
                        // Always reports the next calendar change as 16 minutes after the call.
                        return DateTime.Now.AddMinutes(16);
                    case ContactInformationType.ucDisplayName:
                        return DisplayName;
                    case ContactInformationType.ucInstantMessageAddresses:
                        // Wraps Email in a one-element array. If Email is null, the array holds
                        // one null.
                        return new string[] { Email };
                    case ContactInformationType.ucEmailAddress:
                        return Email;
                    case ContactInformationType.ucOCSProfilePhoto:
                        return new IMLocaleString[0];
                    case ContactInformationType.ucDefaultNoteSourceID:
                        return "";
                    case ContactInformationType.ucDefaultNoteType:
                        return DefaultNoteType.ucDefaultNoteTypeStatusNote;
                    case ContactInformationType.ucPresenceNote:
                        return OCConnectorHandler.RequestGetStatusNoteCall(Id);
                    case ContactInformationType.ucCurrentNoteFilteredContent:
                        return OCConnectorHandler.RequestGetStatusNoteCall(Id);
                    case ContactInformationType.ucSourceNetworkType:
                        return SourceNetworkType.ucSourceNetworkLync;
                    case ContactInformationType.ucContactEndpoint:
                        // Returns a new array built from the endpoint list, so a caller cannot add
                        // to or remove from the list through it.
                        return _endpoints.ToArray();
                    case ContactInformationType.ucLyncAccountSipUri:
                        return Uri;
                    case ContactInformationType.ucVersion:
                        return DisplayName;
                    case ContactInformationType.ucVersionReadable:
                        return "";
                    case ContactInformationType.ucVersionState:
                        return "";
                    case ContactInformationType.ucDefaultPhoneURI:
                        return "";
                    // Matched through the cast of local enum value 28. This case and the next both
                    // report the calendar state as free.
                    case (ContactInformationType)eLyncCompatibilities.ucPresenceCurrentCalendarState:
                        return ContactCalendarState.ucContactCalendarStateFree;
                    case (ContactInformationType)eLyncCompatibilities.ucPresenceNextCalendarState:
                        return ContactCalendarState.ucContactCalendarStateFree;
                    case ContactInformationType.ucNextCalendarStateStartTime:
                        // Always reports the next calendar state as starting 7 minutes after the
                        // call.
                        return DateTime.Now.AddMinutes(7);
                    case ContactInformationType.ucURI:
                        return new string[] { Email };
                    default:
                        OCConnectorHandler.RequestTraceCall(eLogLevel.Info, "GetContactInformation END");
                        OCConnectorHandler.RequestTraceCall(eLogLevel.Error, string.Format("IMContactImpl::GetContactInformation _contactInformationType={0}", _contactInformationType));
                        throw new System.NotImplementedException();
                }
            }
        }

        public virtual ContactInformationDictionary GetMultipleContactInformation(ContactInformationType[] _contactInformationTypes)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactImpl::GetMultipleContactInformation");
            throw new System.NotImplementedException();
        }

        public virtual AsynchronousOperation GetOrganizationInformation(OrganizationStructureTypes _orgInfoTypes, object _contactCallback, object _state)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactImpl::GetOrganizationInformation");
            throw new System.NotImplementedException();
        }

        public virtual AsynchronousOperation MoveToGroup(Microsoft.Office.Uc.Group _targetGroup, Microsoft.Office.Uc.Group _sourceGroup, object _contactCallback, object _state)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactImpl::MoveToGroup");
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// The backing fields are protected. Id, Email, DisplayName and Uri can also be set through
        /// their public setters.
        /// </summary>
        protected string _id;
        protected string _email;
        protected string _displayName;
        protected string _uri;
        protected List<IMContactEndPoint> _endpoints;
        protected Microsoft.Office.Uc.ContactManager _contactManager;
        protected IMGroupCollection _customGroups;
        protected Microsoft.Office.Uc.ContactSettingDictionary _settings;
        protected UnifiedCommunicationType _unifiedCommunicationType;
        protected Dictionary<Client_Presence, PresenceInfo> _presenceMapping;
        protected PresenceInfo _presence;
    }
}
