/*
 * Keeps a contact list for the Microsoft.Office.Uc COM interfaces: IMContactManager owns an
 * IMGroupCollection of IMCustomGroup objects, and contacts are held only as members of those
 * groups, so every lookup by id or email scans them. AddContact, UpdateContact, DeleteContact and
 * the group methods create or update IMContact objects and move them between groups by comparing
 * old and new group id sets. They then raise events on the contact or the manager so subscribers
 * learn what changed. These entry points lock the manager and private helpers run under that lock;
 * Monitor locks are reentrant, so nested locked calls on one thread do not block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Runtime.InteropServices;
using Microsoft.Office.Uc;

namespace OCConnector
{
    /// <summary>
    /// IMContact is a contact whose identity, email, URI and phone endpoints are filled from a
    /// ContactEntry, and which raises change events to COM clients through the _IContactEvents
    /// source interface. Each update method locks the contact itself and raises
    /// OnContactInformationChanged or OnUriChanged while still holding that lock, so a handler runs
    /// inside it. When nobody is subscribed, the change is written to the trace instead of being
    /// raised.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid("7A961E33-D901-40ad-A63F-B4BAA6CBE430"), ComSourceInterfaces(typeof(Microsoft.Office.Uc._IContactEvents))]
    public class IMContact : IMContactImpl
    {
        /// <summary>
        /// Order matters here: fillInfo sets the addressing data, and setupPresenceMapping must run
        /// before _presenceMapping is read on the last line. The contact starts with the presence
        /// mapped from Client_LoggedOut until a presence update arrives. customGroups may be null,
        /// and every caller in this file passes null.
        /// </summary>
        public IMContact(ContactEntry cnt, ContactManager contactManager, IMGroupCollection customGroups, IMContactSettingDict settings, UnifiedCommunicationType unifiedCommunicationType)
        {
            _id = cnt.id;
            _contactManager = contactManager;
            _customGroups = customGroups;
            _settings = settings;
            _unifiedCommunicationType = unifiedCommunicationType;

            fillInfo(cnt);
            setupPresenceMapping();
            _presence = _presenceMapping[Client_Presence.Client_LoggedOut];
        }
        private void fillInfo(ContactEntry cnt)
        {
            String uri = "sip:" + cnt.email;

            _email = cnt.email;
            _displayName = cnt.displayName;
            _uri = uri;
            // A fresh list replaces the old one on each call, so updateInfo drops endpoints whose
            // phone became null instead of appending duplicates. Only non-null phones become
            // endpoints, in the order work, home, mobile. For example, an entry with busPhone and
            // cellPhone but no homePhone yields two endpoints, Work then Mobile. An empty string
            // is not null, so it still produces an endpoint.
            _endpoints = new List<IMContactEndPoint>();
            if (cnt.busPhone != null)
            {
                // The same phone string is passed as both of the first two endpoint arguments; the
                // same holds for the home and mobile endpoints below.
                _endpoints.Add(new IMContactEndPoint(cnt.busPhone, cnt.busPhone, ContactEndpointType.ContactEndpointType_Work));
            }

            if (cnt.homePhone != null)
            {
                _endpoints.Add(new IMContactEndPoint(cnt.homePhone, cnt.homePhone, ContactEndpointType.ContactEndpointType_Home));
            }

            if (cnt.cellPhone != null)
            {
                _endpoints.Add(new IMContactEndPoint(cnt.cellPhone, cnt.cellPhone, ContactEndpointType.ContactEndpointType_Mobile));
            }
        }

        /// <summary>
        /// These delegates and events form the COM event source named on the class; the update
        /// methods below raise them after checking that a handler is attached.
        /// </summary>
        public delegate void OnContactInformationChangedDel(Contact _eventSource, ContactInformationChangedEventData _eventData);

        public event OnContactInformationChangedDel OnContactInformationChanged;

        public delegate void OnSettingChangedDel(Contact _eventSource, ContactSettingChangedEventData _eventData);

        public event OnSettingChangedDel OnSettingChanged;

        public delegate void OnUriChangedDel(Contact _eventSource, UriChangedEventData _eventData);

        public event OnUriChangedDel OnUriChanged;

        private void dummyStubNeverCall()
        {
            this.OnSettingChanged(null, null);
            this.OnUriChanged(null, null);
        }


        public void tmpCall(String groupId)
        {
                
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, String.Format("tmpCall id={0}, groupId={1}, this={2}", Id, groupId, GetHashCode()));
                if (OnContactInformationChanged != null)
                {
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Error, String.Format("tmpCall OnContactInformationChanged is not NULL"));
                    return;
                }
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, String.Format("tmpCall OnContactInformationChanged IS NULL"));
                
            
        }




        /// <summary>
        /// Raises a notice listing presence, communication modes and endpoint-based modes as
        /// changed. No field of this object is changed here; the event only carries the list of
        /// changed information types. IMContactManager.UpdateContactPresence calls this after
        /// finding the contact by id.
        /// </summary>
        public void updateLocalPresence()
        {
            lock (this)
            {
                if (this.OnContactInformationChanged != null)
                {
                    ContactInformationChangedEventDataImpl eventData = new ContactInformationChangedEventDataImpl();
                    eventData.ChangedContactInformation = new ContactInformationType[] { ContactInformationType.ContactInformation_Presence,
                                                                                         ContactInformationType.ContactInformation_CommunicationModes,
                                                                                         ContactInformationType.ContactInformation_CommunicationModesWithEndPoints
                                                                                       };

                    OnContactInformationChanged(this, eventData);
                }
                else
                {
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Error, String.Format("OnContactInformationChanged is null IMContactImpl::updateLocalPresence error id={0}, this={1}", Id, GetHashCode()));
                }
            }
        }

        /// <summary>
        /// Same pattern as updateLocalPresence, listing the presence note and its saved value. It
        /// is raised from UpdateContactPresenceNote and also at the end of every same-email update
        /// in UpdateContactImpl.
        /// </summary>
        public void updateLocalPresenceNote()
        {
            lock (this)
            {
                if (this.OnContactInformationChanged != null)
                {
                    ContactInformationChangedEventDataImpl eventData = new ContactInformationChangedEventDataImpl();
                    eventData.ChangedContactInformation = new ContactInformationType[] { ContactInformationType.ContactInformation_PresenceNote,
                                                                                         ContactInformationType.ContactInformation_PresenceNoteSavedValue,
                                                                                       };

                    this.OnContactInformationChanged(this, eventData);
                }
                else
                {
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Error, String.Format("OnContactInformationChanged  is null IMContactImpl::updateLocalPresenceNote error id={0}", Id));
                }
            }
        }

        /// <summary>
        /// _uri is assigned only inside the subscribed branch, before the event fires, so handlers
        /// see the new value. With no OnUriChanged subscriber, the call only writes a trace and the
        /// stored URI keeps its old value. The email is not touched, so a later updateInfo call
        /// rebuilds _uri from the email again.
        /// </summary>
        public void updateUri(String oldUri, String newUri)
        {

            lock (this)
            {
                if (this.OnUriChanged != null)
                {
                    UriChangedEventDataImpl eventData = new UriChangedEventDataImpl();
                    eventData.NewUri = newUri;
                    eventData.OldUri = oldUri;
                    _uri = newUri;
                    this.OnUriChanged(this, eventData);
                }
                else
                {
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Error, String.Format("OnUriChanged  is null oldUri={0}, newUri={1}", oldUri, newUri));
                }
            }
        }

        /// <summary>
        /// fillInfo runs before the subscriber check, so the stored data is refreshed even when
        /// nobody listens; only the notice depends on a subscriber. The event lists email, URIs,
        /// endpoints and display name as changed whether or not they differ from the previous
        /// entry. _id is not refreshed, so the contact keeps the id it was constructed with.
        /// </summary>
        public void updateInfo(ContactEntry _contact)
        {
            lock (this)
            {
                fillInfo(_contact);
                if (this.OnContactInformationChanged != null)
                {
                    ContactInformationChangedEventDataImpl eventData = new ContactInformationChangedEventDataImpl();
                    eventData.ChangedContactInformation = new ContactInformationType[] { ContactInformationType.ContactInformation_EmailAddress,
                                                                                   ContactInformationType.ContactInformation_Uri,
                                                                                   ContactInformationType.ContactInformation_TelUri,
                                                                                   ContactInformationType.ContactInformation_SipUri,
                                                                                   ContactInformationType.ContactInformation_Endpoints,
                                                                                   ContactInformationType.ContactInformation_DisplayName
                                                                                 };
                    this.OnContactInformationChanged(this, eventData);
                }
                else
                {
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Error, String.Format("IMContactImpl::updateInfo id={0}", Id));
                    
                }
            }
        }
                
    }
}

/* IMContactManagerImpl implements the interface ContactManager */
namespace OCConnector
{
    /// <summary>
    /// Implements the ContactManager interface over the group collection: contacts are found by
    /// scanning each IMCustomGroup, and the create, update and delete entry points for contacts and
    /// groups all lock the manager. Helpers that take no lock themselves, such as GetContactById,
    /// GetContactGroups and AddCntToGroupImpl, are only called from code that already holds it.
    /// </summary>
    [ComVisible(true), Guid("AF6CCD85-B7F1-4026-A796-D4971E2E58CE"), ClassInterface(ClassInterfaceType.None)]
    public class IMContactManagerImpl : Microsoft.Office.Uc.ContactManager, Microsoft.Office.Uc.IContactManager, Microsoft.Office.Uc._IContactManagerEvents_Event
    {

