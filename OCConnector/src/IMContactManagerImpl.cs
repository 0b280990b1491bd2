/*
 * Keeps contacts and custom groups in sync with add, update and delete requests and answers
 * contact lookups, for Office through COM. Contacts are stored only as members of the custom
 * groups in _groups, and every lookup by email or id scans those groups. Each public method that
 * changes or reads them locks this instance, and the private helpers run under that lock. The lock
 * is re-entrant, so nested calls such as UpdateContactImpl calling DeleteContact do not deadlock.
 * AddGroup and DeleteGroup report changes through the notification methods of the derived
 * IMContactManager. The search, self-contact and subscription-control members log at error level
 * and throw NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Office.Uc;

namespace OCConnector
{
    [ComVisible(true)]
    [Guid("AF6CCD85-B7F1-4026-A796-D4971E2E58CE")]
    [ClassInterface(ClassInterfaceType.None)]
    public class IMContactManagerImpl : ContactManager, IContactManager, _IContactManagerEvents_Event
    {
        /// <summary>
        /// One shared subscription object, set by the IMContactManager constructor and handed out
        /// unchanged by CreateSubscription.
        /// </summary>
        protected IMContactSubscription _subscription;
        /// <summary>
        /// The only store of contacts: a contact exists here only through its membership in one or
        /// more of these groups.
        /// </summary>
        protected IMGroupCollection _groups;
        /// <summary>
        /// Backing delegates for the three COM-facing events below, each changed only through a
        /// compare-exchange loop in its accessors.
        /// </summary>
        private _IContactManagerEvents_OnGroupAddedEventHandler _onGroupAddedHandler;
        private _IContactManagerEvents_OnGroupRemovedEventHandler _onGroupRemovedHandler;
        private _IContactManagerEvents_OnSearchProviderStateChangedEventHandler _onSearchProviderStateChangedHandler;
        
        public virtual GroupCollection Groups
        {
            get
            {
                return this._groups;
            }
            // Because of the "as" cast, assigning a GroupCollection that is not an
            // IMGroupCollection stores null.
            set
            {

                this._groups = value as IMGroupCollection;
            }
        }

        /// <summary>
        /// Logs at error level before throwing, so each unsupported call Office makes leaves a
        /// trace; the other throwing members below follow the same pattern.
        /// </summary>
        public virtual AsynchronousOperation AddCustomGroup(string _customGroupName, object _contactsAndGroupsCallback, object _state)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::AddCustomGroup");
            throw new NotImplementedException();
        }

        public virtual AsynchronousOperation AddDistributionGroup(DistributionGroup _distributionGroup, object _contactsAndGroupsCallback, object _state)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::AddDistributionGroup");
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the same shared instance on every call, not a fresh subscription.
        /// </summary>
        public virtual ContactSubscription CreateSubscription()
        {
            return this._subscription;
        }

        public virtual Contact GetContactByTel(string _telUri)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::GetContactByTel");
            throw new NotImplementedException();
        }

        /// <summary>
        /// Scans groups in collection order and stops at the first group whose TryGetContact
        /// succeeds. It returns null when no group matches or when the match is not an IMContact.
        /// </summary>
        public IMContact GetContact(string contactEmail)
        {
            lock (this)
            {
                Contact contact = null;
                foreach (IMCustomGroup group in this._groups)
                {
                    if (group.TryGetContact(contactEmail, out contact))
                    {
                        break;
                    }
                }
                return contact as IMContact;
            }
        }

        /// <summary>
        /// Holds no lock itself, so callers must already hold the lock on this instance. Returns
        /// the first match in group order; the rest of the groups are not visited.
        /// </summary>
        protected Contact GetContactById(string contactId)
        {
            Contact contact = null;
            foreach (IMCustomGroup group in this._groups)
            {
                if (group.TryGetContactbyId(contactId, out contact))
                {
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("UpdateContactPresence info, contact found with Id={0}, groupId={1}", contactId, group.Id));
                    break;
                }
            }
            return contact;
        }
        
        /// <summary>
        /// Unlike GetContactById, this visits every group, so it gives all memberships. Example:
        /// with groups A, B and C, and the contact in A and C, it returns ["A", "C"]. An unknown id
        /// gives an empty list.
        /// </summary>
        protected List<string> GetContactGroups(string contactId)
        {
            var res = new List<string>();

            Contact contact = null;
            foreach (IMCustomGroup group in this._groups)
            {
                if (group.TryGetContactbyId(contactId, out contact))
                {
                    res.Add(group.Id);
                }
            }
            return res;
        }

        /// <summary>
        /// Builds one IMContact and adds that same instance to every existing group named in
        /// contact.groups. Ids with no matching group are skipped without a log. An id repeated in
        /// contact.groups makes AddContact run twice for that group.
        /// </summary>
        private void AddContactImpl(ContactEntry contact)
        {
            var newContact = new IMContact(contact, this, null, new IMContactSettingDict(), UnifiedCommunicationType.CommunicationTypeOC);

            foreach (IMCustomGroup group in this._groups)
            {
                foreach (string cntGroup in contact.groups)
                {
                    if (group.Id == cntGroup)
                    {
                        OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("AddContactImpl info, contact, id={0}, added to group, groupId={1}", contact.id, cntGroup));
                        group.AddContact(newContact, null, null);
                    }
                }
            }
        }


        /// <summary>
        /// Two paths, chosen by whether the stored email still equals the incoming one. If it does,
        /// the existing object is updated in place and only the group differences are applied. If
        /// not, the contact is deleted everywhere and rebuilt as a new object.
        /// </summary>
        private void UpdateContactImpl(ContactEntry contact)
        {
            IMContact foundContact = GetContactById(contact.id) as IMContact;
            if (foundContact.Email == contact.email)
            {
                // Set differences give the membership change. Example: incoming {A, B}, current
                // {B, C}: groupsToBeDeleted = {C}, groupsToBeAdded = {A}, and B is left alone.
                var cntGroups = new HashSet<string>(contact.groups);
                var currentCntGroups = new HashSet<string>(GetContactGroups(foundContact.Id));

                var groupsToBeDeleted = new HashSet<string>(currentCntGroups);
                groupsToBeDeleted.ExceptWith(cntGroups);

                var groupsToBeAdded = new HashSet<string>(cntGroups);
                groupsToBeAdded.ExceptWith(currentCntGroups);

                // Updates the shared instance first, so groups that keep the contact and groups it
                // joins both see the new data.
                foundContact.updateInfo(contact);
                foreach (var groupId in groupsToBeAdded)
                {
                    AddCntToGroupImpl(foundContact, groupId);
                }

                foreach (var groupId in groupsToBeDeleted)
                {
                    // Takes the lock again, which works because the caller already holds it on the
                    // same thread.
                    RemoveCntFromGroup(foundContact.Id, groupId);
                }

                // Runs after the info update so the presence note is rebuilt from the new contact
                // data.
                foundContact.updateLocalPresenceNote();
            }
            else
            {
                //email changed - remove contact and add again.
                DeleteContact(contact.id);
                IMCustomGroup group;
                // The new object replaces the deleted one in every listed group that exists.
                // Missing group ids are skipped silently here, while AddCntToGroupImpl logs an
                // error for them.
                IMContact newContact = new IMContact(contact, this, null, new IMContactSettingDict(), UnifiedCommunicationType.CommunicationTypeOC);

                foreach (var groupId in contact.groups)
                {
                    if (this._groups.GetGroupById(groupId, out group))
                    {
                        OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("AddContactImpl info, contact, id={0}, added to group, groupId={1}", contact.id, groupId));
                        group.AddContact(newContact, null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Three outcomes. A known id is routed to UpdateContactImpl. An email held by no contact
        /// adds a new one. An email already held under a different id throws. Example: adding id
        /// "7" with an email that id "3" already uses throws and reports id 3.
        /// </summary>
        public void AddContact(ContactEntry contact)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("AddContact info, try to add contact, id={0}", contact.id));
                //already exists, update
                if (GetContactById(contact.id) != null)
                {
                    UpdateContactImpl(contact);
                }
                else if (GetContact(contact.email) == null)
                {
                    AddContactImpl(contact);
                }
                else
                {
                    // Calls GetContact a second time only to read the clashing contact's id for
                    // the message.
                    throw new Exception(string.Format("Contact with email={0} already exists with id={1}", contact.email, GetContact(contact.email).Id));
                }
            }
        }

        /// <summary>
        /// Same routing as AddContact, except that an email held under another id is ignored
        /// without an exception or an error log.
        /// </summary>
        public void UpdateContact(ContactEntry contact)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("UpdateContact info, try to update contact, id={0}", contact.id));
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
        /// Asks every group to drop the id, so the contact leaves all memberships at once. An id no
        /// group holds changes nothing here.
        /// </summary>
        public void DeleteContact(string contactId)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("DeleteContact info, try to delete contact, id={0}", contactId));
                foreach (IMCustomGroup group in this._groups)
                {
                    group.RemoveContactById(contactId);
                }
            }
        }

        /// <summary>
        /// Holds no lock of its own and is only reached from UpdateContactImpl, which already holds
        /// the lock. A missing group is logged at error level rather than thrown.
        /// </summary>
        private void AddCntToGroupImpl(IMContact contact, string groupId)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("AddCntToGroupImpl info, try to add contact to group, id={0}, to groupId={1}", contact.Id, groupId));

            IMCustomGroup group;
            if (this._groups.GetGroupById(groupId, out group))
            {
                group.AddContact(contact, null, null);
            }
            else
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, string.Format("AddCntToGroupImpl error, unable to add contact to group, id={0}, to groupId={1}", contact.Id, groupId));
            }
        }

        /// <summary>
        /// Looks up the contact only after finding the group, and stops at the first group with
        /// that id. An unknown group id does nothing and logs no error.
        /// </summary>
        public void AddCntToGroup(string contactId, string groupId)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("AddCntToGroup info, try to add contact to group, id={0}, to groupId={1}", contactId, groupId));

                foreach (IMCustomGroup currentGroup in this._groups)
                {
                    if (currentGroup.Id == groupId)
                    {
                        var contact = GetContactById(contactId);
                        currentGroup.AddContact(contact, null, null);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Has no break, so every group carrying this id drops the contact.
        /// </summary>
        public void RemoveCntFromGroup(string contactId, string groupId)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("RemoveCntFromGroup info, try to remove contact, id={0}, to groupId={1}", contactId, groupId));

                foreach (IMCustomGroup currentGroup in this._groups)
                {
                    if (currentGroup.Id == groupId)
                    {
                        currentGroup.RemoveContactById(contactId);
                    }
                }
            }
        }

        /// <summary>
        /// Makes no check for an existing group with the same id before adding.
        /// </summary>
        public void AddGroup(GroupEntry group)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("AddGroup info, add group={0}", group.id));


                var cm = this as IMContactManager;
                // The group gets a back-reference to this manager and is always typed as a custom
                // group.
                var newGroup = new IMCustomGroup(cm, group.id, group.name, GroupType.CustomGroup);

                this._groups.Add(newGroup);
                // Notifies only after the group is in the collection, so handlers that read Groups
                // already find it.
                cm.OnGroupAddedNtf(newGroup);
            }
        }

        /// <summary>
        /// Renames every group whose id matches, not only the first.
        /// </summary>
        public void UpdateGroup(GroupEntry gr)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("UpdateGroup info, update group={0}", gr.id));

                foreach (IMCustomGroup group in this._groups)
                {
                    if (group.Id == gr.id)
                    {
                        group.Rename(gr.name, null, null);
                    }
                }

                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, string.Format("UpdateGroup error, group not found id=={0}", gr.id));
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, "ContactManager::UpdateGroup END");
            }
        }

        /// <summary>
        /// For a matching group, subscribers are notified before the group is removed, so handlers
        /// can still find it in Groups.
        /// </summary>
        public void DeleteGroup(string groupId)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("DeleteGroup info, delete group={0}", groupId));
                foreach (IMCustomGroup group in this._groups)
                {
                    if (group.Id == groupId)
                    {
                        var cm = this as IMContactManager;
                        cm.OnGroupDeletedNtf(group);
                        this._groups.Remove(group);
                    }
                }
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, string.Format("DeleteGroup error, group not found id={0}", groupId));
            }
        }
        
        /// <summary>
        /// Never returns null. When no stored contact matches, it returns a temporary IMContact
        /// built from the URI.
        /// </summary>
        public virtual Contact GetContactByUri(string contactUri)
        {
            lock (this)
            {
                // Lowercases first, so "SIP:" is removed too, and Replace removes every "sip:"
                // in the string, not only a leading one. Example: "SIP:User@Host" becomes
                // "user@host", which the stored lookup matches against the contacts' emails.
                var id = contactUri.ToLower().Replace("sip:", string.Empty);
                var res = GetContact(id);

                //try to return not null!
                if (res == null)
                {
                    var cntEntry = new ContactEntry();
                    // The normalized URI is used as the id, email and display name.
                    cntEntry.id = id;
                    cntEntry.email = id;
                    cntEntry.displayName = id;
                    // The fallback is not added to any group. Repeated calls therefore give
                    // distinct objects, and later AddContact or presence updates never reach it.
                    res = new IMContact(cntEntry, this, null, new IMContactSettingDict(), UnifiedCommunicationType.CommunicationTypeOC);
                }

                return res;

            }
        }

        public virtual string GetExpertSearchQueryString(string _searchString)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::GetExpertSearchQueryString");
            throw new NotImplementedException();
        }

        public virtual SearchFields GetSearchFields()
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::GetSearchFields");
            throw new NotImplementedException();
        }

        public virtual string GetSearchProviderID(SearchProviders _provider)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::GetSearchProviderID");
            throw new NotImplementedException();
        }

        public virtual SearchProviderStatusType GetSearchProviderStatus(SearchProviders _provider)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::GetSearchProviderStatus");
            throw new NotImplementedException();
        }

        public virtual Contact GetSelfContact()
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::GetSelfContact");
            throw new NotImplementedException();
        }

        /// <summary>
        /// Answers synchronously: the callback's OnLookup runs before the operation object is
        /// returned. Its flag is true only when a stored contact matches the lookup string. _state
        /// is not used.
        /// </summary>
        public virtual AsynchronousOperation Lookup(string _lookupString, object _contactsAndGroupsCallback, object _state)
        {
            lock (this)
            {
                Contact foundContact = GetContact(_lookupString);

                var newOp = new IMAsynchronousOp();
                var contCallBack = _contactsAndGroupsCallback as _IContactsAndGroupsCallback;

                contCallBack.OnLookup(this, foundContact != null, newOp);

                return newOp;
            }
        }

        /// <summary>
        /// Removes the contact by id from every group and returns a new operation at once. Neither
        /// the callback nor _state is used.
        /// </summary>
        public virtual AsynchronousOperation RemoveContactFromAllGroups(Contact _contact, object _contactsAndGroupsCallback, object _state)
        {
            lock (this)
            {
                IMContact ocContact = _contact as IMContact;
                DeleteContact(ocContact.Id);

                return new IMAsynchronousOp();

            }
        }

        public virtual AsynchronousOperation RemoveGroup(Group _group, object _contactsAndGroupsCallback, object _state)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::RemoveGroup");
            throw new NotImplementedException();
        }

        public virtual void ResumeSubscriptions()
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::ResumeSubscriptions");
            throw new NotImplementedException();
        }

        public virtual AsynchronousOperation Search(string _searchString, SearchProviders _providers, SearchFields _searchFields, SearchOptions _searchOptions, uint _maxResults, object _contactsAndGroupsCallback, object _state)
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::Search");
            throw new NotImplementedException();
        }

        public virtual void SuspendSubscriptions()
        {
            OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMContactManagerImpl::SuspendSubscriptions");
            throw new NotImplementedException();
        }


        /// <summary>
        /// Lock-free subscribe. It reads the current delegate, builds the combined one, and stores
        /// it only if the field still holds what was read; otherwise it retries with the newer
        /// value. This keeps concurrent subscribers from overwriting each other.
        /// </summary>
        public virtual event _IContactManagerEvents_OnGroupAddedEventHandler OnGroupAdded
        {
            add
            {
                _IContactManagerEvents_OnGroupAddedEventHandler current = this._onGroupAddedHandler;
                _IContactManagerEvents_OnGroupAddedEventHandler original;
                do
                {
                    original = current;
                    _IContactManagerEvents_OnGroupAddedEventHandler combined = (_IContactManagerEvents_OnGroupAddedEventHandler)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange<_IContactManagerEvents_OnGroupAddedEventHandler>(ref this._onGroupAddedHandler, combined, original);
                }
                while (current != original);
            }
            
            // Same compare-exchange retry loop, using Delegate.Remove instead of Combine.
            remove
            {
                _IContactManagerEvents_OnGroupAddedEventHandler current = this._onGroupAddedHandler;
                _IContactManagerEvents_OnGroupAddedEventHandler original;
                do
                {
                    original = current;
                    _IContactManagerEvents_OnGroupAddedEventHandler removed = (_IContactManagerEvents_OnGroupAddedEventHandler)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange<_IContactManagerEvents_OnGroupAddedEventHandler>(ref this._onGroupAddedHandler, removed, original);
                }
                while (current != original);

            }
        }

        /// <summary>
        /// Same compare-exchange pattern as OnGroupAdded, applied to _onGroupRemovedHandler.
        /// </summary>
        public virtual event _IContactManagerEvents_OnGroupRemovedEventHandler OnGroupRemoved
        {
            add
            {
                _IContactManagerEvents_OnGroupRemovedEventHandler current = this._onGroupRemovedHandler;
                _IContactManagerEvents_OnGroupRemovedEventHandler original;
                do
                {
                    original = current;
                    _IContactManagerEvents_OnGroupRemovedEventHandler combined = (_IContactManagerEvents_OnGroupRemovedEventHandler)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange<_IContactManagerEvents_OnGroupRemovedEventHandler>(ref this._onGroupRemovedHandler, combined, original);
                }
                while (current != original);
            }
            remove
            {
                _IContactManagerEvents_OnGroupRemovedEventHandler current = this._onGroupRemovedHandler;
                _IContactManagerEvents_OnGroupRemovedEventHandler original;
                do
                {
                    original = current;
                    _IContactManagerEvents_OnGroupRemovedEventHandler removed = (_IContactManagerEvents_OnGroupRemovedEventHandler)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange<_IContactManagerEvents_OnGroupRemovedEventHandler>(ref this._onGroupRemovedHandler, removed, original);
                }
                while (current != original);
            }
        }


        /// <summary>
        /// Same compare-exchange pattern as OnGroupAdded, applied to
        /// _onSearchProviderStateChangedHandler.
        /// </summary>
        public virtual event _IContactManagerEvents_OnSearchProviderStateChangedEventHandler OnSearchProviderStateChanged
        {
            add
            {
                _IContactManagerEvents_OnSearchProviderStateChangedEventHandler current = this._onSearchProviderStateChangedHandler;
                _IContactManagerEvents_OnSearchProviderStateChangedEventHandler original;
                do
                {
                    original = current;
                    var combined = (_IContactManagerEvents_OnSearchProviderStateChangedEventHandler)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange(ref this._onSearchProviderStateChangedHandler, combined, original);
                }
                while (current != original);
            }
            remove
            {
                _IContactManagerEvents_OnSearchProviderStateChangedEventHandler current = this._onSearchProviderStateChangedHandler;
                _IContactManagerEvents_OnSearchProviderStateChangedEventHandler original;
                do
                {
                    original = current;
                    var removed = (_IContactManagerEvents_OnSearchProviderStateChangedEventHandler)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange(ref this._onSearchProviderStateChangedHandler, removed, original);
                }
                while (current != original);
            }
        }

        private void dummyStubNeverCall()
        {
            this._onGroupAddedHandler(null, null);
            this._onGroupRemovedHandler(null, null);
            this._onSearchProviderStateChangedHandler(null, null);
        }
    }
}
