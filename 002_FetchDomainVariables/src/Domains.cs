/*
 * Resolves fixed security identifiers to account names; each getter builds a SecurityIdentifier
 * and translates it to an NTAccount in DOMAIN\name form.
 */
using System.Security.Principal;

namespace FetchDomainVariables
{
    public static class Domains
    {
        public static string Administrators
        {
            get
            {
                SecurityIdentifier sIdentifier = new SecurityIdentifier("S-1-5-32-544");
                // Translate throws IdentityNotMappedException when the SID has no account on this
                // machine.
                return sIdentifier.Translate(typeof(NTAccount)).ToString();
            }
        }

        public static string Users
        {
            get
            {
                SecurityIdentifier sIdentifier = new SecurityIdentifier("S-1-5-32-545");
                return sIdentifier.Translate(typeof(NTAccount)).ToString();
            }
        }
    }
}