        /// <summary>
        /// Shared subscription created by the IMContactManager constructor; CreateSubscription
        /// hands out this same object on every call.
        /// </summary>
        protected IMContactSubscription _subscription;

        /// <summary>
        /// Every group the manager knows. Contacts are held only as members of these groups, so all
        /// contact lookups scan it.
        /// </summary>
        protected IMGroupCollection _groups;

        public virtual Microsoft.Office.Uc.GroupCollection Groups {
            get {
                return _groups;
            }
            // Because of the as cast, assigning any GroupCollection other than an
            // IMGroupCollection stores null in _groups.
            set {
                _groups = value as IMGroupCollection;
            }
        }

        /// AddCustomGroup method implementation
        public virtual Microsoft.Office.Uc.AsynchronousOperation AddCustomGroup(string _customGroupName, object _contactsAndGroupsCallback, object _state)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::AddCustomGroup");
            throw (new System.NotImplementedException());
        }
        
        
        /// AddDistributionGroup method implementation
        public virtual Microsoft.Office.Uc.AsynchronousOperation AddDistributionGroup(Microsoft.Office.Uc.DistributionGroup _distributionGroup, object _contactsAndGroupsCallback, object _state) 
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::AddDistributionGroup");
            throw (new System.NotImplementedException());
        }

        /// CreateSubscription method implementation
        public virtual Microsoft.Office.Uc.ContactSubscription CreateSubscription()
        {
            return _subscription;
        }
        
        /// GetContactByTel method implementation
        public virtual Microsoft.Office.Uc.Contact GetContactByTel(string _telUri)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::GetContactByTel");
            throw (new System.NotImplementedException());
        }
        


        /// <summary>
        /// Searches the groups in order and stops at the first one whose TryGetContact accepts the
        /// string. GetContactByUri and Lookup pass their argument through unchanged, so it is
        /// matched in whatever form the caller gave. With no groups, the loop never runs and null
        /// is returned; a contact that is not an IMContact also comes back as null through the as
        /// cast.
        /// </summary>
        public IMContact GetContact(string contactEmail)
        {
            lock (this)
            {
                Microsoft.Office.Uc.Contact contact = null;
                foreach (IMCustomGroup customGroup in _groups)
                {
                    if (customGroup.TryGetContact(contactEmail, out contact))
                    {
                        break;
                    }
                }
                return contact as IMContact;
            }
        }

        /// <summary>
        /// Unlike GetContact, this takes no lock, so callers hold the manager lock around it. The
        /// first group that holds the id wins, and the trace names that group.
        /// </summary>
        protected Microsoft.Office.Uc.Contact GetContactById(string contactId)
        {
            Microsoft.Office.Uc.Contact contact = null;
            foreach (IMCustomGroup customGroup in this._groups)
            {
                
                if (customGroup.TryGetContactbyId(contactId, out contact))
                {
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Info, String.Format("UpdateContactPresence info, contact found with Id={0}, groupId={1}",contactId, customGroup.Id));
                    break;
                }
            }
            return contact;
        }
        /// <summary>
        /// Unlike GetContactById, this keeps scanning after a hit and collects the id of every
        /// group that holds the contact; UpdateContactImpl uses the result as the old membership
        /// set. A contact in no group gives an empty list.
        /// </summary>
        protected List<string> GetContactGroups(string contactId)
        {
            List<string> groups = new List<string>();
            Microsoft.Office.Uc.Contact contact = null;
            foreach (IMCustomGroup customGroup in this._groups)
            {
                if (customGroup.TryGetContactbyId(contactId, out contact))
                {
                    groups.Add(customGroup.Id);
                }
            }
            return groups;
        }

        /// <summary>
        /// Builds one IMContact and adds that same object to each known group listed in the entry,
        /// so a contact in three groups is one instance with three memberships. Listed group ids
        /// with no matching group are skipped without a trace. An entry whose groups list is empty
        /// produces a contact that is stored nowhere. The nested loops cost the number of groups
        /// times the number of listed ids in comparisons.
        /// </summary>
        private void AddContactImpl(ContactEntry contact)
        {
            IMContact _contact = new IMContact(contact, this, null, new IMContactSettingDict(), UnifiedCommunicationType.UnifiedCommunicationType_Enabled);
            foreach (IMCustomGroup customGroup in _groups)
            {
                foreach (string newContactGroupId in contact.groups)
                {
                    if (customGroup.Id == newContactGroupId)
                    {
                        OCConnectorHandler.RequestTraceCall(eLogLevel.Info, String.Format("AddContactImpl info, contact, id={0}, added to group, groupId={1}", contact.id,newContactGroupId)); 
                        customGroup.AddContact((Contact)_contact, null, null);
                    }
                }
            }
        }

        /// <summary>
        /// The email decides between two paths. With the email unchanged, the existing object is
        /// kept and its memberships are reconciled by set difference: old groups {A, B} and new
        /// groups {B, C} give cntGroupsToRemove {A} and cntGroupsToAdd {C}, while B is left alone.
        /// With a different email, the contact is removed from every group and a new IMContact is
        /// built, so handlers attached to the old object do not follow it to the new one.
        /// </summary>
        private void UpdateContactImpl(ContactEntry contact)
        {
            IMContact _contact = GetContactById(contact.id) as IMContact;
            if (_contact.Email == contact.email)
            {

                // The HashSets fold duplicate group ids in the entry, so a repeated id is added at
                // most once.
                HashSet<string> newContactGroups = new HashSet<string>(contact.groups);
                HashSet<string> oldContactGroups = new HashSet<string>(GetContactGroups(_contact.Id));

                HashSet<string> cntGroupsToRemove = new HashSet<string>(oldContactGroups);
                cntGroupsToRemove.ExceptWith(newContactGroups);

                HashSet<string> cntGroupsToAdd = new HashSet<string>(newContactGroups);
                cntGroupsToAdd.ExceptWith(oldContactGroups);

                // Info is refreshed before the membership changes, so groups receiving the contact
                // already see the new details. The presence note notice is raised last, after all
                // moves.
                _contact.updateInfo(contact);
                foreach (string newCntGroup in cntGroupsToAdd)
                {
                    AddCntToGroupImpl(_contact, newCntGroup);
                }
                foreach (string newCntGroup in cntGroupsToRemove)
                {
                    RemoveCntFromGroup(_contact.Id, newCntGroup);
                }
                _contact.updateLocalPresenceNote();

            }
            else
            {
                DeleteContact(contact.id);

                // The new object reaches groups only through GetGroupById, so unknown group ids
                // are skipped without a trace, as in AddContactImpl.
                IMContact _contact2 = new IMContact(contact, this, null, new IMContactSettingDict(), UnifiedCommunicationType.UnifiedCommunicationType_Enabled);
                foreach (string newContactGroupId in contact.groups)
                {
                    IMCustomGroup customGroup;
                    if (_groups.GetGroupById(newContactGroupId, out customGroup))
                    {
                        OCConnectorHandler.RequestTraceCall(eLogLevel.Info, String.Format("AddContactImpl info, contact, id={0}, added to group, groupId={1}", contact.id, newContactGroupId)); 
                        customGroup.AddContact((Contact)_contact2, null, null);
                    }
                }
            }
        }
        /// <summary>
        /// Dispatches on what already exists. A known id updates that contact, and an unknown id
        /// with an email GetContact does not find adds a new contact. An unknown id whose email
        /// already belongs to a contact throws, naming the email and the existing id; for example,
        /// adding id 7 with an email held by id 3 throws instead of creating a second entry. The
        /// nested locked calls reached from here run on the same thread and re-enter the lock.
        /// </summary>
        public void AddContact(ContactEntry contact)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, String.Format("AddContact info, try to add contact, id={0}", contact.id));
                if (GetContactById(contact.id) != null)
                {
                    UpdateContactImpl(contact);
                    return;
                }
                else if (GetContact(contact.email) == null)
                {
                    AddContactImpl(contact);
                    return;
                }
                else
                {
                    throw new Exception(String.Format("Contact with email={0} already exists with id={1}",
                                    contact.email, GetContact(contact.email).Id));
                }
            }
        }
        /// <summary>
        /// Same dispatch as AddContact for the first two cases, but an unknown id whose email is
        /// already taken is ignored without a trace instead of throwing.
        /// </summary>
        public void UpdateContact(ContactEntry contact)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, String.Format("UpdateContact info, try to update contact, id={0}", contact.id));
                if (GetContactById(contact.id) != null)
                {
                    UpdateContactImpl(contact);
                }
                else if (GetContact(contact.email) == null)
                {
                    AddContactImpl(contact);
                }
            }
        }
        /// <summary>
        /// Asks every group to remove the id, so a contact in several groups leaves all of them in
        /// one call. UpdateContactImpl and RemoveContactFromAllGroups call this from inside their
        /// own lock.
        /// </summary>
        public void DeleteContact(string contactId)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, String.Format("DeleteContact info, try to delete contact, id={0}", contactId));
                foreach (IMCustomGroup customGroup in _groups)
                {
                    customGroup.RemoveContactById(contactId);
                }
            }
        }

        /// <summary>
        /// Takes the contact object itself rather than an id and has no lock of its own; its only
        /// caller is UpdateContactImpl under the manager lock. An unknown group id is traced as an
        /// error, and the contact is not added anywhere.
        /// </summary>
        private void AddCntToGroupImpl(IMContact contact, String groupId)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Info, String.Format("AddCntToGroupImpl info, try to add contact to group, id={0}, to groupId={1}", contact.Id, groupId));
            IMCustomGroup customGroup;
            if (_groups.GetGroupById(groupId, out customGroup))
            {
                customGroup.AddContact((IMContact)contact, null, null);
            }
            else
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, String.Format("AddCntToGroupImpl error, unable to add contact to group, id={0}, to groupId={1}", contact.Id, groupId));
            }
        }
        /// <summary>
        /// Finds the first group with the id, then looks the contact up by id across all groups and
        /// adds that object to it. Because GetContactById searches only groups, the contact is
        /// expected to be a member of some group already. When no group has the id, nothing is done
        /// and nothing is traced.
        /// </summary>
        public void AddCntToGroup(string contactId, string groupId)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, String.Format("AddCntToGroup info, try to add contact to group, id={0}, to groupId={1}", contactId, groupId));
                foreach (IMCustomGroup customGroup in _groups)
                {
                    if (customGroup.Id == groupId)
                    {
                        Microsoft.Office.Uc.Contact contact = GetContactById(contactId);
                        
                        customGroup.AddContact(contact, null, null);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// There is no break, so every group carrying the id is asked to remove the contact; the
        /// contact stays in its other groups.
        /// </summary>
        public void RemoveCntFromGroup(string contactId, string groupId)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, String.Format("RemoveCntFromGroup info, try to remove contact, id={0}, to groupId={1}", contactId, groupId));
                foreach (IMCustomGroup customGroup in _groups)
                {
                    if (customGroup.Id == groupId)
                    {
                        customGroup.RemoveContactById(contactId);
                    }
                }
            }
        }

        /// <summary>
        /// The group is added to the collection before OnGroupAddedNtf fires, so handlers already
        /// find it in Groups. The cast to IMContactManager relies on this object being that
        /// subclass, which declares the notify methods.
        /// </summary>
        public void AddGroup(GroupEntry group)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, String.Format("AddGroup info, add group={0}", group.id));
                IMContactManager contactManager = this as IMContactManager;
                IMCustomGroup imGroup = new IMCustomGroup(contactManager, group.id, group.name, GroupType.GroupType_Custom);
                _groups.Add(imGroup);
                contactManager.OnGroupAddedNtf(imGroup);
            }
        }
        /// <summary>
        /// Renames every group whose id matches, passing null for the callback and the state.
        /// </summary>
        public void UpdateGroup(GroupEntry gr)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, String.Format("UpdateGroup info, update group={0}", gr.id));

                foreach (IMCustomGroup group in _groups)
                {
                    if (group.Id == gr.id)
                    {
                        group.Rename(gr.name, null, null);
                    }
                }
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, String.Format("UpdateGroup error, group not found id=={0}", gr.id));
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, "ContactManager::UpdateGroup END");
            }
        }
        /// <summary>
        /// Subscribers are notified before removal, so they can still find the group in Groups.
        /// Removing inside the foreach works because IMGroupCollection enumerates an array
        /// snapshot, not the live list. The group's members are not touched here; only the group
        /// leaves the collection.
        /// </summary>
        public void DeleteGroup(string groupId)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, String.Format("DeleteGroup info, delete group={0}", groupId));
                foreach (IMCustomGroup group in _groups)
                {
                    if (group.Id == groupId)
                    {
                        (this as IMContactManager).OnGroupDeletedNtf(group);
                        _groups.Remove(group);
                    }
                }
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, String.Format("DeleteGroup error, group not found id={0}", groupId));
            }
        }
        
        /// GetContactByUri method implementation
        public virtual Microsoft.Office.Uc.Contact GetContactByUri(string contactUri)
        {
            lock (this)
            {
                
                Contact contact = GetContact(contactUri);
                    if (contact == null)
                    {
                        ContactEntry cnt = new ContactEntry();
                        string uri = contactUri.ToLower().Replace("sip:", string.Empty);
                        cnt.id = uri;
                        cnt.email = uri;
                        cnt.displayName = uri;
                        contact = new IMContact(cnt, this, null, new IMContactSettingDict(), UnifiedCommunicationType.UnifiedCommunicationType_Enabled);
                    }
                    return contact;
            }
        }
        
        
        /// GetExpertSearchQueryString method implementation
        public virtual string GetExpertSearchQueryString(string _searchString) 
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::GetExpertSearchQueryString");
            throw (new System.NotImplementedException());
        }
        
        /// GetSearchFields method implementation
        public virtual Microsoft.Office.Uc.SearchFields GetSearchFields() 
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::GetSearchFields");
            throw (new System.NotImplementedException());
        }
        
        /// GetSearchProviderID method implementation
        public virtual string GetSearchProviderID(Microsoft.Office.Uc.SearchProviders _provider) 
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::GetSearchProviderID");
            throw (new System.NotImplementedException());
        }
        
        /// GetSearchProviderStatus method implementation
        public virtual Microsoft.Office.Uc.SearchProviderStatusType GetSearchProviderStatus(Microsoft.Office.Uc.SearchProviders _provider) 
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::GetSearchProviderStatus");
            throw (new System.NotImplementedException());
        }
        
        /// GetSelfContact method implementation
        public virtual Microsoft.Office.Uc.Contact GetSelfContact() 
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::GetSelfContact");
            throw (new System.NotImplementedException());
        }

        /// <summary>
        /// Answers synchronously: the callback's OnLookup is invoked before returning, with true
        /// only when GetContact finds the string. The operation handed back already reports
        /// completion and success, and the state argument is not used.
        /// </summary>
        public virtual Microsoft.Office.Uc.AsynchronousOperation Lookup(string _lookupString, object _contactsAndGroupsCallback, object _state)
        {
            lock (this)
            {
                Contact contact = GetContact(_lookupString);
                IMAsynchronousOp op = new IMAsynchronousOp();
                (_contactsAndGroupsCallback as _IContactsAndGroupsCallback).OnLookup(this, contact != null, (AsynchronousOperation)op);
                return op;
            }
        }

        /// <summary>
        /// Removes the contact from every group by its Id and returns an already completed
        /// operation; the callback is not invoked and the state is ignored.
        /// </summary>
        public virtual Microsoft.Office.Uc.AsynchronousOperation RemoveContactFromAllGroups(Microsoft.Office.Uc.Contact _contact, object _contactsAndGroupsCallback, object _state)
        {
            lock (this)
            {
                IMContact contact = _contact as IMContact;
                DeleteContact(contact.Id);
                return new IMAsynchronousOp();
            }
        }
        
        
        /// RemoveGroup method implementation
        public virtual Microsoft.Office.Uc.AsynchronousOperation RemoveGroup(Microsoft.Office.Uc.Group _group, object _contactsAndGroupsCallback, object _state) 
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::RemoveGroup");
            throw (new System.NotImplementedException());
        }
        
        /// ResumeSubscriptions method implementation
        public virtual void ResumeSubscriptions() {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::ResumeSubscriptions");
            throw (new System.NotImplementedException());
        }


        /// Search method implementation
        public virtual Microsoft.Office.Uc.AsynchronousOperation Search(string _searchString, Microsoft.Office.Uc.SearchProviders _providers, Microsoft.Office.Uc.SearchFields _searchFields, Microsoft.Office.Uc.SearchOptions _searchOptions, uint _maxResults, object _contactsAndGroupsCallback, object _state) 
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::Search");
            throw (new System.NotImplementedException());
        }
        
        /// SuspendSubscriptions method implementation
        public virtual void SuspendSubscriptions() 
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::SuspendSubscriptions");
            throw (new System.NotImplementedException());
        }

        /// <summary>
        /// These events satisfy the _IContactManagerEvents_Event interface. IMContactManager
        /// declares events with the same names, and its notify methods raise those instead.
        /// </summary>
        public virtual event Microsoft.Office.Uc._IContactManagerEvents_OnGroupAddedEventHandler OnGroupAdded;

        public virtual event Microsoft.Office.Uc._IContactManagerEvents_OnGroupRemovedEventHandler OnGroupRemoved;

        public virtual event Microsoft.Office.Uc._IContactManagerEvents_OnSearchProviderStateChangedEventHandler OnSearchProviderStateChanged;

        private void dummyStubNeverCall() {
            this.OnGroupAdded(null, null);
            this.OnGroupRemoved(null, null);
            this.OnSearchProviderStateChanged(null, null);
        }
    }
}

