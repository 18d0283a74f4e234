// Stand-in for Minimod.Impersonator (Windows logon impersonation, a sign-in service with no
// counterpart on this platform): the code inside its using block runs as the current user.
using System;

namespace Minimod.Impersonator
{
    public class Impersonator : IDisposable
    {
        public Impersonator(string userName, string domainName, string password)
        {
        }

        public void Dispose()
        {
        }
    }
}
