/*
 * Runs both domain actions on an empty Session. It checks that the names they store in
 * _administrators and _users resolve to the well-known SIDs of the built-in Administrators and
 * Users groups, so any account name that maps to those groups passes.
 */
using System.Security.Principal;
using FetchDomainVariables;
using Microsoft.Deployment.WindowsInstaller;
using Xunit;

namespace Tests
{
    public class FetchDomainVariablesTests
    {
        [Fact]
        public void DomainActionsSetTheBuiltInGroupNames()
        {
            Session session = new Session();
            Assert.Equal(ActionResult.Success, CustomActions.Get_AdministratorsDomain(session));
            Assert.Equal(ActionResult.Success, CustomActions.Get_UsersDomain(session));
            Assert.Equal("S-1-5-32-544", new NTAccount(session["_administrators"]).Translate(typeof(SecurityIdentifier)).Value);
            Assert.Equal("S-1-5-32-545", new NTAccount(session["_users"]).Translate(typeof(SecurityIdentifier)).Value);
        }
    }
}
