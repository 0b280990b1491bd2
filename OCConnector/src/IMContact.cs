/*
 * Wraps one phone-directory entry as a COM-visible messaging contact. The constructor copies the
 * entry into inherited fields through fillInfo, builds the presence mapping and starts the contact
 * at the presence mapped for a logged-out client. The update methods each take a lock on the
 * instance and raise one of the events below, listing what changed so the client knows what to
 * re-read. If no handler is attached, they write an error trace instead of raising the event.
 * updateInfo reuses fillInfo, so the constructor and later refreshes fill the contact the same
 * way.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Uc;
using System.Runtime.InteropServices;

namespace OCConnector
{
    /// <summary>
    /// ComSourceInterfaces exposes the events declared below to COM sinks through _IContactEvents,
    /// and ClassInterfaceType.None stops COM from generating a class interface.
    /// </summary>
    [ComVisible(true), 
    Guid("7A961E33-D901-40ad-A63F-B4BAA6CBE430"),
    ClassInterface(ClassInterfaceType.None),
    ComSourceInterfaces(typeof(_IContactEvents))]
    public class IMContact : IMContactImpl
    {
        #region Events
        /// <summary>
        /// Each event is raised with this contact as the event source.
        /// </summary>
        public delegate void OnContactInformationChangedDel(Contact _eventSource, ContactInformationChangedEventData _eventData);
        public event OnContactInformationChangedDel OnContactInformationChanged;

        public delegate void OnSettingChangedDel(Contact _eventSource, ContactSettingChangedEventData _eventData);
        public event OnSettingChangedDel OnSettingChanged;

        public delegate void OnUriChangedDel(Contact _eventSource, UriChangedEventData _eventData);
        public event OnUriChangedDel OnUriChanged;

        #endregion

        public IMContact(ContactEntry cnt, ContactManager contactManager, IMGroupCollection customGroups, IMContactSettingDict settings, UnifiedCommunicationType unifiedCommunicationType)
        {
            _id = cnt.id;

            _contactManager = contactManager;
            _customGroups = customGroups;
            _settings = settings;
            _unifiedCommunicationType = unifiedCommunicationType;
            fillInfo(cnt);
            setupPresenceMapping();

            // setupPresenceMapping must run before this lookup, because the starting presence is
            // read from the mapping it fills.
            _presence = _presenceMapping[Client_Presence.Client_LoggedOut];
        }

        /// <summary>
        /// Only writes traces, at Error level, reporting whether OnContactInformationChanged has a
        /// subscriber; groupId appears only in the trace text.
        /// </summary>
        public void tmpCall(string groupId)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, string.Format("tmpCall id={0}, groupId={1}, this={2}", Id, groupId, this.GetHashCode()));
            if (OnContactInformationChanged != null)
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, string.Format("tmpCall OnContactInformationChanged is not NULL"));
            else
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, string.Format("tmpCall OnContactInformationChanged IS NULL"));
        }

        public void updateLocalPresence()
        {
            // Locking the instance keeps this method from running at the same time as the other
            // update methods on the same contact.
            lock (this)
            {
                if (OnContactInformationChanged != null)
                {
                    ContactInformationChangedEventDataImpl _ev = new ContactInformationChangedEventDataImpl();
                    // These three types tell the client to re-read the contact's availability,
                    // activity and status client id.
                    _ev.ChangedContactInformation =
                        new ContactInformationType[3]
                        {
                            ContactInformationType.ContactInformationType_Availability,
                            ContactInformationType.ContactInformationType_ActivityId,
                            ContactInformationType.ContactInformationType_StatusClientId,
                        };

                    OnContactInformationChanged(this, _ev);
                }
                else
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Error, string.Format("OnContactInformationChanged is null IMContactImpl::updateLocalPresence error id={0}, this={1}",
                        Id, this.GetHashCode()));
            }
        }

        public void updateLocalPresenceNote()
        {
            lock (this)
            {
                if (OnContactInformationChanged != null)
                {
                    ContactInformationChangedEventDataImpl _ev = new ContactInformationChangedEventDataImpl();
                    // Only the private and public notes are reported as changed here.
                    _ev.ChangedContactInformation =
                        new ContactInformationType[2]
                        {
                            ContactInformationType.ContactInformationType_PrivateNote,
                            ContactInformationType.ContactInformationType_PublicNote,
                        };

                    OnContactInformationChanged(this, _ev);
                }
                else
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Error, string.Format("OnContactInformationChanged  is null IMContactImpl::updateLocalPresenceNote error id={0}",
                        Id));
            }
        }

        public void updateUri(string oldUri, string newUri)
        {
            lock (this)
            {
                if (OnUriChanged != null)
                {
                    UriChangedEventDataImpl _ev = new UriChangedEventDataImpl();
                    _ev.NewUri = newUri;
                    _ev.OldUri = oldUri;
                    // The stored URI changes only on this branch, so with no subscriber the
                    // contact keeps its old URI and only the trace is written.
                    _uri = newUri;

                    OnUriChanged(this, _ev);
                }
                else
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Error, string.Format("OnUriChanged  is null oldUri={0}, newUri={1}",
                        oldUri, newUri));
            }
        }

        private void fillInfo(ContactEntry cnt)
        {
            var uri = "sip:" + cnt.email;

            _email = cnt.email;
            _displayName = cnt.displayName;
            _uri = uri;

            // A new list is built on each call, so numbers removed from the entry do not linger.
            // Null numbers are skipped. Each number is passed as both of the endpoint's first two
            // arguments, and endpoints are added in work, home, mobile order.
            _endpoints = new List<IMContactEndPoint>();
            if (cnt.busPhone != null)
                _endpoints.Add(new IMContactEndPoint(cnt.busPhone, cnt.busPhone, ContactEndpointType.ContactEndpointType_WorkPhone));
            if (cnt.homePhone != null)
                _endpoints.Add(new IMContactEndPoint(cnt.homePhone, cnt.homePhone, ContactEndpointType.ContactEndpointType_HomePhone));
            if (cnt.cellPhone != null)
                _endpoints.Add(new IMContactEndPoint(cnt.cellPhone, cnt.cellPhone, ContactEndpointType.ContactEndpointType_MobilePhone));
        }

        public void updateInfo(ContactEntry _contact)
        {
            lock (this)
            {
                // The fields are refilled before the event is raised, so handlers read the new
                // values. They are refilled even when no handler is attached.
                fillInfo(_contact);
                if (OnContactInformationChanged != null)
                {
                    ContactInformationChangedEventDataImpl _ev = new ContactInformationChangedEventDataImpl();
                    // The six types cover every value that fillInfo rewrites: the three phone
                    // numbers, the SIP and address URIs, and the display name.
                    _ev.ChangedContactInformation =
                        new ContactInformationType[6]
                        {
                            ContactInformationType.ContactInformationType_OfficeNumber,
                            ContactInformationType.ContactInformationType_MobileNumber,
                            ContactInformationType.ContactInformationType_HomeNumber,
                            ContactInformationType.ContactInformationType_SipUri,
                            ContactInformationType.ContactInformationType_AddressUri,
                            ContactInformationType.ContactInformationType_DisplayName,
                        };

                    OnContactInformationChanged(this, _ev);
                }
                else
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Error, string.Format("IMContactImpl::updateInfo id={0}",
                        Id));
            }
        }

    }
}
