namespace OCConnector
{
    using System.Runtime.InteropServices;
    using Microsoft.Office.Uc;

    /// <summary>
    /// Payload for the group rename event, carrying the new name.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None),
    Guid("35D6AE2B-7581-4e24-9210-9BA8D9A23A90"),
    ComVisible(true)]
    public class GroupNameChangedEventDataImpl : GroupNameChangedEventData, IGroupNameChangedEventData
    {
        // Properties
        public virtual string NewName { get; set; }
    }
}
