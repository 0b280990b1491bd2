// Stand-in for Windows COM class registration (the framework's RegistrationServices), which Mono
// does not implement. Compiled into OCConnector only where the OS is not Windows, so that
// OCConnectorHandler's constructor and ShutDown run unchanged: it records the registered type with
// its context and connection flags, hands back a cookie distinct for each registration and drops
// the record again when that cookie is unregistered. There is no COM class-factory table here;
// whoever plays Office creates the registered class itself.
using System.Collections.Generic;

namespace System.Runtime.InteropServices
{
    internal class RegistrationServices
    {
        internal class Registration
        {
            public Type Type;
            public RegistrationClassContext ClassContext;
            public RegistrationConnectionType Flags;
        }

        internal static readonly Dictionary<int, Registration> Registrations = new Dictionary<int, Registration>();
        private static int _lastCookie;

        public int RegisterTypeForComClients(Type type, RegistrationClassContext classContext, RegistrationConnectionType flags)
        {
            lock (Registrations)
            {
                int cookie = ++_lastCookie;
                Registrations.Add(cookie, new Registration { Type = type, ClassContext = classContext, Flags = flags });
                return cookie;
            }
        }

        public void UnregisterTypeForComClients(int cookie)
        {
            lock (Registrations)
            {
                Registrations.Remove(cookie);
            }
        }
    }
}
