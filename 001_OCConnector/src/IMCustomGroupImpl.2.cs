namespace OCConnector
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Microsoft.Office.Uc;

    /// <summary>
    /// COM-visible base of a custom group. It holds the member list and forwards add, remove and
    /// rename to the notification methods of IMCustomGroup, so only IMCustomGroup instances should
    /// reach these methods.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None),
    Guid("3E912085-494A-4d1d-900D-56AA6665ED82"),
    ComVisible(true)]
    public class IMCustomGroupImpl : CustomGroup, ICustomGroup, IGroup, IContactCollection, System.Collections.IEnumerable, _ICustomGroupEvents_Event, Group
    {
        public event _ICustomGroupEvents_OnContactAddedEventHandler OnContactAdded;
        public event _ICustomGroupEvents_OnContactRemovedEventHandler OnContactRemoved;
        public event _ICustomGroupEvents_OnNameChangedEventHandler OnNameChanged;

        /// <summary>
        /// Populated only by the IMCustomGroup constructor; members that touch it assume that
        /// constructor ran.
        /// </summary>
        protected List<Microsoft.Office.Uc.Contact> _contacts;
        protected IMContactManager _cntManager;
        protected string _id;
        protected string _name;
        protected GroupType _type;


        // dummy method - never called,
        // but it prevents compiler from optimizing away unused event fields
        private void dummyStubNeverCall()
        {
            OnContactAdded(null, null);
            OnContactRemoved(null, null);
            OnNameChanged(null, null);
        }

        public virtual ContactManager ContactManager
        {
            get 
            { 
                return _cntManager; 
            }
            set 
            {
                // Any manager that is not an IMContactManager is stored as null rather than
                // rejected.
                _cntManager = value as IMContactManager;
            }
        }

        public virtual int Count
        {
            get 
            { 
                return _contacts.Count; 
            }
        }
        public virtual string Id
        {
            get 
            { 
                return _id; 
            }
        }
        public virtual string Name
        {
            get 
            { 
                return _name; 
            }
        }


        public virtual GroupType Type
        {
            get 
            { 
                return _type; 
            }
        }

        public virtual AsynchronousOperation AddContact(Contact _contact, object _groupCallback, object _state)
        {
            // The contact must be an IMContact; any other implementation leaves cnt null and the
            // trace call below throws.
            IMContact cnt = _contact as IMContact;
            OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("Group::AddContact info, contact, id={0}, to groupId={1}", cnt.Id, Id));

            // Duplicates are not checked, so adding the same contact twice lists it twice and
            // raises two notifications.
            _contacts.Add(cnt);

            // add contact to OC
            (this as IMCustomGroup).AddContactNtf(cnt);

            // The operation is finished synchronously; the returned object only satisfies the
            // interface.
            return new IMAsynchronousOp();
        }

        public void UpdateContact(ContactEntry _contact)
        {
            Contact cnt;
            // Ids are matched case-insensitively; an unknown id is silently ignored.
            if (this.TryGetContactbyId(_contact.id, out cnt))
            {
                IMContact imCnt = cnt as IMContact;
                OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("Group::UpdateContact info, contact, id={0}, to groupId={1}", imCnt.Id, Id));

                imCnt.updateInfo(_contact);
            }
        }

        public virtual AsynchronousOperation RemoveContact(Contact _contact, object _groupCallback, object _state)
        {
            IMContact cnt = _contact as IMContact;
            OCConnectorHandler.RequestTraceCall(eLogLevel.Info, string.Format("Group::RemoveContact info, contact, id={0}, to groupId={1}", cnt.Id, Id));

            // The member is removed before listeners are notified, so a handler that enumerates
            // the group no longer sees it.
            _contacts.Remove(_contact);

            (this as IMCustomGroup).RemoveContactNtf(_contact);

            return new IMAsynchronousOp();
        }

        public virtual bool CanInvoke(GroupAction _action, Contact _contact)
        {
            // not use for this case
            return true;
        }

        public virtual System.Collections.IEnumerator GetEnumerator()
        {
            // Enumerates a snapshot, so Office can iterate while contacts are added or removed.
            return new ContactEnum(_contacts.ToArray());
        }

        /// <summary>
        /// Removes only the first case-insensitive id match, then returns at once; the early return
        /// also keeps the loop from continuing over a list that RemoveContact has just changed.
        /// </summary>
        public void RemoveContactById(string id)
        {
            foreach (IMContact cnt in _contacts)
            {
                if( string.Compare(cnt.Id, id, true) == 0)
                {
                    OCConnectorHandler.RequestTraceCall(eLogLevel.Info, 
                        string.Format("RemoveContactById, contact.Id={0} from group={1}", 
                        cnt.Id, 
                        Id));
                    RemoveContact(cnt, null, null);
                    return;
                }
            }

        }

        public AsynchronousOperation Rename(string _newName, object _groupCallback, object _state)
        {
            // The name changes before the event fires, so handlers reading Name see the new value.
            _name= _newName;

            (this as IMCustomGroup).RenameGroupNtf(_newName);

            return new IMAsynchronousOp();
        }

        public virtual bool TryGetContact(string email, out Contact value)
        {
            value = null;
            foreach (IMContact cnt in _contacts)
            {
                // Email matching ignores case; the first match wins and an unknown email leaves
                // value null.
                if (string.Compare(cnt.Email, email, true) == 0)
                {
                    value = cnt;
                    return true;
                }
            }

            return false;
        }

        public bool TryGetContactbyId(string id, out Contact value)
        {
            value = null;
            foreach (IMContact cnt in _contacts)
            {
                if (string.Compare(cnt.Id, id, true) == 0)
                {
                    value = cnt;
                    return true;
                }
            }

            return false;
        }
    }
}
