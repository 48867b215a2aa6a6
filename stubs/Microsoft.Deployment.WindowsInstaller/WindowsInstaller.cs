// Stand-in for Windows Installer's custom-action interface (the Microsoft.Deployment.WindowsInstaller
// assembly). The real Session reads and writes the properties of a running install through msi.dll,
// and Windows Installer is not on these machines, so this one keeps the property table itself and
// writes its log to standard output. It holds only the members that the custom actions call.
using System;
using System.Collections.Generic;

namespace Microsoft.Deployment.WindowsInstaller
{
    public enum ActionResult
    {
        Success,
        UserExit,
        Failure,
        NotExecuted
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CustomActionAttribute : Attribute
    {
    }

    public class InstallerException : Exception
    {
        public InstallerException(string message) : base(message)
        {
        }
    }

    public class Session
    {
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        /// <summary>
        /// A property never set reads as "", as in Windows Installer. A set is written to the log.
        /// </summary>
        public string this[string property]
        {
            get
            {
                string value;
                return this.properties.TryGetValue(property, out value) ? value : "";
            }
            set
            {
                this.properties[property] = value;
                this.Log("Property " + property + " = " + value);
            }
        }

        public void Log(string msg)
        {
            Console.WriteLine(msg);
        }
    }
}
