/*
 * Acts as the integration entry object: GetSupportedFeatures advertises feature flags, and
 * GetInterface builds the objects the host asks for. An ociClient request creates a group
 * collection and contact manager, then subscribes the manager's methods to OCConnectorHandler
 * events so later presence, contact and group notifications reach it. It then loads the groups and
 * address book into custom groups, builds the self contact, signals readiness and returns a
 * signed-in IMClient. An ociClientAutomation request wraps whichever manager the last ociClient
 * request stored.
 */
namespace OCConnector
{
    using System;
    using System.Runtime.InteropServices;
    using Microsoft.Office.Uc;
    using System.Collections.Generic;

    [ClassInterface(ClassInterfaceType.None),
    Guid("CB64E1B9-A108-4a74-AF5F-BC2DA85DD5D2"),
    ComVisible(true)]
    public class IMOfficeIntegrationImpl : IUCOfficeIntegration, UCOfficeIntegration, _IUCOfficeIntegrationEvents_Event
    {
        /// <summary>
        /// Replaced on each ociClient request and handed to automation objects; it is null until
        /// the first such request.
        /// </summary>
        private IMContactManager _cntMgr;

        // http://msdn.microsoft.com/en-us/library/office/microsoft.office.uc.uco_shuttingdown(v=office.14).aspx
        public event _IUCOfficeIntegrationEvents_OnShuttingDownEventHandler OnShuttingDown;

        /// <summary>
        /// This is the only place this class touches its own OnShuttingDown. Shutdown notifications
        /// go through IMOfficeIntegration.callShutDown, which raises the derived class's event
        /// instead.
        /// </summary>
        private void dummyStubNeverCall()
        {
            OnShuttingDown();
        }

        /// <summary>
        /// Returns the fixed string only when _version equals the literal exactly; any other value,
        /// including null, gets null.
        /// </summary>
        public string GetAuthenticationInfo(string _version)
        {
            // no need to do auth
            Console.WriteLine("GetAuthenticationInfo version, {0}!", _version);
            if ("14.0.0.0" == _version)
            {
                return "<authenticationinfo>";
            }
            return null;
        }

        /// <summary>
        /// Builds a new collection holding, in list order, the groups of totalGroups whose ids
        /// appear in groups, and skips ids with no matching group. For ids "1" and "9" when only
        /// group 1 exists, the result holds group 1 alone.
        /// </summary>
        private IMGroupCollection getGroups(IMGroupCollection totalGroups, List<string> groups)
        {
            IMGroupCollection ret = new IMGroupCollection();

            // total groups
            foreach (string str in groups)
            {
                IMCustomGroup grp = null;
                if (totalGroups.GetGroupById(str, out grp))
                {
                    ret.Add(grp);
                }
            }

            return ret;
        }

        /// <summary>
        /// Groups are created first so each contact's lookup can find them. Each contact then
        /// becomes one IMContact, given no group collection, that is added to every matching group.
        /// A contact in two groups is therefore one object in both, and a contact with no matching
        /// ids joins none.
        /// </summary>
        private void fillGroupByContacts(List<GroupEntry> localGroups, List<ContactEntry> contacts, IMContactManager cntMgr, IMGroupCollection groups)
        {
            foreach (GroupEntry entry in localGroups)
            {
                IMCustomGroup grp = new IMCustomGroup(cntMgr, entry.id, entry.name, GroupType.guCustomGroup);
                groups.Add(grp);
            }

            // contact in each groups
            foreach (ContactEntry entry in contacts)
            {
                IMGroupCollection grps = getGroups(groups, entry.groups);

                IMContact cnt = new IMContact(entry, cntMgr, null, new IMContactSettingDict(), UnifiedCommunicationType.ucEmail);
                foreach (Microsoft.Office.Uc.Group grp in grps)
                {
                    (grp as IMCustomGroup).AddContact(cnt, null, null);
                }
            }
        }

        public object GetInterface(string _version, OIInterface _interface)
        {
            Console.WriteLine("GetInterface version, {0}, {1}!", _version, _interface);
            switch (_interface)
            {
                case OIInterface.ociClient:
                    {
                        IMGroupCollection groups = new IMGroupCollection();
                        _cntMgr = new IMContactManager(groups);
                        // setup events binding
                        OCConnectorHandler.SetStatus += new SetStatusDel(_cntMgr.UpdateContactPresence);
                        OCConnectorHandler.SetStatusNote += new SetStatusNoteDel(_cntMgr.UpdateContactPresenceNote);
                        OCConnectorHandler.RequestAddContact += new AddContactDel(_cntMgr.AddContact);
                        OCConnectorHandler.RequestUpdateContact += new UpdateContactDel(_cntMgr.UpdateContact);
                        OCConnectorHandler.RequestDeleteContact += new DeleteContactDel(_cntMgr.DeleteContact);

                        OCConnectorHandler.RequestAddGroup += new AddGroupDel(_cntMgr.AddGroup);
                        OCConnectorHandler.RequestUpdateGroup += new UpdateGroupDel(_cntMgr.UpdateGroup);
                        OCConnectorHandler.RequestDeleteGroup += new DeleteGroupDel(_cntMgr.DeleteGroup);
                        OCConnectorHandler.AddCntToGroup += new AddCntToGroupDel(_cntMgr.AddCntToGroup);
                        OCConnectorHandler.RemoveCntFromGroup += new RemoveCntFromGroupDel(_cntMgr.RemoveCntFromGroup);

                        // The cast relies on this object being an IMOfficeIntegration, whose
                        // callShutDown raises the derived shutdown event.
                        OCConnectorHandler.ImOnShuttingDown += new OCConnectorHandler.ImShuttingDownDel((this as IMOfficeIntegration).callShutDown);

                        //retrieve contact info, assuming OC is sign in and ready.
                        List<GroupEntry> localGroups = OCConnectorHandler.RequestGroupsCall();
                        List<ContactEntry> contacts = OCConnectorHandler.RequestAddrBookCall();
                        // fill groups according to local groups and contact info
                        fillGroupByContacts(localGroups, contacts, _cntMgr, groups);

                        // fill self info.
                        IMContact cnt = new IMContact(OCConnectorHandler.RequestCurrentContactCall(),
                            _cntMgr,
                            groups,
                            new IMContactSettingDict(),
                            UnifiedCommunicationType.ucEmail);
                        IMSelf self = new IMSelf(cnt);

                        // Readiness is signalled only after the groups, contacts and self are
                        // built.
                        OCConnectorHandler.RequestOfficeReadyCall();

                        // fill client info.
                        return new IMClient(self, _cntMgr, ClientState.guSignedIn, cnt.Uri);
                    }
                case OIInterface.ociClientAutomation:
                    {
                        return new IMClientAutomation(_cntMgr);
                    }
                // Interfaces that GetSupportedFeatures advertises but this method does not handle,
                // such as the contact or group manager, end up in this branch and throw.
                default:
                    {
                        OCConnectorHandler.RequestTraceCall(eLogLevel.Error, "IMOfficeIntegrationImpl::GetInterface unexpected interface.");
                        throw new NotImplementedException();
                    }
            }
        }

        /// <summary>
        /// The version argument is ignored, and the same five flags are returned every time.
        /// </summary>
        public OIFeature GetSupportedFeatures(string _version)
        {
            return OIFeature.oiOCIClient | OIFeature.oiOCIClientAutomation |
                    OIFeature.oiOCIContactManager | OIFeature.oiOCIContactManager2 |
                    OIFeature.oiOCIGroupManager;
        }
    }
}
