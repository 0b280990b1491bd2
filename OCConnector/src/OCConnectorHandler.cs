/*
 * Connects the COM-facing connector classes to a host application through static events. Each
 * ...Call method raises its event when a handler is attached, and otherwise does nothing or
 * returns a default. Queries fall back to an empty list, a blank ContactEntry, Client_LoggedOut or
 * an empty string, so a missing handler never yields null. Creating an instance registers
 * IMOfficeIntegration as a local-server COM class, and ShutDown notifies the host and then revokes
 * that registration with the stored cookie. Because the events are static, handlers attached once
 * serve every caller in the process.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace OCConnector
{
    /// <summary>
    /// Plain data record passed to the group add and update events.
    /// </summary>
    public class GroupEntry
    {
        public string id;
        public string name;
    }

    /// <summary>
    /// Plain data record for one contact. IMContactSubscription.AddContactByUri fills only id,
    /// email and displayName, which leaves groups and the phone fields null.
    /// </summary>
    public class ContactEntry
    {
        public string id;
        public List<string> groups;

        public string email;
        public string displayName;

        public string busPhone;
        public string homePhone;
        public string cellPhone;
    }

    public class OCConnectorHandler
    {
        public delegate void ImShuttingDownDel();
        public static event RequestOfficeReadyDel RequestOfficeReady;
        public static event RequestAddrBookDel RequestAddrBook;
        public static event RequestGroupsDel RequestGroups;
        public static event RequestCurrentContactDel RequestCurrentContact;

        public static event SetStatusDel SetStatus;
        public static event SetStatusNoteDel SetStatusNote;
        public static event GetStatusDel RequestGetStatus;
        public static event GetStatusNoteDel RequestGetStatusNote;
        public static event RequestChatDel RequestChat;
        public static event RequestAudioDel RequestAudio;
        public static event RequestVideoDel RequestVideo;
        public static event AddContactDel RequestAddContact;
        public static event UpdateContactDel RequestUpdateContact;
        public static event DeleteContactDel RequestDeleteContact;
        public static event AddGroupDel RequestAddGroup;
        public static event UpdateGroupDel RequestUpdateGroup;
        public static event DeleteGroupDel RequestDeleteGroup;
        public static event AddCntToGroupDel AddCntToGroup;
        public static event RemoveCntFromGroupDel RemoveCntFromGroup;
        public static event RequestTraceDel RequestTrace;

        /// <summary>
        /// Each instance registers the class again and keeps its own cookie. The registration lasts
        /// until ShutDown is called on that same instance.
        /// </summary>
        public OCConnectorHandler()
        {
            _regServices = new RegistrationServices();
            _dwCookieType = _regServices.RegisterTypeForComClients(typeof (IMOfficeIntegration),
                RegistrationClassContext.LocalServer,
                RegistrationConnectionType.MultipleUse);
        }

        public static event ImShuttingDownDel ImOnShuttingDown;

        /// <summary>
        /// Raises ImOnShuttingDown to the host, then revokes the COM registration made in the
        /// constructor.
        /// </summary>
        public void ShutDown()
        {
            if (ImOnShuttingDown != null)
                ImOnShuttingDown();
            // Runs after the shutdown notification. If a shutdown handler throws, this line is not
            // reached and the registration stays in place.
            _regServices.UnregisterTypeForComClients(_dwCookieType);
        }

        public static void RequestOfficeReadyCall()
        {
            if (RequestOfficeReady != null)
                RequestOfficeReady();
        }


        public static List<ContactEntry> RequestAddrBookCall()
        {
            // With several handlers attached, a delegate invocation returns only the last
            // handler's result. The same holds for every query call below.
            return RequestAddrBook != null ? RequestAddrBook() : new List<ContactEntry>();
        }

        public static List<GroupEntry> RequestGroupsCall()
        {
            return RequestGroups != null ? RequestGroups() : new List<GroupEntry>();
        }

        public static ContactEntry RequestCurrentContactCall()
        {
            return RequestCurrentContact != null ? RequestCurrentContact() : new ContactEntry();
        }

        /// <summary>
        /// This method and SetStatusNoteCall are instance methods, unlike the rest, so they need a
        /// handler instance even though the events they raise are static.
        /// </summary>
        public void SetStatusCall(string contactId)
        {
            if (SetStatus != null)
                SetStatus(contactId);
        }

        public void SetStatusNoteCall(string contactId)
        {
            if (SetStatusNote != null)
                SetStatusNote(contactId);
        }

        /// <summary>
        /// The Client_LoggedOut default maps to Offline in IMContactImpl's presence table.
        /// </summary>
        public static Client_Presence RequestGetStatusCall(string contactId)
        {
            return RequestGetStatus != null ? RequestGetStatus(contactId) : Client_Presence.Client_LoggedOut;
        }

        /// <summary>
        /// With no handler attached, the note is an empty string, which IMContactImpl returns
        /// unchanged for both note information types.
        /// </summary>
        public static string RequestGetStatusNoteCall(string contactId)
        {
            return RequestGetStatusNote != null ? RequestGetStatusNote(contactId) : "";
        }

        public static void RequestChatCall(string recipient)
        {
            if (RequestChat != null)
                RequestChat(recipient);
        }

        public static void RequestAudioCall(string recipient)
        {
            if (RequestAudio != null)
                RequestAudio(recipient);
        }

        public static void RequestVideoCall(string recipient)
        {
            if (RequestVideo != null)
                RequestVideo(recipient);
        }

        public static void AddContactCall(ContactEntry entry)
        {
            if (RequestAddContact != null)
                RequestAddContact(entry);
        }

        public static void UpdateContactCall(ContactEntry entry)
        {
            if (RequestUpdateContact != null)
                RequestUpdateContact(entry);
        }

        public static void DeleteContactCall(string contactId)
        {
            if (RequestDeleteContact != null)
                RequestDeleteContact(contactId);
        }

        public static void AddGroupCall(GroupEntry entry)
        {
            if (RequestAddGroup != null)
                RequestAddGroup(entry);
        }

        public static void UpdateGroupCall(GroupEntry entry)
        {
            if (RequestUpdateGroup != null)
                RequestUpdateGroup(entry);
        }

        public static void DeleteGroupCall(string groupId)
        {
            if (RequestDeleteGroup != null)
                RequestDeleteGroup(groupId);
        }

        public static void AddCntToGroupCall(string contactId, string groupId)
        {
            if (AddCntToGroup != null)
                AddCntToGroup(contactId, groupId);
        }

        public static void RemoveCntFromGroupCall(string contactId, string groupId)
        {
            if (RemoveCntFromGroup != null)
                RemoveCntFromGroup(contactId, groupId);
        }

        /// <summary>
        /// Messages are dropped silently when no trace handler is attached. The unsupported
        /// connector members log through this call before they throw.
        /// </summary>
        public static void RequestTraceCall(eLogLevel logLvl, string msg)
        {
            if (RequestTrace != null)
                RequestTrace(logLvl, msg);
        }

        // ##### Data members #################################################
        private RegistrationServices _regServices;
        /// <summary>
        /// Cookie returned by RegisterTypeForComClients. ShutDown passes this same value to
        /// UnregisterTypeForComClients.
        /// </summary>
        private int _dwCookieType;
    }
}
