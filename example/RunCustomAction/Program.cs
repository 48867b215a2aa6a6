/*
 * Acts as the host for one custom action. It loads the named assembly from the program's folder,
 * picks the first public static method of that name marked CustomAction, fills a new Session from
 * the PROPERTY=VALUE arguments and invokes the method with it. Exit code 2 means bad arguments or
 * no such action, 0 means the action returned, and 1 means it threw.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Deployment.WindowsInstaller;

namespace RunCustomAction
{
    /// <summary>
    /// Does the host's part for one custom action, as Windows Installer would: loads the assembly,
    /// gives the entry point a Session holding the given properties and prints its ActionResult.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("Usage: mono RunCustomAction.exe <custom action assembly file> <entry point> [PROPERTY=VALUE ...]");
                return 2;
            }

            // The path is resolved against the executable's folder, not the working directory.
            Assembly assembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, args[0]));
            MethodInfo entryPoint = assembly.GetTypes()
                .SelectMany(type => type.GetMethods(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(method => method.Name == args[1] && method.IsDefined(typeof(CustomActionAttribute), false));
            if (entryPoint == null)
            {
                Console.WriteLine("No custom action " + args[1] + " in " + args[0] + ".");
                return 2;
            }

            Session session = new Session();
            foreach (string property in args.Skip(2))
            {
                // Splits at the first '=', so "A=B=C" sets A to "B=C".
                int separator = property.IndexOf('=');
                session[property.Substring(0, separator)] = property.Substring(separator + 1);
            }

            try
            {
                Console.WriteLine("ActionResult: " + entryPoint.Invoke(null, new object[] { session }));
                return 0;
            }
            catch (TargetInvocationException ex)
            {
                Console.WriteLine(ex.InnerException.Message);
                return 1;
            }
        }
    }
}
