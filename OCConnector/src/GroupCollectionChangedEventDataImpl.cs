/*
 * Event data for group-added and group-removed notifications; it carries only the affected group,
 * set just before the event is raised.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Office.Uc;

namespace OCConnector
{
    [ComVisible(true)]
    [Guid("30963A8C-6209-441a-B8E1-771F899A1999")]
    [ClassInterface(ClassInterfaceType.None)]
    public class GroupCollectionChangedEventDataImpl : GroupCollectionChangedEventData, IGroupCollectionChangedEventData
    {
        public virtual Group Group { get; set; }
    }
}
