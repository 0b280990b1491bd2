/*
 * Holds the new name of a renamed group; the group fills it in before raising its name-changed
 * event.
 */
using Microsoft.Office.Uc;
using System.Runtime.InteropServices;

namespace OCConnector
{
    [Guid("35D6AE2B-7581-4e24-9210-9BA8D9A23A90")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class GroupNameChangedEventDataImpl : GroupNameChangedEventData, IGroupNameChangedEventData
    {
        public virtual string NewName { get; set; }
    }
}
