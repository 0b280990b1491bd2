/*
 * Sets up both hosts for each test. The IM client's answers come from lists and dictionaries that
 * a test edits before it acts, and its outgoing requests, traces and Office-ready signals are
 * recorded for assertions. xUnit builds a new instance for every test, so the constructor attaches
 * a fresh set of handlers to OCConnectorHandler's static events and Dispose removes them. Because
 * those events are static, the assembly attribute turns off parallel runs so no two fixtures share
 * them at once.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Office.Uc;
using OCConnector;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OCConnector.Tests
{
    /// <summary>
    /// Plays the IM client (answers OCConnectorHandler's Request* events from a small address book)
    /// and Office (activates IMOfficeIntegration and asks it for the client). Dispose clears every
    /// static event of OCConnectorHandler, so no test sees another's handlers.
    /// </summary>
    public abstract class HostsFixture : IDisposable
    {
        protected readonly List<GroupEntry> Groups = new List<GroupEntry>
        {
            new GroupEntry { id = "g1", name = "Team" },
            new GroupEntry { id = "g2", name = "Friends" },
        };
        protected readonly List<ContactEntry> Contacts = new List<ContactEntry>
        {
            new ContactEntry { id = "1", groups = new List<string> { "g1" }, email = "alice@example.com", displayName = "Alice", busPhone = "+100", cellPhone = "+101" },
            new ContactEntry { id = "2", groups = new List<string> { "g1", "g2" }, email = "bob@example.com", displayName = "Bob" },
        };
        /// <summary>
        /// Empty by default, so every id reports Client_LoggedOut until a test sets an entry.
        /// </summary>
        protected readonly Dictionary<string, Client_Presence> Status = new Dictionary<string, Client_Presence>();
        protected readonly Dictionary<string, string> Notes = new Dictionary<string, string>();
        protected readonly List<string> Traces = new List<string>();
        protected readonly List<string> Requests = new List<string>();
        /// <summary>
        /// Counts RequestOfficeReady; the scenario tests expect 1 after connecting.
        /// </summary>
        protected int OfficeReady;

        protected readonly OCConnectorHandler Handler;
        protected readonly IUCOfficeIntegration Office;

        protected HostsFixture()
        {
            Handler = new OCConnectorHandler();
            OCConnectorHandler.RequestGroups += () => Groups;
            OCConnectorHandler.RequestAddrBook += () => Contacts;
            // A new ContactEntry is built on each request, so a test cannot change the current
            // contact through the fixture.
            OCConnectorHandler.RequestCurrentContact += () => new ContactEntry { id = "0", groups = new List<string>(), email = "me@example.com", displayName = "Me" };
            OCConnectorHandler.RequestGetStatus += id => Status.ContainsKey(id) ? Status[id] : Client_Presence.Client_LoggedOut;
            OCConnectorHandler.RequestGetStatusNote += id => Notes.ContainsKey(id) ? Notes[id] : "";
            OCConnectorHandler.RequestOfficeReady += () => OfficeReady++;
            OCConnectorHandler.RequestChat += id => Requests.Add("chat " + id);
            OCConnectorHandler.RequestAudio += id => Requests.Add("audio " + id);
            OCConnectorHandler.RequestVideo += id => Requests.Add("video " + id);
            OCConnectorHandler.RequestTrace += (lvl, msg) => Traces.Add(lvl + " " + msg);
            // Activated the way Office would create the class. No interface is requested yet;
            // tests that need the client call Connect.
            Office = (IUCOfficeIntegration)Activator.CreateInstance(typeof(IMOfficeIntegration));
        }

        protected IClient Connect()
        {
            return (IClient)Office.GetInterface("14.0.0.0", OIInterface.ociClient);
        }

        protected static Group GroupNamed(IClient client, string name)
        {
            foreach (Group g in client.ContactManager.Groups)
                if (g.Name == name)
                    return g;
            return null;
        }

        protected static List<string> Members(Group group)
        {
            var ids = new List<string>();
            // Each enumerated item is cast to IMContact, so a group that yields anything else
            // throws InvalidCastException here.
            foreach (IMContact c in group)
                ids.Add(c.Id);
            return ids;
        }

        public void Dispose()
        {
            // A field-like static event keeps its handlers in a private static field of its
            // delegate type. Setting each such field to null drops every handler the constructor
            // attached, and resets any other non-public static delegate field as well.
            foreach (FieldInfo f in typeof(OCConnectorHandler).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                if (typeof(Delegate).IsAssignableFrom(f.FieldType))
                    f.SetValue(null, null);
        }
    }
}
