namespace OCConnector
{
    using System.Runtime.InteropServices;
    using Microsoft.Office.Uc;

    /// <summary>
    /// Payload for contact added and removed events, carrying the affected contact.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None),
    Guid("5328630F-3B9F-49f8-B2A0-66C0697AED01"),
    ComVisible(true)]
    public class GroupMemberChangedEventDataImpl : GroupMemberChangedEventData, IGroupMemberChangedEventData
    {
        // Properties
        public virtual Contact Contact { get; set; }
    }
}
