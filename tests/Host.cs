using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

// The registry and the message boxes belong to the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The machine around the custom actions: a fresh Mono registry for the run, packs registered
    /// in it, and an old pack's uninstaller.
    /// </summary>
    public static class Host
    {
        private const string PackKey = @"Tortavik Metrology\Orbit3 Support Pack for Windows";
        public static readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        public static readonly string Arguments = Path.Combine(Folder, "arguments");

        static Host()
        {
            // Read by Mono on the first registry call, so the keys never reach the machine's registry.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Folder, "registry"));
        }

        /// <summary>
        /// Empties SOFTWARE, then registers each version under the given view, each with its
        /// Installation Path ending in two backslashes.
        /// </summary>
        public static void Register(string view, params string[] versions)
        {
            Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE", false);
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Wow6432Node").Close();
            foreach (string version in versions)
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(view + @"\" + PackKey + @"\" + version))
                {
                    key.SetValue("Installation Path", Folder + @"\\");
                }
            }
        }

        /// <summary>
        /// Writes uninstall.sh, which records its arguments and, given a version, removes that
        /// version's key as a real uninstaller does. Mono keeps the keys that the actions leave open,
        /// so a version removed this way is not registered again in the same run.
        /// </summary>
        public static void WriteUninstaller(string removesVersion)
        {
            File.Delete(Arguments);
            string script = Path.Combine(Folder, "uninstall.sh");
            File.WriteAllText(script, "#!/bin/sh\necho \"$@\" > '" + Arguments + "'\n");
            if (removesVersion != null)
            {
                File.AppendAllText(script, "rm -r '" + Folder + "/registry/LocalMachine/software/wow6432node/" + PackKey.Replace('\\', '/').ToLowerInvariant() + "/" + removesVersion + "'\n");
            }
            Process.Start("chmod", "+x " + script).WaitForExit();
        }
    }

    /// <summary>
    /// Answers message boxes from a background thread: the given buttons in turn, then the first
    /// button of any further box. Keeps each box's text.
    /// </summary>
    public sealed class User : IDisposable
    {
        public readonly List<string> Messages = new List<string>();
        private readonly HashSet<Form> answered = new HashSet<Form>();
        private readonly Thread thread;
        private volatile bool stopped;

        public User(params string[] answers)
        {
            this.thread = new Thread(() => this.Answer(answers)) { IsBackground = true };
            this.thread.Start();
        }

        private void Answer(string[] answers)
        {
            while (!this.stopped)
            {
                Thread.Sleep(50);
                Form[] forms;
                try
                {
                    forms = Application.OpenForms.Cast<Form>().ToArray();
                }
                catch (InvalidOperationException)
                {
                    continue;
                }
                // Mono's message box is a Form of its own type, with a Button for each answer.
                foreach (Form box in forms.Where(form => form.GetType().Name == "MessageBoxForm" && !this.answered.Contains(form)))
                {
                    Button[] buttons = box.Controls.OfType<Button>().ToArray();
                    int index = this.Messages.Count;
                    Button button = index < answers.Length ? buttons.Single(b => b.Text == answers[index]) : buttons[0];
                    this.Messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    this.answered.Add(box);
                    box.Invoke(new Action(button.PerformClick));
                }
            }
        }

        public void Dispose()
        {
            this.stopped = true;
            this.thread.Join();
        }
    }
}
