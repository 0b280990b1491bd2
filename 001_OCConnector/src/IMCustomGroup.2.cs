namespace OCConnector
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Office.Uc;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Concrete group that Office creates and listens to through _ICustomGroupEvents.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None),
    Guid("1C9D2668-E0C0-44a3-B258-D1DED83D5B0B"),
    ComSourceInterfaces(typeof(_ICustomGroupEvents)),
    ComVisible(true)]
    public class IMCustomGroup : IMCustomGroupImpl
    {
        public IMCustomGroup(IMContactManager cntMgr, string groupId, string groupName, GroupType groupType)
        {
            _cntManager = cntMgr;
            _id = groupId;
            _name = groupName;
            _type = groupType;
            // The member list starts empty; contacts are added afterwards through AddContact.
            _contacts = new List<Contact>();
        }

        public delegate void OnContactAddedDel(Microsoft.Office.Uc.Group _eventSource, Microsoft.Office.Uc.GroupMemberChangedEventData _eventData);
        public event OnContactAddedDel OnContactAdded;

        public delegate void OnContactRemovedDel(Microsoft.Office.Uc.Group _eventSource, Microsoft.Office.Uc.GroupMemberChangedEventData _eventData);
        public event OnContactRemovedDel OnContactRemoved;

        public delegate void OnNameChangedDel(Microsoft.Office.Uc.Group _eventSource, Microsoft.Office.Uc.GroupNameChangedEventData _eventData);
        public event OnNameChangedDel OnNameChanged;

        /// <summary>
        /// Raises the added event towards Office; with no subscriber the change is only traced as
        /// an error.
        /// </summary>
        public void AddContactNtf(Contact _contact)
        {
            GroupMemberChangedEventDataImpl data = new GroupMemberChangedEventDataImpl();
            data.Contact = _contact;

            if (OnContactAdded != null)
            {
                OnContactAdded(this, data);
            }
            else
            {
                // The contact must be an IMContact here, or building the message throws.
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, string.Format("AddContactNtf error, callback is null id={0}", (_contact as IMContact).Id));
            }
        }

        public void RemoveContactNtf(Contact _contact)
        {
            GroupMemberChangedEventDataImpl data = new GroupMemberChangedEventDataImpl();
            data.Contact = _contact;

            if (OnContactRemoved != null)
            {
                OnContactRemoved(this, data);
            }
            else
            {
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, string.Format("RemoveContactNtf error, callback is null id={0}", (_contact as IMContact).Id));
            }
        }

        public void RenameGroupNtf(string newName)
        {
            GroupNameChangedEventDataImpl data = new GroupNameChangedEventDataImpl();
            data.NewName = newName;

            if (OnNameChanged != null)
            {
                OnNameChanged(this, data);
            }
            else
            {
                // The rename is already stored in the group, so with no subscriber only the event
                // is lost.
                OCConnectorHandler.RequestTraceCall(eLogLevel.Error, string.Format("RenameGroupNtf error, callback is null"));
            }
        }
    }
}
