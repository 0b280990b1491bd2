// Plays both hosts of OCConnector: the IM client, which creates OCConnectorHandler and answers its
// Request* events from a small in-memory address book, and Office, which activates
// IMOfficeIntegration and calls it through the Microsoft.Office.Uc interfaces.
using System;
using System.Collections.Generic;
using Microsoft.Office.Uc;
using OCConnector;

class Program
{
    static void Main()
    {
        // ##### IM client ####################################################
        var groups = new List<GroupEntry>
        {
            new GroupEntry { id = "g1", name = "Team" },
            new GroupEntry { id = "g2", name = "Friends" },
        };
        var contacts = new List<ContactEntry>
        {
            new ContactEntry { id = "1", groups = new List<string> { "g1" }, email = "alice@example.com", displayName = "Alice", busPhone = "+100", cellPhone = "+101" },
            new ContactEntry { id = "2", groups = new List<string> { "g1", "g2" }, email = "bob@example.com", displayName = "Bob", homePhone = "+200" },
            new ContactEntry { id = "3", groups = new List<string> { "g2" }, email = "carol@example.com", displayName = "Carol" },
        };
        var me = new ContactEntry { id = "0", groups = new List<string>(), email = "me@example.com", displayName = "Me" };
        // Only ids 1 and 2 have a presence. Every other id, Carol's 3 included, falls back to
        // Client_LoggedOut in the RequestGetStatus handler below, which Office reads as offline.
        var status = new Dictionary<string, Client_Presence> { { "1", Client_Presence.Client_Avaliable }, { "2", Client_Presence.Client_AtLunch } };

        // The Request* events are static, so the lambdas below attach to the type, not to this
        // instance. The instance is kept only to call SetStatusCall and ShutDown at the end.
        var handler = new OCConnectorHandler();
        OCConnectorHandler.RequestGroups += () => groups;
        OCConnectorHandler.RequestAddrBook += () => contacts;
        OCConnectorHandler.RequestCurrentContact += () => me;
        OCConnectorHandler.RequestGetStatus += id => status.ContainsKey(id) ? status[id] : Client_Presence.Client_LoggedOut;
        // Only Alice has a note; every other id answers an empty string.
        OCConnectorHandler.RequestGetStatusNote += id => id == "1" ? "Working from home" : "";
        OCConnectorHandler.RequestOfficeReady += () => Console.WriteLine("IM client: Office is ready");
        OCConnectorHandler.RequestChat += id => Console.WriteLine("IM client: chat requested with contact id {0}", id);
        OCConnectorHandler.RequestAudio += id => Console.WriteLine("IM client: audio call requested with {0}", id);
        OCConnectorHandler.RequestVideo += id => Console.WriteLine("IM client: video call requested with {0}", id);
        OCConnectorHandler.RequestTrace += (lvl, msg) => Console.WriteLine("IM client: trace {0}: {1}", lvl, msg);

        // ##### Office #######################################################
        // Created as the COM class factory would create the registered class.
        var office = (IUCOfficeIntegration)Activator.CreateInstance(typeof(IMOfficeIntegration));
        Console.WriteLine("Office: authentication info {0}", office.GetAuthenticationInfo("14.0.0.0"));
        Console.WriteLine("Office: supported features {0}", office.GetSupportedFeatures("14.0.0.0"));
        var client = (IClient)office.GetInterface("14.0.0.0", OIInterface.ociClient);
        var automation = (IAutomation)office.GetInterface("14.0.0.0", OIInterface.ociClientAutomation);
        Console.WriteLine("Office: signed in as {0}, state {1}", client.Uri, client.State);

        foreach (Group group in client.ContactManager.Groups)
        {
            Console.WriteLine("Office: group {0}", group.Name);
            foreach (Contact contact in group)
            {
                // Availability follows the presence table. Alice (Client_Avaliable) prints
                // ucAvailabilityFree, Bob (Client_AtLunch) prints ucAvailabilityTemporarilyAway,
                // and Carol, who has no entry, prints ucAvailabilityOffline.
                Console.WriteLine("Office:   {0} <{1}> {2}",
                    contact.GetContactInformation(ContactInformationType.ucDisplayName),
                    contact.GetContactInformation(ContactInformationType.ucEmailAddress),
                    contact.GetContactInformation(ContactInformationType.ucPresenceAvailability));
                // Endpoints come back as an object array of ContactEndpoint. For Alice that is
                // +100 as a work phone, then +101 as a mobile phone.
                foreach (ContactEndpoint phone in (object[])contact.GetContactInformation(ContactInformationType.ucContactEndpoint))
                    Console.WriteLine("Office:     {0} {1}", phone.Type, phone.Uri);
            }
        }

        // Office's COM sinks are bound by name to the events that the classes raise.
        Contact alice = client.ContactManager.GetContactByUri("sip:alice@example.com");
        // The contact found by URI is the same instance that the groups enumerate, so the handler
        // attached below receives the changes raised for contact 1.
        ContactSubscription subscription = client.ContactManager.CreateSubscription();
        subscription.AddContact(alice);
        subscription.Subscribe(ContactSubscriptionRefreshRate.Realtime, new[] { ContactInformationType.ucPresenceAvailability });
        ((IMContact)alice).OnContactInformationChanged += (source, data) =>
            Console.WriteLine("Office: {0} changed {1}, availability now {2}", source.Uri,
                string.Join(", ", data.ChangedContactInformation),
                source.GetContactInformation(ContactInformationType.ucPresenceAvailability));
        ((IMOfficeIntegration)office).OnShuttingDown += () => Console.WriteLine("Office: the IM client is shutting down");

        // ##### Both ##########################################################
        status["1"] = Client_Presence.Client_Busy;
        // The dictionary is changed first because the library reads presence back through
        // RequestGetStatus. Client_Busy then maps to ucAvailabilityBusy, and Alice's handler
        // prints a change that includes availability.
        handler.SetStatusCall("1");
        // The participant URI is resolved to contact id 1, so the RequestChat handler prints that
        // id, not the URI.
        automation.StartConversation(AutomationModalities.amIm, new[] { "sip:alice@example.com" }, null, null);
        // Raises OnShuttingDown on the activated integration object, which prints the last Office
        // line.
        handler.ShutDown();
    }
}
