/*
 * Checks the library's mapping and validation rules one at a time through the fixture. It covers
 * presence to Office availability, single and batched information requests, modality checks, URI
 * lookups, email uniqueness, group ids that match nothing, and the group enumerator's range. Each
 * test first sets the IM client's data, then connects or calls a *Call method, and asserts on what
 * Office reads and on the trace lines, which the fixture formats as the level, a space and the
 * message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Uc;
using OCConnector;
using Xunit;

namespace OCConnector.Tests
{
    /// <summary>The rules and error paths that those scenarios rest on.</summary>
    public class RuleTests : HostsFixture
    {
        /// <summary>
        /// Each row gives a host presence, the availability Office reads and the ucPresenceStatus
        /// string. For example, Client_OnThePhone reads as ucAvailabilityBusy and "Busy".
        /// </summary>
        [Theory]
        [InlineData(Client_Presence.Client_Avaliable, ContactAvailability.ucAvailabilityFree, "Free")]
        [InlineData(Client_Presence.Client_OnThePhone, ContactAvailability.ucAvailabilityBusy, "Busy")]
        [InlineData(Client_Presence.Client_NotAvaliable, ContactAvailability.ucAvailabilityDoNotDisturb, "DoNotDisturb")]
        [InlineData(Client_Presence.Client_AtLunch, ContactAvailability.ucAvailabilityTemporarilyAway, "Away")]
        [InlineData(Client_Presence.Client_NotAllowed, ContactAvailability.ucAvailabilityOffline, "Offline")]
        public void PresenceMapsToOfficeAvailability(Client_Presence presence, ContactAvailability availability, string status)
        {
            Status["1"] = presence;
            Contact alice = Connect().ContactManager.GetContactByUri("alice@example.com");

            Assert.Equal(availability, alice.GetContactInformation(ContactInformationType.ucPresenceAvailability));
            Assert.Equal(status, alice.GetContactInformation(ContactInformationType.ucPresenceStatus));
        }

        [Fact]
        public void UnmappedPresenceIsOfflineAndTraced()
        {
            // Client_WrapUp is not in the table above, so availability falls back to offline and
            // the trace names the id and the presence.
            Status["1"] = Client_Presence.Client_WrapUp;
            Contact alice = Connect().ContactManager.GetContactByUri("alice@example.com");

            Assert.Equal(ContactAvailability.ucAvailabilityOffline, alice.GetContactInformation(ContactInformationType.ucPresenceAvailability));
            Assert.Contains("Error resolveCurrentPresence can not be resolved contact, id=1, presence=Client_WrapUp", Traces);
        }

        [Fact]
        public void InformationTypesAnswerAndUnsupportedOnesThrow()
        {
            Contact alice = Connect().ContactManager.GetContactByUri("alice@example.com");

            // (ContactInformationType)28 is one of the calendar values that have no name in the
            // enum; it still answers ContactCalendarState.ucContactCalendarStateFree.
            ContactInformationDictionary info = alice.BatchGetContactInformation(new[]
            {
                ContactInformationType.ucInstantMessageAddresses,
                ContactInformationType.ucURI,
                ContactInformationType.ucTimeZoneOffset,
                (ContactInformationType)28,
            });
            // Both the IM addresses and ucURI answer a one-element array holding the email without
            // "sip:".
            Assert.Equal(new[] { "alice@example.com" }, info[ContactInformationType.ucInstantMessageAddresses]);
            Assert.Equal(new[] { "alice@example.com" }, info[ContactInformationType.ucURI]);
            // The offset is the local UTC offset in minutes as a string; at UTC+2 that is "120".
            Assert.Equal(TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalMinutes.ToString(), info[ContactInformationType.ucTimeZoneOffset]);
            Assert.Equal(ContactCalendarState.ucContactCalendarStateFree, info[(ContactInformationType)28]);

            // An unsupported type throws NotImplementedException after writing an Error trace that
            // names it.
            Assert.Throws<NotImplementedException>(() => alice.GetContactInformation(ContactInformationType.ContactInformationType_StatusClientId));
            Assert.Contains("Error IMContactImpl::GetContactInformation _contactInformationType=ContactInformationType_StatusClientId", Traces);
            // Asking for the same type twice in one batch throws ArgumentException.
            Assert.Throws<ArgumentException>(() => alice.BatchGetContactInformation(new[] { ContactInformationType.ucURI, ContactInformationType.ucURI }));
        }

        [Fact]
        public void CanStartOnlyInstantMessageOrAudio()
        {
            Contact alice = Connect().ContactManager.GetContactByUri("alice@example.com");

            Assert.True(alice.CanStart(ModalityTypes.ucModalityInstantMessage));
            Assert.True(alice.CanStart(ModalityTypes.ucModalityAudio));
            // ucModalityInstantMessage | ucModalityAudio is 3, which matches neither single value,
            // so a combined mask is refused.
            Assert.False(alice.CanStart(ModalityTypes.ucModalityInstantMessage | ModalityTypes.ucModalityAudio));
        }

        [Fact]
        public void UnknownUriGivesStandaloneContact()
        {
            IClient client = Connect();

            // A URI that matches no contact is lowercased. Uri keeps a "sip:" prefix, and Id is
            // the bare email.
            Contact stranger = client.ContactManager.GetContactByUri("SIP:Dave@Example.com");

            Assert.Equal("sip:dave@example.com", stranger.Uri);
            Assert.Equal("dave@example.com", ((IMContact)stranger).Id);
            Assert.NotSame(stranger, client.ContactManager.GetContactByUri("sip:dave@example.com"));
            Assert.Equal(ContactAvailability.ucAvailabilityOffline, stranger.GetContactInformation(ContactInformationType.ucPresenceAvailability));
        }

        [Fact]
        public void ContactEmailIsUniqueAndAChangedEmailRebuildsTheContact()
        {
            IClient client = Connect();
            Contact bob = client.ContactManager.GetContactByUri("bob@example.com");

            var clash = Assert.Throws<Exception>(() => OCConnectorHandler.AddContactCall(new ContactEntry { id = "9", groups = new List<string> { "g1" }, email = "BOB@example.com" }));
            Assert.Equal("Contact with email=BOB@example.com already exists with id=2", clash.Message);

            // A changed email makes the library replace contact 2. The instance found before is
            // not the one found afterwards, and its groups are rebuilt from the new list, g2 only.
            OCConnectorHandler.UpdateContactCall(new ContactEntry { id = "2", groups = new List<string> { "g2" }, email = "robert@example.com", displayName = "Robert" });

            Contact robert = client.ContactManager.GetContactByUri("robert@example.com");
            Assert.NotSame(bob, robert);
            Assert.Equal(new[] { "1" }, Members(GroupNamed(client, "Team")));
            Assert.Equal(new[] { "2" }, Members(GroupNamed(client, "Friends")));
            Assert.Same(robert, GroupNamed(client, "Friends").Cast<Contact>().Single());
        }

        [Fact]
        public void UnknownGroupIdsChangeNothing()
        {
            // The unknown group id "nope" is skipped when contacts are placed, so Carol still
            // joins Team. She is added before Connect.
            Contacts.Add(new ContactEntry { id = "3", groups = new List<string> { "g1", "nope" }, email = "carol@example.com" });
            IClient client = Connect();
            Traces.Clear();

            OCConnectorHandler.RemoveCntFromGroupCall("1", "nope");
            OCConnectorHandler.AddCntToGroupCall("1", "nope");
            OCConnectorHandler.DeleteGroupCall("nope");

            Assert.Equal(new[] { "1", "2", "3" }, Members(GroupNamed(client, "Team")));
            // The membership calls leave Team as it was, and DeleteGroupCall removes nothing; only
            // the delete is checked for a trace.
            Assert.Equal(2, client.ContactManager.Groups.Count);
            Assert.Contains("Error DeleteGroup error, group not found id=nope", Traces);
        }

        [Fact]
        public void EnumeratorOutsideItsRangeThrows()
        {
            var contacts = GroupNamed(Connect(), "Friends").GetEnumerator();

            // Friends holds only Bob, so Current throws before the first MoveNext and again once
            // the second MoveNext has returned false.
            Assert.Throws<InvalidOperationException>(() => contacts.Current);
            Assert.True(contacts.MoveNext());
            Assert.False(contacts.MoveNext());
            Assert.Throws<InvalidOperationException>(() => contacts.Current);
        }
    }
}
