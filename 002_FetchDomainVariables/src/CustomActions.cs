/*
 * Provides two Windows Installer custom actions that copy account names computed by Domains into
 * the installer properties _administrators and _users, so later steps can read them.
 */
using Microsoft.Deployment.WindowsInstaller;

namespace FetchDomainVariables
{
    public class CustomActions
    {
        [CustomAction]
        public static ActionResult Get_AdministratorsDomain(Session session)
        {
            session["_administrators"] = Domains.Administrators;
            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult Get_UsersDomain(Session session)
        {
            session["_users"] = Domains.Users;
            return ActionResult.Success;
        }
    }
}