/* GroupCollectionChangedEventDataImpl implements the interface GroupCollectionChangedEventData */
namespace OCConnector
{
    [ComVisible(true), Guid("30963A8C-6209-441a-B8E1-771F899A1999"), ClassInterface(ClassInterfaceType.None)]
    public class GroupCollectionChangedEventDataImpl : GroupCollectionChangedEventData, Microsoft.Office.Uc.IGroupCollectionChangedEventData
    {

        /// <summary>
        /// Event payload carrying the group that OnGroupAddedNtf or OnGroupDeletedNtf reports; a
        /// new instance is built for every notice.
        /// </summary>
        public virtual Microsoft.Office.Uc.Group Group
        {
            get;
            set;
        }
    }
}

/* ContactManager.cs Implementation of the interface ContactManager */
namespace OCConnector
{

    /// IMContactManager class implementation
    [ComVisible(true), Guid("A0194472-5751-4ec8-BE7C-F8CAF9BB3449"), ClassInterface(ClassInterfaceType.None), ComSourceInterfaces(typeof(Microsoft.Office.Uc._IContactManagerEvents))]
    public class IMContactManager : IMContactManagerImpl
    {
        /// <summary>
        /// The group collection is taken by reference, so groups added or removed through the
        /// manager show up for whoever built the collection. The one subscription object is created
        /// here for CreateSubscription to return.
        /// </summary>
        public IMContactManager(IMGroupCollection groups)
        {
            _groups = groups;
            _subscription = new IMContactSubscription();
        }

