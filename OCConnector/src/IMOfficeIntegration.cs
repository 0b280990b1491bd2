/*
 * Adds a parameterless OnShuttingDown event, hiding the base event of that name and exposed
 * through _IUCOfficeIntegrationEvents, plus callShutDown, which raises it only when subscribers
 * exist.
 */
namespace OCConnector
{
    using System;
    using Microsoft.Office.Uc;
    using System.Runtime.InteropServices;

    [ClassInterface(ClassInterfaceType.None),
    Guid("2C82221E-810B-4ca6-A622-9E73392388AD"),
    ComSourceInterfaces(typeof(_IUCOfficeIntegrationEvents)),
    ComVisible(true)]
    public class IMOfficeIntegration : IMOfficeIntegrationImpl
    {
        public delegate void OnShuttingDownDel();
        public event OnShuttingDownDel OnShuttingDown;

        public void callShutDown()
        {
            if (OnShuttingDown != null)
            {
                OnShuttingDown();
            }
        }
    }
}
