/*
 * Exposes the contact manager to COM and raises its group events. The constructor installs the
 * group collection that all contact lookups scan and creates the single subscription object.
 * AddGroup and DeleteGroup in the base class call OnGroupAddedNtf and OnGroupDeletedNtf. These
 * wrap the group in event data and invoke this class's own delegate fields, not the base class's
 * handler fields. ComSourceInterfaces links the public events to _IContactManagerEvents for COM
 * sinks. The presence methods find a contact by id among the groups and ask it to refresh its
 * presence or its note.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.InteropServices;
using Microsoft.Office.Uc;

namespace OCConnector
{
    [ComVisible(true)]
    [GuidAttribute("A0194472-5751-4ec8-BE7C-F8CAF9BB3449")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(Microsoft.Office.Uc._IContactManagerEvents))]
    public class IMContactManager : IMContactManagerImpl
    {
        /// <summary>
        /// Delegate types for the events below; each receives the manager as source plus the event
        /// data.
        /// </summary>
        public delegate void OnGroupAddedDel(ContactManager _eventSource, GroupCollectionChangedEventData _eventData);
        public delegate void OnGroupRemovedDel(ContactManager _eventSource, GroupCollectionChangedEventData _eventData);
        public delegate void OnSearchProviderStateChangedDel(ContactManager _eventSource, SearchProviderStateChangedEventData _eventData);

        /// <summary>
        /// Keeps the caller's collection itself, so groups the caller adds later are visible here.
        /// It also creates the subscription that CreateSubscription returns on every call.
        /// </summary>
        public IMContactManager(IMGroupCollection groups)
        {
            this._groups = groups;
            this._subscription = new IMContactSubscription();
        }


        /// <summary>
        /// Separate from the base class's handler fields; the notification methods below raise only
        /// these.
        /// </summary>
        private IMContactManager.OnGroupAddedDel OnGroupAddedDelegate;
        private IMContactManager.OnGroupRemovedDel OnGroupRemovedDelegate;
        private IMContactManager.OnSearchProviderStateChangedDel OnSearchProviderStateChangedDelegate;

        /// <summary>
        /// Shares its name with the base class's virtual event but subscribes to
        /// OnGroupAddedDelegate, using the same compare-exchange retry loop.
        /// </summary>
        public event IMContactManager.OnGroupAddedDel OnGroupAdded
        {
            add
            {
                IMContactManager.OnGroupAddedDel current = this.OnGroupAddedDelegate;
                OnGroupAddedDel original;
                do
                {
                    original = current;
                    OnGroupAddedDel combined = (OnGroupAddedDel)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange<IMContactManager.OnGroupAddedDel>(ref this.OnGroupAddedDelegate, combined, original);
                }
                while (current != original);
            }
            remove
            {
                IMContactManager.OnGroupAddedDel current = this.OnGroupAddedDelegate;
                OnGroupAddedDel original;
                do
                {
                    original = current;
                    OnGroupAddedDel removed = (OnGroupAddedDel)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange<IMContactManager.OnGroupAddedDel>(ref this.OnGroupAddedDelegate, removed, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// Subscribes to OnGroupRemovedDelegate, which OnGroupDeletedNtf raises, using the same
        /// retry loop.
        /// </summary>
        public event IMContactManager.OnGroupRemovedDel OnGroupRemoved
        {
            add
            {
                IMContactManager.OnGroupRemovedDel current = this.OnGroupRemovedDelegate;
                IMContactManager.OnGroupRemovedDel original;
                do
                {
                    original = current;
                    IMContactManager.OnGroupRemovedDel combined = (IMContactManager.OnGroupRemovedDel)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange<IMContactManager.OnGroupRemovedDel>(ref this.OnGroupRemovedDelegate, combined, original);
                }
                while (current != original);
            }
            remove
            {
                IMContactManager.OnGroupRemovedDel current = this.OnGroupRemovedDelegate;
                IMContactManager.OnGroupRemovedDel original;
                do
                {
                    original = current;
                    OnGroupRemovedDel removed = (OnGroupRemovedDel)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange<IMContactManager.OnGroupRemovedDel>(ref this.OnGroupRemovedDelegate, removed, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// Subscribes to OnSearchProviderStateChangedDelegate, using the same compare-exchange
        /// retry loop.
        /// </summary>
        public event IMContactManager.OnSearchProviderStateChangedDel OnSearchProviderStateChanged
        {
            add
            {
                IMContactManager.OnSearchProviderStateChangedDel current = this.OnSearchProviderStateChangedDelegate;
                IMContactManager.OnSearchProviderStateChangedDel original;
                do
                {
                    original = current;
                    IMContactManager.OnSearchProviderStateChangedDel combined = (IMContactManager.OnSearchProviderStateChangedDel)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange<IMContactManager.OnSearchProviderStateChangedDel>(ref this.OnSearchProviderStateChangedDelegate, combined, original);
                }
                while (current != original);
            }
            remove
            {
                IMContactManager.OnSearchProviderStateChangedDel current = this.OnSearchProviderStateChangedDelegate;
                IMContactManager.OnSearchProviderStateChangedDel original;
                do
                {
                    original = current;
                    IMContactManager.OnSearchProviderStateChangedDel removed = (IMContactManager.OnSearchProviderStateChangedDel)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange<IMContactManager.OnSearchProviderStateChangedDel>(ref this.OnSearchProviderStateChangedDelegate, removed, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// Called from AddGroup with the lock already held; the re-entrant lock lets it enter
        /// again. Handlers run on the calling thread while the lock is held. With no subscribers,
        /// the event data is built and dropped.
        /// </summary>
        public void OnGroupAddedNtf(Group group)
        {
            lock (this)
            {
                var eventData = new GroupCollectionChangedEventDataImpl();
                eventData.Group = group;
                // Skips the call when nobody has subscribed, because invoking a null delegate
                // throws NullReferenceException.
                if (this.OnGroupAddedDelegate != null)
                {
                    this.OnGroupAddedDelegate(this, eventData);
                }
            }
        }

        /// <summary>
        /// Counterpart of OnGroupAddedNtf, raised by DeleteGroup while the group is still in the
        /// collection.
        /// </summary>
        public void OnGroupDeletedNtf(Group group)
        {
            lock (this)
            {
                var eventData = new GroupCollectionChangedEventDataImpl();
                eventData.Group = group;
                if (this.OnGroupRemovedDelegate != null)
                {
                    this.OnGroupRemovedDelegate(this, eventData);
                }
            }
        }

        /// <summary>
        /// Uses the first contact found by id. The contact paths shown add one shared instance to
        /// all of its groups, so refreshing that object covers every membership. An unknown id is
        /// logged, not thrown.
        /// </summary>
        public void UpdateContactPresence(string contactId)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("UpdateContactPresence info, contactId={0}", contactId));

                var foundContact = GetContactById(contactId) as IMContact;
                if (foundContact != null)
                {
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("UpdateContactPresence info, contact found with Id={0}", foundContact.Id));
                    foundContact.updateLocalPresence(); 
                }
                else
                {
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Error, string.Format("UpdateContactPresence error, contact not found"));
                }
            }
        }

        /// <summary>
        /// Same lookup as UpdateContactPresence, but refreshes only the presence note. An unknown
        /// id is logged at error level.
        /// </summary>
        public void UpdateContactPresenceNote(string contactId)
        {
            lock (this)
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("UpdateContactPresenceNote info, contactId={0}", contactId));

                var foundContact = GetContactById(contactId) as IMContact;
                if (foundContact != null)
                {
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("UpdateContactPresenceNote info, contact found with Id={0}", foundContact.Id));
                    foundContact.updateLocalPresenceNote();
                }
                else
                {
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Error, string.Format("UpdateContactPresenceNote error, contact not found"));
                }
            }
        }

        private void dummyStubNeverCall()
        {
            this.OnSearchProviderStateChangedDelegate(null, null);
        }

    }
}