        /// <summary>
        /// These events belong to the _IContactManagerEvents source interface named on the class,
        /// and the notify methods below raise them rather than the same-named base class events.
        /// </summary>
        public delegate void OnGroupAddedDel(Microsoft.Office.Uc.ContactManager _eventSource, Microsoft.Office.Uc.GroupCollectionChangedEventData _eventData);

        public event OnGroupAddedDel OnGroupAdded;
        
        public delegate void OnGroupRemovedDel(Microsoft.Office.Uc.ContactManager _eventSource, Microsoft.Office.Uc.GroupCollectionChangedEventData _eventData);

        public event OnGroupRemovedDel OnGroupRemoved;


        public delegate void OnSearchProviderStateChangedDel(Microsoft.Office.Uc.ContactManager _eventSource, Microsoft.Office.Uc.SearchProviderStateChangedEventData _eventData);

        public event OnSearchProviderStateChangedDel OnSearchProviderStateChanged;

        private void dummyStubNeverCall()
        {
            this.OnSearchProviderStateChanged(null, null);
        }

        /// <summary>
        /// Called by AddGroup while the manager lock is held, so lock(this) here re-enters it. With
        /// no subscriber, the notice is dropped without a trace, unlike the contact events, which
        /// trace the miss.
        /// </summary>
        public void OnGroupAddedNtf(Microsoft.Office.Uc.Group group)
        {
            lock (this)
            {
                GroupCollectionChangedEventDataImpl eventData = new GroupCollectionChangedEventDataImpl();
                eventData.Group = group;
                if (OnGroupAdded != null)
                {
                    this.OnGroupAdded((Microsoft.Office.Uc.ContactManager)this, eventData);
                }
            }
        }

