/*
 * Turns group changes into events the client receives through COM. The constructor fills the
 * fields that the base group class reads. Each notification method builds an event-data object,
 * then calls the subscribed handlers synchronously, or logs an error when none are subscribed. The
 * base class's AddContact, RemoveContact and Rename reach these methods by casting themselves to
 * this type, so groups must be created as this class for those calls to work.
 */
using Microsoft.Office.Uc;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace OCConnector
{
    /// <summary>
    /// ComSourceInterfaces exposes the events below to COM clients as connection points of
    /// _ICustomGroupEvents, which COM matches to that interface's methods by name.
    /// </summary>
    [Guid("1C9D2668-E0C0-44a3-B258-D1DED83D5B0B")]
    [ComSourceInterfaces(typeof(_ICustomGroupEvents))]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class IMCustomGroup : IMCustomGroupImpl
    {
        /// <summary>
        /// Delegates shaped like the event interface's methods: the group as the sender, plus an
        /// event-data object describing the change.
        /// </summary>
        public delegate void OnContactAddedDel(Group _eventSource, GroupMemberChangedEventData _eventData);
        public delegate void OnContactRemovedDel(Group _eventSource, GroupMemberChangedEventData _eventData);
        public delegate void OnNameChangedDel(Group _eventSource, GroupNameChangedEventData _eventData);

        /// <summary>
        /// Starts with an empty contact list. The id is stored as given, and the group-collection
        /// lookups compare it exactly.
        /// </summary>
        public IMCustomGroup(IMContactManager cntMgr, string groupId, string groupName, GroupType groupType)
        {
            _cntManager = cntMgr;
            _id = groupId;
            _name = groupName;
            _type = groupType;
            _contacts = new List<Contact>();
        }
        /// <summary>
        /// These handler fields and events hide the ones with the same names in the base class. The
        /// notification methods below read only these fields, so subscriptions made through this
        /// type are the ones that get raised.
        /// </summary>
        private OnContactAddedDel OnContactAddedHandler;
        /// <summary>
        /// Uses the same lock-free compare-and-retry subscription loop as the base class.
        /// </summary>
        public event OnContactAddedDel OnContactAdded
        {
            add
            {
                OnContactAddedDel current = OnContactAddedHandler;
                OnContactAddedDel original;
                do
                {
                    original = current;
                    OnContactAddedDel combined = (OnContactAddedDel)System.Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref OnContactAddedHandler, combined, original);
                } while (current != original);
            }
            remove
            {
                OnContactAddedDel current = OnContactAddedHandler;
                OnContactAddedDel original;
                do
                {
                    original = current;
                    OnContactAddedDel removed = (OnContactAddedDel)System.Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref OnContactAddedHandler, removed, original);
                } while (current != original);
            }
        }

        private OnContactRemovedDel OnContactRemovedHandler;
        public event OnContactRemovedDel OnContactRemoved
        {
            add
            {
                OnContactRemovedDel current = OnContactRemovedHandler;
                OnContactRemovedDel original;
                do
                {
                    original = current;
                    OnContactRemovedDel combined = (OnContactRemovedDel)System.Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref OnContactRemovedHandler, combined, original);
                } while (current != original);
            }
            remove
            {
                OnContactRemovedDel current = OnContactRemovedHandler;
                OnContactRemovedDel original;
                do
                {
                    original = current;
                    OnContactRemovedDel removed = (OnContactRemovedDel)System.Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref OnContactRemovedHandler, removed, original);
                } while (current != original);
            }
        }

        private OnNameChangedDel OnNameChangedHandler;
        public event OnNameChangedDel OnNameChanged
        {
            add
            {
                OnNameChangedDel current = OnNameChangedHandler;
                OnNameChangedDel original;
                do
                {
                    original = current;
                    OnNameChangedDel combined = (OnNameChangedDel)System.Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref OnNameChangedHandler, combined, original);
                } while (current != original);
            }
            remove
            {
                OnNameChangedDel current = OnNameChangedHandler;
                OnNameChangedDel original;
                do
                {
                    original = current;
                    OnNameChangedDel removed = (OnNameChangedDel)System.Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref OnNameChangedHandler, removed, original);
                } while (current != original);
            }
        }

        /// <summary>
        /// Raises OnContactAdded on the calling thread with this group and the contact. A handler
        /// that throws passes the exception back out through AddContact, after the contact has
        /// already been stored.
        /// </summary>
        public void AddContactNtf(Contact _contact)
        {
            GroupMemberChangedEventDataImpl eventData = new GroupMemberChangedEventDataImpl();
            eventData.Contact = _contact;
            if (OnContactAddedHandler != null)
            {
                OnContactAddedHandler(this, eventData);
            }
            else
            {
                // With no subscribers, the change stays in the list and is only logged as an
                // error. The contact must be an IMContact for its Id to be read here.
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, string.Format("AddContactNtf error, callback is null id={0}", (_contact as IMContact).Id));
            }
        }
        /// <summary>
        /// Mirrors AddContactNtf for removals and is called after the contact has already left the
        /// list.
        /// </summary>
        public void RemoveContactNtf(Contact _contact)
        {
            GroupMemberChangedEventDataImpl eventData = new GroupMemberChangedEventDataImpl();
            eventData.Contact = _contact;
            if (OnContactRemovedHandler != null)
            {
                OnContactRemovedHandler(this, eventData);
            }
            else
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, string.Format("RemoveContactNtf error, callback is null id={0}", (_contact as IMContact).Id));
            }
        }
        /// <summary>
        /// Carries only the new name, because Rename has already overwritten the old one before
        /// this runs.
        /// </summary>
        public void RenameGroupNtf(string newName)
        {
            GroupNameChangedEventDataImpl eventData = new GroupNameChangedEventDataImpl();
            eventData.NewName = newName;
            if (OnNameChangedHandler != null)
            {
                OnNameChangedHandler(this, eventData);
            }
            else
            {
                // With no subscribers, the rename stays in effect and is only logged.
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, string.Format("RenameGroupNtf error, callback is null"));
            }
        }

        private void dummyStubNeverCall()
        {
        }

    }
}
