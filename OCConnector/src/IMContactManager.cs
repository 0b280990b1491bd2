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
                IMContactManager.OnGroupAddedDel onGroupAddedDel = this.OnGroupAddedDelegate;
                OnGroupAddedDel onGroupAddedDel2;
                do
                {
                    onGroupAddedDel2 = onGroupAddedDel;
                    OnGroupAddedDel value2 = (OnGroupAddedDel)Delegate.Combine(onGroupAddedDel2, value);
                    onGroupAddedDel = Interlocked.CompareExchange<IMContactManager.OnGroupAddedDel>(ref this.OnGroupAddedDelegate, value2, onGroupAddedDel2);
                }
                while (onGroupAddedDel != onGroupAddedDel2);
            }
            remove
            {
                IMContactManager.OnGroupAddedDel onGroupAddedDel = this.OnGroupAddedDelegate;
                OnGroupAddedDel onGroupAddedDel2;
                do
                {
                    onGroupAddedDel2 = onGroupAddedDel;
                    OnGroupAddedDel value2 = (OnGroupAddedDel)Delegate.Remove(onGroupAddedDel2, value);
                    onGroupAddedDel = Interlocked.CompareExchange<IMContactManager.OnGroupAddedDel>(ref this.OnGroupAddedDelegate, value2, onGroupAddedDel2);
                }
                while (onGroupAddedDel != onGroupAddedDel2);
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
                IMContactManager.OnGroupRemovedDel onGroupRemovedDel = this.OnGroupRemovedDelegate;
                IMContactManager.OnGroupRemovedDel onGroupRemovedDel2;
                do
                {
                    onGroupRemovedDel2 = onGroupRemovedDel;
                    IMContactManager.OnGroupRemovedDel value2 = (IMContactManager.OnGroupRemovedDel)Delegate.Combine(onGroupRemovedDel2, value);
                    onGroupRemovedDel = Interlocked.CompareExchange<IMContactManager.OnGroupRemovedDel>(ref this.OnGroupRemovedDelegate, value2, onGroupRemovedDel2);
                }
                while (onGroupRemovedDel != onGroupRemovedDel2);
            }
            remove
            {
                IMContactManager.OnGroupRemovedDel onGroupRemovedDel = this.OnGroupRemovedDelegate;
                IMContactManager.OnGroupRemovedDel onGroupRemovedDel2;
                do
                {
                    onGroupRemovedDel2 = onGroupRemovedDel;
                    OnGroupRemovedDel value2 = (OnGroupRemovedDel)Delegate.Remove(onGroupRemovedDel2, value);
                    onGroupRemovedDel = Interlocked.CompareExchange<IMContactManager.OnGroupRemovedDel>(ref this.OnGroupRemovedDelegate, value2, onGroupRemovedDel2);
                }
                while (onGroupRemovedDel != onGroupRemovedDel2);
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
                IMContactManager.OnSearchProviderStateChangedDel onSearchProviderStateChangedDel = this.OnSearchProviderStateChangedDelegate;
                IMContactManager.OnSearchProviderStateChangedDel onSearchProviderStateChangedDel2;
                do
                {
                    onSearchProviderStateChangedDel2 = onSearchProviderStateChangedDel;
                    IMContactManager.OnSearchProviderStateChangedDel value2 = (IMContactManager.OnSearchProviderStateChangedDel)Delegate.Combine(onSearchProviderStateChangedDel2, value);
                    onSearchProviderStateChangedDel = Interlocked.CompareExchange<IMContactManager.OnSearchProviderStateChangedDel>(ref this.OnSearchProviderStateChangedDelegate, value2, onSearchProviderStateChangedDel2);
                }
                while (onSearchProviderStateChangedDel != onSearchProviderStateChangedDel2);
            }
            remove
            {
                IMContactManager.OnSearchProviderStateChangedDel onSearchProviderStateChangedDel = this.OnSearchProviderStateChangedDelegate;
                IMContactManager.OnSearchProviderStateChangedDel onSearchProviderStateChangedDel2;
                do
                {
                    onSearchProviderStateChangedDel2 = onSearchProviderStateChangedDel;
                    IMContactManager.OnSearchProviderStateChangedDel value2 = (IMContactManager.OnSearchProviderStateChangedDel)Delegate.Remove(onSearchProviderStateChangedDel2, value);
                    onSearchProviderStateChangedDel = Interlocked.CompareExchange<IMContactManager.OnSearchProviderStateChangedDel>(ref this.OnSearchProviderStateChangedDelegate, value2, onSearchProviderStateChangedDel2);
                }
                while (onSearchProviderStateChangedDel != onSearchProviderStateChangedDel2);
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
                var groArgument = new GroupCollectionChangedEventDataImpl();
                groArgument.Group = group;
                // Skips the call when nobody has subscribed, because invoking a null delegate
                // throws NullReferenceException.
                if (this.OnGroupAddedDelegate != null)
                {
                    this.OnGroupAddedDelegate(this, groArgument);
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
                var groArgument = new GroupCollectionChangedEventDataImpl();
                groArgument.Group = group;
                if (this.OnGroupRemovedDelegate != null)
                {
                    this.OnGroupRemovedDelegate(this, groArgument);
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