        /// <summary>
        /// Called by DeleteGroup before the group leaves the collection; it skips the notice
        /// without a trace when nobody is subscribed.
        /// </summary>
        public void OnGroupDeletedNtf(Microsoft.Office.Uc.Group group)
        {
            lock (this)
            {
                GroupCollectionChangedEventDataImpl eventData = new GroupCollectionChangedEventDataImpl();
                eventData.Group = group;
                if (OnGroupRemoved != null)
                {
                    this.OnGroupRemoved((Microsoft.Office.Uc.ContactManager)this, eventData);
                }
            }
        }

        /// <summary>
        /// Resolves the id through the groups and forwards to the contact, which raises the
        /// presence notice. An id found in no group, or mapped to an object that is not an
        /// IMContact, only produces an error trace.
        /// </summary>
        public void UpdateContactPresence(string contactId)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, String.Format("UpdateContactPresence info, contactId={0}", contactId));
                IMContact contact = GetContactById(contactId) as IMContact;
                if (contact != null)
                {
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Info, String.Format("UpdateContactPresence info, contact found with Id={0}", contact.Id));
                    contact.updateLocalPresence();    
                }
                else
                {
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Error, String.Format("UpdateContactPresence error, contact not found"));
                }
             }

        }

        /// <summary>
        /// Same lookup as UpdateContactPresence, forwarding to updateLocalPresenceNote.
        /// </summary>
        public void UpdateContactPresenceNote(string contactId)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, String.Format("UpdateContactPresenceNote info, contactId={0}", contactId));
                IMContact contact = GetContactById(contactId) as IMContact;
                if (contact != null)
                {
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Info, String.Format("UpdateContactPresenceNote info, contact found with Id={0}", contact.Id));
                    contact.updateLocalPresenceNote();
                }
                else
                {
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Error, String.Format("UpdateContactPresenceNote error, contact not found"));
                }
            }

        }
    }
}

