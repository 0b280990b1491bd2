/*
 * Walks through each exchange between the two hosts end to end. Office connects and reads groups,
 * contacts and self. The IM client pushes presence, notes, contact and group changes that surface
 * as events on Office's objects. Office starts conversations that come back as Request* calls, and
 * the suite also covers shutdown and unsupported calls. Tests that check events attach their
 * handlers after connecting and looking up, drive the change through OCConnectorHandler, then
 * assert the events in order and the state Office reads afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Uc;
using OCConnector;
using Xunit;

namespace OCConnector.Tests
{
    /// <summary>One test for each thing the IM client and Office do through the library.</summary>
    public class ScenarioTests : HostsFixture
    {
        [Fact]
        public void OfficeConnectsAndGetsGroupsContactsAndSelf()
        {
            Assert.Equal("<authenticationinfo>", Office.GetAuthenticationInfo("14.0.0.0"));
            Assert.Null(Office.GetAuthenticationInfo("15.0.0.0"));
            OIFeature features = Office.GetSupportedFeatures("14.0.0.0");
            // HasFlag with the combined mask is true only when both oiOCIClient and
            // oiOCIClientAutomation are set.
            Assert.True(features.HasFlag(OIFeature.oiOCIClient | OIFeature.oiOCIClientAutomation));

            IClient client = Connect();

            // By this point RequestOfficeReady has been raised exactly once.
            Assert.Equal(1, OfficeReady);
            // The client Uri is "sip:" plus the current contact's email.
            Assert.Equal("sip:me@example.com", client.Uri);
            Assert.Equal(ClientState.guSignedIn, client.State);
            Assert.Equal("sip:me@example.com", client.Self.Contact.Uri);
            Assert.Equal(2, client.ContactManager.Groups.Count);
        }

        [Fact]
        public void OfficeFindsContactByUriAndReadsItsInformation()
        {
            Status["1"] = Client_Presence.Client_Busy;
            Notes["1"] = "In the lab";
            IClient client = Connect();

            // Lookup ignores case and accepts a "sip:" prefix. It returns the same Alice instance
            // that the Team group holds first, Alice being first in the address book.
            Contact alice = client.ContactManager.GetContactByUri("sip:Alice@example.com");

            Assert.Same(GroupNamed(client, "Team").Cast<Contact>().First(), alice);
            Assert.Equal("Alice", alice.GetContactInformation(ContactInformationType.ucDisplayName));
            Assert.Equal("alice@example.com", alice.GetContactInformation(ContactInformationType.ucEmailAddress));
            Assert.Equal(ContactAvailability.ucAvailabilityBusy, alice.GetContactInformation(ContactInformationType.ucPresenceAvailability));
            // ucPresenceNote answers the text from RequestGetStatusNote.
            Assert.Equal("In the lab", alice.GetContactInformation(ContactInformationType.ucPresenceNote));
            var phones = ((object[])alice.GetContactInformation(ContactInformationType.ucContactEndpoint)).Cast<ContactEndpoint>();
            // Alice has busPhone and cellPhone only, giving two endpoints in that order, typed
            // work phone and mobile phone.
            Assert.Equal(new[] { "+100", "+101" }, phones.Select(p => p.Uri));
            Assert.Equal(new[] { ContactEndpointType.ContactEndpointType_WorkPhone, ContactEndpointType.ContactEndpointType_MobilePhone }, phones.Select(p => p.Type).ToArray());
        }

        [Fact]
        public void OfficeBrowsesGroupsAndTheirContacts()
        {
            IClient client = Connect();

            var names = client.ContactManager.Groups.Cast<Group>().Select(g => g.Name);
            // Groups keep the order in which the IM client returned them.
            Assert.Equal(new[] { "Team", "Friends" }, names);
            Assert.Equal(new[] { "1", "2" }, Members(GroupNamed(client, "Team")));
            Assert.Equal(new[] { "2" }, Members(GroupNamed(client, "Friends")));
            // One instance of a contact is shared by all its groups.
            Assert.Same(GroupNamed(client, "Team").Cast<Contact>().Last(), GroupNamed(client, "Friends").Cast<Contact>().Single());
        }

        [Fact]
        public void HostStatusAndNoteChangesReachSubscribedContact()
        {
            IClient client = Connect();
            Contact alice = client.ContactManager.GetContactByUri("sip:alice@example.com");
            ContactSubscription subscription = client.ContactManager.CreateSubscription();
            subscription.AddContact(alice);
            subscription.Subscribe(ContactSubscriptionRefreshRate.Realtime, new[] { ContactInformationType.ucPresenceAvailability });
            var changes = new List<ContactInformationType[]>();
            var seen = new List<object>();
            ((IMContact)alice).OnContactInformationChanged += (source, data) =>
            {
                changes.Add(data.ChangedContactInformation);
                // Reads the first changed type. Availability and PrivateNote share the values of
                // ucPresenceAvailability and ucPresenceNote, so this records the new availability,
                // then the new note.
                seen.Add(source.GetContactInformation(data.ChangedContactInformation[0]));
            };

            // Status is set before SetStatusCall because the library reads presence back through
            // RequestGetStatus. Client_InAMeeting reads as busy.
            Status["1"] = Client_Presence.Client_InAMeeting;
            Handler.SetStatusCall("1");
            Notes["1"] = "Back at five";
            Handler.SetStatusNoteCall("1");

            // One event for each host call, in call order.
            Assert.Equal(2, changes.Count);
            Assert.Contains(ContactInformationType.ContactInformationType_Availability, changes[0]);
            Assert.Contains(ContactInformationType.ContactInformationType_PrivateNote, changes[1]);
            Assert.Equal(new object[] { ContactAvailability.ucAvailabilityBusy, "Back at five" }, seen);
        }

        [Fact]
        public void HostAddsUpdatesAndDeletesContact()
        {
            IClient client = Connect();
            var team = (IMCustomGroup)GroupNamed(client, "Team");
            var friends = (IMCustomGroup)GroupNamed(client, "Friends");
            var events = new List<string>();
            team.OnContactAdded += (g, d) => events.Add("team+" + ((IMContact)d.Contact).Id);
            team.OnContactRemoved += (g, d) => events.Add("team-" + ((IMContact)d.Contact).Id);
            friends.OnContactAdded += (g, d) => events.Add("friends+" + ((IMContact)d.Contact).Id);
            friends.OnContactRemoved += (g, d) => events.Add("friends-" + ((IMContact)d.Contact).Id);

            OCConnectorHandler.AddContactCall(new ContactEntry { id = "3", groups = new List<string> { "g1" }, email = "carol@example.com", displayName = "Carol" });
            Contact carol = client.ContactManager.GetContactByUri("sip:carol@example.com");
            var changed = new List<ContactInformationType[]>();
            ((IMContact)carol).OnContactInformationChanged += (s, d) => changed.Add(d.ChangedContactInformation);
            // The email stays the same, so the carol instance is kept and updated in place, and
            // its change lists DisplayName. Moving her from g1 to g2 puts her in Friends.
            OCConnectorHandler.UpdateContactCall(new ContactEntry { id = "3", groups = new List<string> { "g2" }, email = "carol@example.com", displayName = "Carol Jones" });

            Assert.Equal("Carol Jones", carol.GetContactInformation(ContactInformationType.ucDisplayName));
            Assert.Contains(ContactInformationType.ContactInformationType_DisplayName, changed[0]);
            Assert.Equal(new[] { "2", "3" }, Members(friends));

            OCConnectorHandler.DeleteContactCall("3");

            // The four membership events across the add, update and delete: Carol added to Team,
            // then to Friends, then removed from Team and from Friends.
            Assert.Equal(new[] { "team+3", "friends+3", "team-3", "friends-3" }, events);
            Assert.Equal(new[] { "1", "2" }, Members(team));
            Assert.Equal(new[] { "2" }, Members(friends));
        }

        [Fact]
        public void HostChangesGroupsAndMembership()
        {
            IClient client = Connect();
            var manager = (IMContactManager)client.ContactManager;
            var events = new List<string>();
            manager.OnGroupAdded += (m, d) => events.Add("added " + d.Group.Name);
            manager.OnGroupRemoved += (m, d) => events.Add("removed " + d.Group.Name);

            // The new group can be found by name only after AddGroupCall, so its own handlers are
            // attached then.
            OCConnectorHandler.AddGroupCall(new GroupEntry { id = "g3", name = "Family" });
            var family = (IMCustomGroup)GroupNamed(client, "Family");
            family.OnNameChanged += (g, d) => events.Add("renamed " + d.NewName);
            family.OnContactAdded += (g, d) => events.Add("joined " + ((IMContact)d.Contact).Id);
            family.OnContactRemoved += (g, d) => events.Add("left " + ((IMContact)d.Contact).Id);
            OCConnectorHandler.UpdateGroupCall(new GroupEntry { id = "g3", name = "Relatives" });
            OCConnectorHandler.AddCntToGroupCall("1", "g3");
            OCConnectorHandler.RemoveCntFromGroupCall("1", "g3");
            OCConnectorHandler.DeleteGroupCall("g3");

            // The removal event carries the group's current name, Relatives. Once g3 is deleted,
            // only the fixture's two groups remain.
            Assert.Equal(new[] { "added Family", "renamed Relatives", "joined 1", "left 1", "removed Relatives" }, events);
            Assert.Equal(new[] { "Team", "Friends" }, client.ContactManager.Groups.Cast<Group>().Select(g => g.Name));
        }

        [Fact]
        public void StartConversationReachesHostWithContactId()
        {
            Connect();
            var automation = (IAutomation)Office.GetInterface("14.0.0.0", OIInterface.ociClientAutomation);

            // Each participant URI, with or without "sip:", is resolved to a contact id. amIm goes
            // to RequestChat, amAudioVideo to RequestAudio and amVideo to RequestVideo.
            automation.StartConversation(AutomationModalities.amIm, new[] { "sip:alice@example.com" }, null, null);
            automation.StartConversation(AutomationModalities.amAudioVideo, new[] { "bob@example.com" }, null, null);
            automation.StartConversation(AutomationModalities.amVideo, new[] { "bob@example.com" }, null, null);

            Assert.Equal(new[] { "chat 1", "audio 2", "video 2" }, Requests);
        }

        [Fact]
        public void ShutDownReachesOffice()
        {
            Connect();
            int shutdowns = 0;
            ((IMOfficeIntegration)Office).OnShuttingDown += () => shutdowns++;

            // Raises OnShuttingDown once on the integration object that Office activated.
            Handler.ShutDown();

            Assert.Equal(1, shutdowns);
        }

        [Fact]
        public void UnsupportedCallsAndErrorsReachTrace()
        {
            IClient client = Connect();
            Traces.Clear();

            // Unsupported members throw NotImplementedException and write an Error trace named
            // after the class and member.
            Assert.Throws<NotImplementedException>(() => ((IMClient)client).ConversationManager);
            Assert.Throws<NotImplementedException>(() => Office.GetInterface("14.0.0.0", (OIInterface)99));
            // An unknown id does not throw; it only writes an Error trace saying the contact was
            // not found.
            Handler.SetStatusCall("unknown");

            Assert.Contains("Error IMClient::ConversationManager", Traces);
            Assert.Contains("Error IMOfficeIntegrationImpl::GetInterface unexpected interface.", Traces);
            Assert.Contains("Error UpdateContactPresence error, contact not found", Traces);
        }
    }
}
