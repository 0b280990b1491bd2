/*
 * Holds the contact added to or removed from a group; the group fills it in before raising the
 * event.
 */
using Microsoft.Office.Uc;
using System.Runtime.InteropServices;

namespace OCConnector
{
    [Guid("5328630F-3B9F-49f8-B2A0-66C0697AED01")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class GroupMemberChangedEventDataImpl : GroupMemberChangedEventData, IGroupMemberChangedEventData
    {
        public virtual Contact Contact { get; set; }
    }
}