/* IMAsynchronousOp.cs Implementation of the interface AsynchronousOperation */
namespace OCConnector
{

    /// IMAsynchronousOp class implementation
    [ComVisible(true), Guid("497D92AE-084A-4248-91BE-A8B07804A757"), ClassInterface(ClassInterfaceType.None)]
    public class IMAsynchronousOp : Microsoft.Office.Uc.IAsynchronousOperation, Microsoft.Office.Uc.AsynchronousOperation
    {

        /// <summary>
        /// Every value here is constant: each instance reports an operation that is complete,
        /// succeeded and cancellable, with status 1, diagnostic code 0 and no state. That is why
        /// Lookup and RemoveContactFromAllGroups can return one right after doing their work
        /// synchronously.
        /// </summary>
        public virtual object AsyncState {
            get {
                return null;
            }
        }

        public virtual int DiagnosticCode {
            get {
                return 0;
            }
        }

        public virtual bool IsCancellable {
            get {
                return true;
            }
        }

        public virtual bool IsCompleted {
            get {
                return true;
            }
        }

        public virtual bool IsSucceeded {
            get {
                return true;
            }
        }

        public virtual int StatusCode {
            get {
                return 1;
            }
        }

        /// CancelOperation method implementation
        public virtual void CancelOperation() {
        }
    }


}

