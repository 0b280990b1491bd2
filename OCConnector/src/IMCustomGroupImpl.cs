/*
 * Implements the contents of one custom group as the client sees it: a list of contacts plus an
 * id, a name, a type and a contact manager. Add, remove and rename calls change local state first
 * and log it. They then call the notification methods of the IMCustomGroup subclass, which raise
 * the events the client listens to. Each call returns an operation object that already reports
 * completion. Contact lookups by e-mail or by id are linear and case-insensitive.
 */
using Microsoft.Office.Uc;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace OCConnector
{
    [Guid("3E912085-494A-4d1d-900D-56AA6665ED82")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class IMCustomGroupImpl : CustomGroup, ICustomGroup, IGroup, IContactCollection, IEnumerable, _ICustomGroupEvents_Event, Group
    {
        /// <summary>
        /// Contacts in insertion order; duplicates are not checked, so adding the same contact
        /// twice stores it twice.
        /// </summary>
        protected List<Contact> _contacts;
        protected IMContactManager _cntManager;
        protected string _id, _name;
        protected GroupType _type;
        public virtual ContactManager ContactManager
        {
            get
            {
                return _cntManager;
            }
            // The setter converts with as, so assigning an object that is not an IMContactManager
            // stores null.
            set
            {
                _cntManager = value as IMContactManager;
            }
        }

        public virtual int Count { get { return _contacts.Count; } }
        public virtual string Id { get { return _id; } }
        public virtual string Name { get { return _name; } }
        public virtual GroupType Type { get { return _type; } }
        private _ICustomGroupEvents_OnContactAddedEventHandler OnContactAddedHandler;
        /// <summary>
        /// Subscribing swaps in a combined delegate with Interlocked.CompareExchange and retries if
        /// another thread changed the field in between. Concurrent add and remove calls therefore
        /// do not lose handlers, without taking a lock.
        /// </summary>
        public event _ICustomGroupEvents_OnContactAddedEventHandler OnContactAdded
        {
            add
            {
                _ICustomGroupEvents_OnContactAddedEventHandler current = OnContactAddedHandler;
                _ICustomGroupEvents_OnContactAddedEventHandler original;
                do
                {
                    original = current;
                    _ICustomGroupEvents_OnContactAddedEventHandler combined = (_ICustomGroupEvents_OnContactAddedEventHandler)System.Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref OnContactAddedHandler, combined, original);
                } while (current != original);
            }
            remove
            {
                _ICustomGroupEvents_OnContactAddedEventHandler current = OnContactAddedHandler;
                _ICustomGroupEvents_OnContactAddedEventHandler original;
                do
                {
                    original = current;
                    _ICustomGroupEvents_OnContactAddedEventHandler removed = (_ICustomGroupEvents_OnContactAddedEventHandler)System.Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref OnContactAddedHandler, removed, original);
                } while (current != original);
            }
        }

        private _ICustomGroupEvents_OnContactRemovedEventHandler OnContactRemovedHandler;
        /// <summary>
        /// Uses the same compare-and-retry subscription loop as OnContactAdded.
        /// </summary>
        public event _ICustomGroupEvents_OnContactRemovedEventHandler OnContactRemoved
        {
            add
            {
                _ICustomGroupEvents_OnContactRemovedEventHandler current = OnContactRemovedHandler;
                _ICustomGroupEvents_OnContactRemovedEventHandler original;
                do
                {
                    original = current;
                    _ICustomGroupEvents_OnContactRemovedEventHandler combined = (_ICustomGroupEvents_OnContactRemovedEventHandler)System.Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref OnContactRemovedHandler, combined, original);
                } while (current != original);
            }
            remove
            {
                _ICustomGroupEvents_OnContactRemovedEventHandler current = OnContactRemovedHandler;
                _ICustomGroupEvents_OnContactRemovedEventHandler original;
                do
                {
                    original = current;
                    _ICustomGroupEvents_OnContactRemovedEventHandler removed = (_ICustomGroupEvents_OnContactRemovedEventHandler)System.Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref OnContactRemovedHandler, removed, original);
                } while (current != original);
            }
        }

        private _ICustomGroupEvents_OnNameChangedEventHandler OnNameChangedHandler;
        /// <summary>
        /// Uses the same compare-and-retry subscription loop as OnContactAdded.
        /// </summary>
        public event _ICustomGroupEvents_OnNameChangedEventHandler OnNameChanged
        {
            add
            {
                _ICustomGroupEvents_OnNameChangedEventHandler current = OnNameChangedHandler;
                _ICustomGroupEvents_OnNameChangedEventHandler original;
                do
                {
                    original = current;
                    _ICustomGroupEvents_OnNameChangedEventHandler combined = (_ICustomGroupEvents_OnNameChangedEventHandler)System.Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref OnNameChangedHandler, combined, original);
                } while (current != original);
            }
            remove
            {
                _ICustomGroupEvents_OnNameChangedEventHandler current = OnNameChangedHandler;
                _ICustomGroupEvents_OnNameChangedEventHandler original;
                do
                {
                    original = current;
                    _ICustomGroupEvents_OnNameChangedEventHandler removed = (_ICustomGroupEvents_OnNameChangedEventHandler)System.Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref OnNameChangedHandler, removed, original);
                } while (current != original);
            }
        }

        private void dummyStubNeverCall()
        {
            OnContactAddedHandler(null, null);
            OnContactRemovedHandler(null, null);
            OnNameChangedHandler(null, null);
        }

        /// <summary>
        /// Looks the entry up by id in this group only. An unknown id is ignored without logging,
        /// and a match has its details refreshed in place with no event raised.
        /// </summary>
        public void UpdateContact(ContactEntry _contact)
        {
            Contact _cnt = null;
            if(TryGetContactbyId(_contact.id, out _cnt))
            {
                IMContact cnt = _cnt as IMContact;
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("Group::UpdateContact info, contact, id={0}, to groupId={1}",
                    cnt.Id, Id));
                cnt.updateInfo(_contact);
            }
        }
        /// <summary>
        /// Appends, logs and notifies the client synchronously, then returns an already-completed
        /// operation. The contact must be an IMContact, because its Id is read for the log line.
        /// </summary>
        public virtual AsynchronousOperation AddContact(Contact _contact, object _groupCallback, object _state)
        {
            IMContact cnt = _contact as IMContact;
            OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("Group::AddContact info, contact, id={0}, to groupId={1}",
                cnt.Id, Id));
            _contacts.Add(cnt);
            // Notification lives on the subclass, so this cast relies on the instance being an
            // IMCustomGroup. The event fires after the contact is already in the list, so handlers
            // see it counted.
            IMCustomGroup gr = this as IMCustomGroup;
            gr.AddContactNtf(cnt);
            return new IMAsynchronousOp();
        }

        public virtual AsynchronousOperation RemoveContact(Contact _contact, object _groupCallback, object _state)
        {
            IMContact cnt = _contact as IMContact;
            OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("Group::RemoveContact info, contact, id={0}, to groupId={1}",
                cnt.Id, Id));
            // List.Remove drops only the first matching entry and does nothing if the contact is
            // absent, yet the removal is still logged and the client is still notified.
            _contacts.Remove(_contact);
            IMCustomGroup gr = this as IMCustomGroup;
            gr.RemoveContactNtf(_contact);
            return new IMAsynchronousOp();
        }

        /// <summary>
        /// Every group action is allowed for every contact.
        /// </summary>
        public virtual bool CanInvoke(GroupAction _action, Contact _contact)
        {
            return true;
        }

        /// <summary>
        /// Enumerates a snapshot array, so changes to the group during enumeration do not affect
        /// the walk.
        /// </summary>
        public virtual IEnumerator GetEnumerator()
        {
            return new ContactEnum(_contacts.ToArray());
        }

        /// <summary>
        /// The id match ignores case, so "ABC" removes a contact stored as "abc".
        /// </summary>
        public void RemoveContactById(string id)
        {
            foreach (IMContact c in _contacts)
            {
                if(string.Compare(c.Id,id,true) == 0)
                {
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("RemoveContactById, contact.Id={0} from group={1}", 
                        c.Id, Id));
                    RemoveContact(c, null, null);
                    // Stops at the first match. RemoveContact changes _contacts, and continuing
                    // the foreach after that change would throw InvalidOperationException.
                    break;
                }
            }
        }

        /// <summary>
        /// Stores the new name before notifying, so handlers that read Name see the new value;
        /// empty or unchanged names are not checked.
        /// </summary>
        public AsynchronousOperation Rename(string _newName, object _groupCallback, object _state)
        {
            _name = _newName;
            IMCustomGroup gr = this as IMCustomGroup;
            gr.RenameGroupNtf(_newName);
            return new IMAsynchronousOp();
        }

        /// <summary>
        /// The e-mail match ignores case, and value stays null when false is returned. Every stored
        /// contact must be an IMContact, since the foreach casts each item and would throw
        /// InvalidCastException otherwise.
        /// </summary>
        public virtual bool TryGetContact(string email, out Contact value)
        {
            value = null;
            foreach (IMContact c in _contacts)
            {
                if(string.Compare(c.Email,email,true) == 0)
                {
                    value = c;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same as TryGetContact but compares Id case-insensitively; UpdateContact depends on this
        /// rule to find the entry it refreshes.
        /// </summary>
        public bool TryGetContactbyId(string id, out Contact value)
        {
            value = null;
            foreach (IMContact c in _contacts)
            {
                if (string.Compare(c.Id, id, true) == 0)
                {
                    value = c;
                    return true;
                }
            }
            return false;
        }
    }
}