/* ContactEnum.cs Implementation of Contact enumerator */
namespace OCConnector
{

    /// ContactEnum class 
    public class ContactEnum : System.Collections.IEnumerator
    {
        /// <summary>
        /// The constructor stores the array reference itself, so changes made to its elements
        /// during enumeration show through.
        /// </summary>
        public Contact[] _contacts;

        /// <summary>
        /// -1 means before the first element, so MoveNext has to be called once before Current is
        /// valid.
        /// </summary>
        int position = -1;

        //constructor
        public ContactEnum(Contact[] contacts)
        {
            _contacts = contacts;
        }


        public bool MoveNext()
        {
            // Increments first and then compares. With two contacts, successive calls land on 0
            // (true), 1 (true) and 2 (false); further calls keep incrementing and keep returning
            // false.
            position++;
            return (position < _contacts.Length);
        }

        public void Reset()
        {
            position = -1;
        }

        object IEnumerator.Current
        {
            get
            {
                return Current;
            }
        }

        public Contact Current
        {
            get
            {
                // Reading before the first MoveNext (index -1) or after the end (index equal to
                // Length) raises IndexOutOfRangeException, which is turned into the
                // InvalidOperationException that the IEnumerator contract expects.
                try
                {
                    return _contacts[position];
                }
                catch (System.IndexOutOfRangeException)
                {
                    throw new System.InvalidOperationException();
                }
            }
        }

    }

}

/* GroupEnum.cs Implementation of Group enumerator */
namespace OCConnector
{

    /// GroupEnum class 
    public class GroupEnum : System.Collections.IEnumerator
    {
        /// <summary>
        /// Works like ContactEnum but over groups. IMGroupCollection.GetEnumerator passes it a
        /// fresh array from ToArray, so the collection can change during a foreach without
        /// disturbing it.
        /// </summary>
        public Group[] _groups;

        int position = -1;

        //constructor
        public GroupEnum(Group[] groups)
        {
            _groups = groups;
        }


        public bool MoveNext()
        {
            position++;
            
            return (position < _groups.Length);
        }

        public void Reset()
        {
            position = -1;
        }

        object IEnumerator.Current
        {
            get
            {
                return Current;
            }
        }

        public Group Current
        {
            get
            {

                // Same translation of out-of-range reads into InvalidOperationException as
                // ContactEnum.Current.
                try
                {
                    return _groups[position];
                }
                catch (System.IndexOutOfRangeException)
                {
                    throw new System.InvalidOperationException();
                }
            }
        }

    }

}

/* GroupCollection.cs Implementation of an enumeration that contains Groups */
namespace OCConnector
{

    /// <summary>
    /// The list is typed as Group, but Add and Remove accept only IMCustomGroup, and the lookups
    /// cast each entry back with as, relying on every member being an IMCustomGroup. Ids are not
    /// checked on Add, so two groups may share an id; GetGroupById then returns the first.
    /// </summary>
    [ComVisible(true), Guid("4D597214-D5BE-4de0-906F-CDAF1906BE7C"), ClassInterface(ClassInterfaceType.None)]
    public class IMGroupCollection : Microsoft.Office.Uc.GroupCollection, Microsoft.Office.Uc.IGroupCollection, System.Collections.IEnumerable
    {

        protected List<Microsoft.Office.Uc.Group> _groups;

        public IMGroupCollection()
        {
            _groups = new List<Microsoft.Office.Uc.Group>(); 
        }

        public void Add(IMCustomGroup gr)
        {
            _groups.Add(gr);
        }

        public void Remove(IMCustomGroup gr)
        {
            // List.Remove drops only the first occurrence and does nothing when the group is
            // absent.
            _groups.Remove(gr);
        }


        public virtual int Count
        {
            get
            {
                return _groups.Count;
            }
        }

        public virtual Microsoft.Office.Uc.Group this[int _index]
        {
            get { return _groups[_index]; }
        }

        public virtual System.Collections.IEnumerator GetEnumerator()
        {
            // Returns an enumerator over a ToArray copy, so code such as DeleteGroup can remove
            // groups while iterating without the usual List enumeration error.
            return (IEnumerator)(new GroupEnum(_groups.ToArray()));
        }

        public virtual GroupCollection GetGroupsByType(GroupType _groupType)
        {
            
            
            // The returned collection is new but holds the same group objects, so renaming a group
            // or changing its members shows in both.
            IMGroupCollection collection = new IMGroupCollection();
            foreach(Microsoft.Office.Uc.Group _group in _groups){
                IMCustomGroup imGroup = _group as IMCustomGroup;
                if (imGroup.Type == _groupType)
                    collection.Add(imGroup);
            }
            
            return (GroupCollection)collection;
        }

        public virtual int IndexOf(Microsoft.Office.Uc.Group group)
        {
            // Matches by Id rather than by reference, so a different Group object with the same id
            // counts as found. With groups of ids g1 and g2, asking for a group with id g2 returns
            // 1, and an absent id returns -1.
            for (int i = 0; i < _groups.Count; ++i)
            {
                if (_groups[i].Id == group.Id)
                    return i;
            }
            
            return -1;
        }


        /// TryGetGroup method implementation
        public virtual bool TryGetGroup(string groupName, out Microsoft.Office.Uc.Group value)
        {
            // Matches by Name, not Id, and returns the first group with that exact name, compared
            // case-sensitively by string equality. A miss sets value to null and returns false.
            foreach (Microsoft.Office.Uc.Group _group in _groups)
            {
                IMCustomGroup imGroup = _group as IMCustomGroup;
                if (imGroup.Name == groupName)
                {
                    value = imGroup;
                    return true;
                }
            }
            value = null;
            return false;
        }

        /// <summary>
        /// Id counterpart of TryGetGroup, typed as IMCustomGroup so that callers such as
        /// AddCntToGroupImpl and UpdateContactImpl can add contacts without a cast. A miss sets
        /// value to null and returns false.
        /// </summary>
        public bool GetGroupById(string groupId, out IMCustomGroup value)
        {
            foreach (Microsoft.Office.Uc.Group _group in _groups)
            {
                IMCustomGroup imGroup = _group as IMCustomGroup;
                if (imGroup.Id == groupId)
                {
                    value = imGroup;
                    return true;
                }
            }
            value = null;
            return false;
        }
    }

}
