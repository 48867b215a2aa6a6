/*
 * Windows Installer custom actions that find an earlier install of the support pack in the
 * registry and ask the user to confirm replacing it. They run that install's uninstaller silently
 * behind a progress window, and write a phantom registry file plus a hidden uninstall batch file.
 * Detection goes through two registry readers that share one lookup: exactly one version subkey
 * under the product key, whose "Installation Path" value gives the uninstaller directory. Versions
 * are compared component by component as dotted numbers, with the boundary read from the
 * ProductVersion_FirstAIVersion property. Each public action returns an ActionResult, and each
 * _WithException twin calls it and throws InstallerException for any result other than Success.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Linq;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;
using HandleOlderOrbitSupportPack;

namespace HandleOlderOrbitSupportPackCA
{
    /// <summary>
    /// Holds only static members; the only state shared between actions is the directory
    /// HandlePhantomRegistry stores in PhantomRegistry.
    /// </summary>
    public class CustomActions
    {
        #region Methods

        /// <summary>
        /// Reports a registered version strictly below MaximumVersionNumber. It is true only when
        /// the product key has exactly one version subkey, that name compares below the maximum,
        /// and its "Installation Path" value exists. Both ref outputs are reset to null first, so
        /// callers see null whenever false is returned. Two or more version subkeys throw
        /// regardless of their versions, while zero subkeys or one subkey at or above the maximum
        /// just give false.
        /// </summary>
        private static bool FoundOldOrbitSupportPack(string MaximumVersionNumber, ref string UninstallerDirectory, ref string DetectedVersionNumber)
        {
            bool result = false;
            UninstallerDirectory = null;
            DetectedVersionNumber = null;
            RegistryKey SoftwareRK = null;
            RegistryKey OSPWRK = null;

            // A null SOFTWARE key leaves OSPWRK null, so the method returns false.
            SoftwareRK = Registry.LocalMachine.OpenSubKey(@"SOFTWARE");
            if (SoftwareRK != null)
            {
                try
                {
                    // OpenSubKey returns null for a missing key, so a missing link in this chain
                    // surfaces as a NullReferenceException on the next call; the catch then
                    // retries the path without Wow6432Node.
                    OSPWRK = SoftwareRK.OpenSubKey(@"Wow6432Node").OpenSubKey("Tortavik Metrology").OpenSubKey("Orbit3 Support Pack for Windows");
                }
                catch
                {
                    try
                    {
                        OSPWRK = SoftwareRK.OpenSubKey("Tortavik Metrology").OpenSubKey("Orbit3 Support Pack for Windows");
                    }
                    catch
                    {
                        // Neither branch holds the product key, so the method treats it as not
                        // installed.
                        OSPWRK = null;
                    }
                }
            }

            if (OSPWRK != null)
            {
                string[] VersionRKNames = OSPWRK.GetSubKeyNames();
                if (VersionRKNames != null)
                {
                    // The short-circuit keeps the version comparison from running unless exactly
                    // one subkey exists.
                    if (VersionRKNames.Count() == 1 && CurrentVersionIsLessThanMaximumVersion(VersionRKNames[0], MaximumVersionNumber))
                    {
                        object InstallationPathValue = OSPWRK.OpenSubKey(OSPWRK.GetSubKeyNames()[0]).GetValue("Installation Path");
                        // A missing Installation Path value leaves the result false even though a
                        // version key was found.
                        if (InstallationPathValue != null)
                        {
                            UninstallerDirectory = (string)InstallationPathValue ?? "";
                            // Strips every trailing backslash, then appends exactly one:
                            // "C:\Pack\\" trims 2 characters to "C:\Pack" and becomes "C:\Pack\",
                            // while "C:\Pack" just gets one added.
                            int DirectoryTrimLength = 0;
                            for (; UninstallerDirectory.Count() > 0 && UninstallerDirectory[UninstallerDirectory.Count() - 1 - DirectoryTrimLength] == '\\'; ++DirectoryTrimLength)
                            {
                                ;
                            }
                            UninstallerDirectory = UninstallerDirectory.Substring(0, UninstallerDirectory.Count() - DirectoryTrimLength);
                            UninstallerDirectory += "\\";
                            // The subkey name itself is the version string that callers show and
                            // compare.
                            DetectedVersionNumber = VersionRKNames[0];

                            result = true;
                        }
                    }
                    else if (VersionRKNames.Count() > 1)
                    {
                        // Several version subkeys are an error rather than a choice between them;
                        // every caller catches this except ConfirmOSPWIsRemoved.
                        throw new Exception(ExceptionMessages.TooManyOSPWVersionRegistryKeys);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Same lookup as FoundOldOrbitSupportPack without the version bound: true for any single
        /// registered version with an "Installation Path" value, false for none, and an exception
        /// for several.
        /// </summary>
        private static bool FoundOrbitSupportPack(ref string UninstallerDirectory, ref string DetectedVersionNumber)
        {
            bool result = false;
            UninstallerDirectory = null;
            DetectedVersionNumber = null;
            RegistryKey SoftwareRK = null;
            RegistryKey OSPWRK = null;

            SoftwareRK = Registry.LocalMachine.OpenSubKey(@"SOFTWARE");
            if (SoftwareRK != null)
            {
                try
                {
                    OSPWRK = SoftwareRK.OpenSubKey(@"Wow6432Node").OpenSubKey("Tortavik Metrology").OpenSubKey("Orbit3 Support Pack for Windows");
                }
                catch
                {
                    try
                    {
                        OSPWRK = SoftwareRK.OpenSubKey("Tortavik Metrology").OpenSubKey("Orbit3 Support Pack for Windows");
                    }
                    catch
                    {
                        OSPWRK = null;
                    }
                }
            }

            if (OSPWRK != null)
            {
                string[] VersionRKNames = OSPWRK.GetSubKeyNames();
                if (VersionRKNames != null)
                {
                    if (VersionRKNames.Count() == 1)
                    {
                        object InstallationPathValue = OSPWRK.OpenSubKey(OSPWRK.GetSubKeyNames()[0]).GetValue("Installation Path");
                        if (InstallationPathValue != null)
                        {
                            // Same trailing-backslash normalisation as in
                            // FoundOldOrbitSupportPack, leaving exactly one separator at the end.
                            UninstallerDirectory = (string)InstallationPathValue ?? "";
                            int DirectoryTrimLength = 0;
                            for (; UninstallerDirectory.Count() > 0 && UninstallerDirectory[UninstallerDirectory.Count() - 1 - DirectoryTrimLength] == '\\'; ++DirectoryTrimLength)
                            {
                                ;
                            }
                            UninstallerDirectory = UninstallerDirectory.Substring(0, UninstallerDirectory.Count() - DirectoryTrimLength);
                            UninstallerDirectory += "\\";
                            DetectedVersionNumber = VersionRKNames[0];

                            result = true;
                        }
                    }
                    else if (VersionRKNames.Count() > 1)
                    {
                        throw new Exception(ExceptionMessages.TooManyOSPWVersionRegistryKeys);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Walks both versions over the shorter length and returns true at the first component
        /// where the current one is smaller, false at the first where it is larger. An equal common
        /// prefix gives false, so "1.2" against "1.2.7" is not less. Example: "1.3.5" against
        /// "1.4": 1 equals 1, then 3 &lt; 4 gives true.
        /// </summary>
        private static bool CurrentVersionIsLessThanMaximumVersion(string CurrentVersionNumber, string MaximumVersionNumber)
        {
            bool result = false;

            string[] CurrentStrings = CurrentVersionNumber.Split('.');
            int[] CurrentVersion = new int[CurrentStrings.Count()];
            for (int i = 0; i < CurrentVersion.Count(); i++)
            {
                try
                {
                    // int.Parse throws on empty or non-numeric text, so "1..2" or "5b" parts count
                    // as 0.
                    CurrentVersion[i] = int.Parse(CurrentStrings[i]);
                }
                catch
                {
                    CurrentVersion[i] = 0;
                }
            }

            string[] MaximumStrings = MaximumVersionNumber.Split('.');
            int[] MaximumVersion = new int[MaximumStrings.Count()];
            for (int i = 0; i < MaximumVersion.Count(); i++)
            {
                try
                {
                    MaximumVersion[i] = int.Parse(MaximumStrings[i]);
                }
                catch
                {
                    MaximumVersion[i] = 0;
                }
            }

            for (int i = 0; i < CurrentVersion.Count() && i < MaximumVersion.Count(); i++)
            {
                if (CurrentVersion[i] > MaximumVersion[i])
                {
                    break;
                }
                else if (CurrentVersion[i] < MaximumVersion[i])
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Asks OK/Cancel before replacing CurrentVersionNumber with NewVersionNumber. The
        /// comparison below passes them in reverse order, so a new version below the installed one
        /// adds a downgrade warning and the exclamation icon. Example: installed "2.1", new "2.0":
        /// 2 equals 2, then 0 &lt; 1, so the warning is shown.
        /// </summary>
        private static DialogResult ConfirmOSPWReplaceDialog(string CurrentVersionNumber, string NewVersionNumber)
        {
            DialogResult result = DialogResult.None;

            Application.EnableVisualStyles();
            MessageBoxIcon Icon = MessageBoxIcon.Asterisk;
            string Message = "Installation of Orbit3 Support Pack for Windows v" + NewVersionNumber + ".\nInstaller will remove v" + CurrentVersionNumber + ".";
            if (CurrentVersionIsLessThanMaximumVersion(NewVersionNumber, CurrentVersionNumber))
            {
                Icon = MessageBoxIcon.Exclamation;
                Message += "\n\nWARNING!!!\nDowngrading may be incompatible with some applications using this library.";
            }
            Message += "\n\nClick OK to continue...";

            // A fresh TopMost form as owner keeps the message box above other windows during
            // setup; the clicked button is returned unchanged.
            result = MessageBox.Show(new Form { TopMost = true }, Message, string.Empty, MessageBoxButtons.OKCancel, Icon);

            return result;
        }

        /// <summary>
        /// OK/Cancel prompt used when no version is registered; it returns the clicked button
        /// without interpreting it.
        /// </summary>
        private static DialogResult ConfirmOSPWFreshInstallDialog(string NewVersionNumber)
        {
            DialogResult result = DialogResult.None;

            Application.EnableVisualStyles();
            MessageBoxIcon Icon = MessageBoxIcon.Asterisk;
            string Message = "Installation of Orbit3 Support Pack for Windows v" + NewVersionNumber + ".\n\nClick OK to continue...";

            result = MessageBox.Show(new Form { TopMost = true }, Message, string.Empty, MessageBoxButtons.OKCancel, Icon);

            return result;
        }

        /// <summary>
        /// Removes an older registered version before installation continues, using session
        /// properties for the version bound, the uninstaller file name and the version being
        /// installed. Returns Success when nothing older is found, after an uninstall the registry
        /// confirms, or on Ignore. Returns NotExecuted when the user cancels the confirmation, and
        /// Failure on Abort or on an exception escaping the inner handlers.
        /// </summary>
        [CustomAction]
        public static ActionResult HandleOlderSupportPack(Session session)
        {
            session.Log("Checking for older Orbit3 Support Pack for Windows versions");

            ActionResult result = ActionResult.Success;

            string UninstallerDirectoryOfPreviousVersion = null;
            string VersionNumberOfPreviousVersion = null;

            // Versions compared below this value count as older; equal or higher ones are left
            // alone here.
            string MaximumVersionNumber = session["ProductVersion_FirstAIVersion"];
            string UninstallerFileNameExt = session["UninstallerFileNameExt"];
            string CurrentVersion = session["ProductVersion"];

            try
            {
                if (FoundOldOrbitSupportPack(MaximumVersionNumber, ref UninstallerDirectoryOfPreviousVersion, ref VersionNumberOfPreviousVersion))
                {
                    Process ApplicationWaitForUninstaller;
                    // RepeatTillSuccess drives Retry, and MessageBoxShown limits the confirmation
                    // to the first pass, so a retry relaunches the uninstaller without asking
                    // again.
                    bool RepeatTillSuccess = true;
                    bool MessageBoxShown = false;
                    bool CanceledProcess = false;

                    while (RepeatTillSuccess)
                    {
                        if (!MessageBoxShown)
                        {
                            // Only Cancel stops here; OK or any other result proceeds to the
                            // uninstall.
                            switch (ConfirmOSPWReplaceDialog(VersionNumberOfPreviousVersion, CurrentVersion))
                            {
                                case DialogResult.Cancel:
                                    CanceledProcess = true;
                                    break;
                                default:
                                    break;
                            }
                            MessageBoxShown = true;

                            if (CanceledProcess)
                            {
                                result = ActionResult.NotExecuted;
                                // This break leaves the while loop, skipping the uninstall
                                // entirely.
                                break;
                            }
                        }

                        ProcessStartInfo ProcessStartInfo;

                        // Slot 0 holds a failure to run the uninstaller, slot 1 a failure of the
                        // follow-up registry check; both are reported together in one prompt.
                        Exception[] Exceptions = new Exception[2];

                        try
                        {
                            // Runs the previous version's uninstaller from its registered
                            // directory with the "/mode silent" argument.
                            ProcessStartInfo = new ProcessStartInfo { FileName = Path.Combine(UninstallerDirectoryOfPreviousVersion, UninstallerFileNameExt), Arguments = "/mode silent" };

                            Application.EnableVisualStyles();
                            // AllowToClose false makes the form cancel every close request until
                            // this code sets it back, so the user cannot dismiss it mid-uninstall.
                            FormInstallJammerUI shellForm = new FormInstallJammerUI { TopMost = true, Text = "Uninstalling OSPW", AllowToClose = false, StartPosition = FormStartPosition.CenterScreen };
                            shellForm.label.Text = "Uninstalling OSPW v" + VersionNumberOfPreviousVersion + @", please wait...";
                            ManualResetEvent shellShown = new ManualResetEvent(false);
                            // Subscribed before ShowDialog starts on the other thread, so the
                            // Shown event cannot fire unobserved.
                            shellForm.Shown += (sender, e) => shellShown.Set();
                            ApplicationWaitForUninstaller = Process.Start(ProcessStartInfo);
                            // ShowDialog runs its own message loop on a separate thread, leaving
                            // this thread free to block on the uninstaller.
                            Thread shellThread = new Thread(() => shellForm.ShowDialog());
                            shellThread.Start();

                            // Blocks until the uninstaller exits; its exit code is not inspected,
                            // because the registry re-check below decides the outcome.
                            ApplicationWaitForUninstaller.WaitForExit();
                            ApplicationWaitForUninstaller.Dispose();
                            // A quick uninstaller can exit before the form is shown, and Invoke throws
                            // until the form has a handle.
                            shellShown.WaitOne();
                            shellShown.Close();

                            // Invoke runs on the thread that owns the form; the bar switches from
                            // marquee to a full continuous bar to show completion.
                            shellForm.Invoke(new Action(() =>
                            {
                                shellForm.progressBar.Style = ProgressBarStyle.Continuous;
                                shellForm.progressBar.Value = shellForm.progressBar.Maximum;
                            }));

                            // Keeps the completed bar visible for one second before closing.
                            Thread.Sleep(1000);

                            shellForm.Invoke(new Action(() =>
                            {
                                // AllowToClose must be reset before Close, otherwise the
                                // FormClosing handler cancels it and ShowDialog never returns.
                                shellForm.AllowToClose = true;
                                shellForm.Close();
                            }));

                            // Set before the registry re-check, which can still turn this pass
                            // into a prompt.
                            result = ActionResult.Success;
                            RepeatTillSuccess = false;
                        }
                        catch (Exception ex)
                        {
                            Exceptions[0] = ex;
                        }

                        try
                        {
                            // Checks the registry again whether or not the uninstall step threw,
                            // and a still-registered older version becomes an exception in slot 1.
                            // This call also overwrites the directory and version that a retry
                            // will use.
                            if (FoundOldOrbitSupportPack(MaximumVersionNumber, ref UninstallerDirectoryOfPreviousVersion, ref VersionNumberOfPreviousVersion))
                            {
                                throw new InstallerException("Failed to uninstall Orbit3 Support Pack for Windows v" + VersionNumberOfPreviousVersion);
                            }
                        }
                        catch (Exception ex)
                        {
                            Exceptions[1] = ex;
                        }

                        if (Exceptions[0] != null || Exceptions[1] != null)
                        {
                            // Joins the two messages with a newline when both slots are filled,
                            // then appends the legend for the three buttons.
                            string Message = "";
                            if (Exceptions[0] != null)
                            {
                                Message += Exceptions[0].Message;
                            }

                            if (Exceptions[1] != null)
                            {
                                if (Exceptions[0] != null)
                                {
                                    Message += "\n";
                                }

                                Message += Exceptions[1].Message;
                            }

                            Message += "\n\n" +
                                "  Abort - fail and stop current installation\n" +
                                "  Retry - relaunch uninstaller to try again\n" +
                                "  Ignore - continue with current installation\n\n" +
                                "Note: Continuing installation may cause registry errors, use this only as last resort.";

                            // Abort ends with Failure, Retry loops back to relaunch the
                            // uninstaller, and Ignore continues with Success; any other result
                            // leaves the loop flags as they were.
                            switch (MessageBox.Show(new Form { TopMost = true }, Message, string.Empty, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Exclamation))
                            {
                                case DialogResult.Abort:
                                    result = ActionResult.Failure;
                                    RepeatTillSuccess = false;
                                    break;
                                case DialogResult.Retry:
                                    result = ActionResult.NotExecuted;
                                    RepeatTillSuccess = true;
                                    break;
                                case DialogResult.Ignore:
                                    result = ActionResult.Success;
                                    RepeatTillSuccess = false;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the first registry lookup, such as several version keys, or from the
                // confirmation dialog land here and fail the action.
                Application.EnableVisualStyles();
                MessageBox.Show(new Form { TopMost = true }, ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                result = ActionResult.Failure;
            }

            return result;
        }

        /// <summary>
        /// Throws OSPWStillExists for any non-Success result, including a cancelled confirmation as
        /// well as Abort.
        /// </summary>
        [CustomAction]
        public static ActionResult HandleOlderSupportPack_WithException(Session session)
        {
            ActionResult result = HandleOlderSupportPack(session);
            if (result != ActionResult.Success)
            {
                throw new InstallerException(ExceptionMessages.OSPWStillExists);
            }
            return ActionResult.Success;
        }

        /// <summary>
        /// Writes the phantom registry file with the directory from APPDIR, creating its hidden
        /// directory and hidden parent on first use. It then replaces a hidden uninstall batch file
        /// in APPDIR that calls msiexec /x with this product's ProductCode. Any exception offers
        /// Abort (Failure), Retry (rerun every step) or Ignore (Success).
        /// </summary>
        [CustomAction]
        public static ActionResult HandlePhantomRegistry(Session session)
        {
            session.Log("Configuring or Creating phantom registry");

            ActionResult result = ActionResult.NotExecuted;

            Application.EnableVisualStyles();

            if (session != null)
            {
                // Must be set before RegistryContent is read, since that text embeds this
                // directory.
                PhantomRegistry.OSPW_InstallationDirectory = session["APPDIR"];
            }
            else
            {
                MessageBox.Show(new Form { TopMost = true }, "Session is null!", string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return ActionResult.Failure;
            }

            bool RetryExecution = true;
            while (RetryExecution == true)
            {
                try
                {
                    if (!Directory.Exists(PhantomRegistry.RegistryDirectory))
                    {
                        DirectoryInfo DirectoryInfo = Directory.CreateDirectory(PhantomRegistry.RegistryDirectory);
                        DirectoryInfo.Attributes |= FileAttributes.Hidden;
                        // Combining with "..\" resolves to the parent folder, which is hidden as
                        // well.
                        DirectoryInfo ParentDirectoryInfo = new DirectoryInfo(Path.Combine(PhantomRegistry.RegistryDirectory, @"..\"));
                        ParentDirectoryInfo.Attributes |= FileAttributes.Hidden;
                    }

                    if (!File.Exists(PhantomRegistry.RegistryFilePathNameExt))
                    {
                        // Ensures the file exists; WriteAllText then replaces any earlier content
                        // with the current text.
                        FileStream FileStream = File.Create(PhantomRegistry.RegistryFilePathNameExt);
                        FileStream.Flush();
                        FileStream.Close();
                    }

                    File.WriteAllText(PhantomRegistry.RegistryFilePathNameExt, PhantomRegistry.RegistryContent);

                    // Success is recorded before the batch-file steps; if they throw, the prompt
                    // decides the final result, and Retry repeats the registry write too.
                    result = ActionResult.Success;
                    RetryExecution = false;

                    string UninstallerFilePathNameExtForPhantomRegistry = Path.Combine(session["APPDIR"], PhantomRegistry.UninstallerNameExt);
                    if (File.Exists(UninstallerFilePathNameExtForPhantomRegistry))
                    {
                        // Any earlier batch file is deleted and recreated, so its content is
                        // always rewritten.
                        File.Delete(UninstallerFilePathNameExtForPhantomRegistry);
                    }
                    FileStream UninstallerFileStream = File.Create(UninstallerFilePathNameExtForPhantomRegistry);
                    UninstallerFileStream.Flush();
                    UninstallerFileStream.Close();
                    // The script calls msiexec.exe from SystemFolder with /x and the ProductCode,
                    // then ends with "EXIT /b 0" so it reports exit code 0.
                    File.WriteAllText(UninstallerFilePathNameExtForPhantomRegistry, "call " + Path.Combine(session["SystemFolder"], "msiexec.exe") + " /x " + session["ProductCode"] + "\nEXIT /b 0");
                    FileInfo UninstallerFileInfo = new FileInfo(UninstallerFilePathNameExtForPhantomRegistry);
                    UninstallerFileInfo.Attributes |= FileAttributes.Hidden;
                }
                catch (Exception ex)
                {
                    switch (MessageBox.Show(new Form { TopMost = true }, ex.Message + "\n\n" +
                    "  Abort - fail and stop current installation\n" +
                    "  Retry - retry updating phantom registry\n" +
                    "  Ignore - continue with current installation\n\n" +
                    "Note: Phantom registry is used for making older Orbit3 Support Pack for Windows installers compatible, if phantom registry is not created older installers will overwrite existing program files without prompting.",
                    string.Empty, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Exclamation))
                    {
                        case DialogResult.Retry:
                            result = ActionResult.NotExecuted;
                            RetryExecution = true;
                            break;
                        case DialogResult.Abort:
                            result = ActionResult.Failure;
                            RetryExecution = false;
                            break;
                        case DialogResult.Ignore:
                            result = ActionResult.Success;
                            RetryExecution = false;
                            break;
                        default:
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Throws FailedToUpdatePhantomRegistry whenever HandlePhantomRegistry does not return
        /// Success, as after Abort or a null session.
        /// </summary>
        [CustomAction]
        public static ActionResult HandlePhantomRegistry_WithException(Session session)
        {
            ActionResult result = HandlePhantomRegistry(session);
            if (result != ActionResult.Success)
            {
                throw new InstallerException(ExceptionMessages.FailedToUpdatePhantomRegistry);
            }
            return result;
        }

        /// <summary>
        /// Prompts before replacing a registered version that is not below the
        /// ProductVersion_FirstAIVersion bound. Returns Success on OK, when nothing is registered,
        /// or when the registered version is older. Returns Failure on Cancel or on any lookup
        /// error, which is also shown in a message box.
        /// </summary>
        [CustomAction]
        public static ActionResult ConfirmOSPWRemoval(Session session)
        {
            ActionResult result = ActionResult.NotExecuted;

            string UninstallerDirectoryOfCurrentVersion = null;
            string VersionNumberOfCurrentVersion = null;

            string UninstallerDirectoryOfPreviousVersion = null;
            string VersionNumberOfPreviousVersion = null;

            string CurrentVersion = session["ProductVersion"];
            string MaximumVersionNumber = session["ProductVersion_FirstAIVersion"];

            try
            {
                // The second lookup acts only as a filter and its ref outputs are never read.
                // Example: bound "2.0", registered "2.3.1": 2 equals 2, then 3 > 0, so it is not
                // older and the prompt appears.
                if (FoundOrbitSupportPack(ref UninstallerDirectoryOfCurrentVersion, ref VersionNumberOfCurrentVersion) && !FoundOldOrbitSupportPack(MaximumVersionNumber, ref UninstallerDirectoryOfPreviousVersion, ref VersionNumberOfPreviousVersion))
                {
                    switch (ConfirmOSPWReplaceDialog(VersionNumberOfCurrentVersion, CurrentVersion))
                    {
                        case DialogResult.OK:
                            result = ActionResult.Success;
                            break;
                        case DialogResult.Cancel:
                            result = ActionResult.Failure;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    result = ActionResult.Success;
                }
            }
            catch (Exception ex)
            {
                Application.EnableVisualStyles();
                MessageBox.Show(new Form { TopMost = true }, ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                result = ActionResult.Failure;
            }

            return result;
        }

        /// <summary>
        /// Throws UserCancelledInstallation for any non-Success result, which covers lookup errors
        /// as well as Cancel.
        /// </summary>
        [CustomAction]
        public static ActionResult ConfirmOSPWRemoval_WithException(Session session)
        {
            ActionResult result = ConfirmOSPWRemoval(session);
            if (result != ActionResult.Success)
            {
                throw new InstallerException(ExceptionMessages.UserCancelledInstallation);
            }
            return result;
        }

        /// <summary>
        /// Returns Failure while a version at or above the bound is still registered, and Success
        /// otherwise. It has no catch, so a lookup exception from several version keys reaches the
        /// caller.
        /// </summary>
        [CustomAction]
        public static ActionResult ConfirmOSPWIsRemoved(Session session)
        {
            ActionResult result = ActionResult.NotExecuted;

            string UninstallerDirectoryOfCurrentVersion = null;
            string VersionNumberOfCurrentVersion = null;

            string UninstallerDirectoryOfPreviousVersion = null;
            string VersionNumberOfPreviousVersion = null;
            string MaximumPrecedingProductVersion = session["ProductVersion_FirstAIVersion"];

            if (FoundOrbitSupportPack(ref UninstallerDirectoryOfCurrentVersion, ref VersionNumberOfCurrentVersion) && !FoundOldOrbitSupportPack(MaximumPrecedingProductVersion, ref UninstallerDirectoryOfPreviousVersion, ref VersionNumberOfPreviousVersion))
            {
                result = ActionResult.Failure;
            }
            else
            {
                result = ActionResult.Success;
            }

            return result;
        }

        /// <summary>
        /// Throws OSPWStillExists when ConfirmOSPWIsRemoved reports Failure.
        /// </summary>
        [CustomAction]
        public static ActionResult ConfirmOSPWIsRemoved_WithException(Session session)
        {
            ActionResult result = ConfirmOSPWIsRemoved(session);
            if (result != ActionResult.Success)
            {
                throw new InstallerException(ExceptionMessages.OSPWStillExists);
            }
            return result;
        }

        /// <summary>
        /// Asks for confirmation only when no version is registered, including a single version
        /// with no Installation Path value. Cancel returns UserExit, while a registered version
        /// skips the prompt with Success.
        /// </summary>
        [CustomAction]
        public static ActionResult ConfirmFreshInstall(Session session)
        {
            string UninstallerDirectoryOfCurrentVersion = null;
            string VersionNumberOfCurrentVersion = null;
            string CurrentVersion = session["ProductVersion"];
            ActionResult result = ActionResult.NotExecuted;

            try
            {
                if (!FoundOrbitSupportPack(ref UninstallerDirectoryOfCurrentVersion, ref VersionNumberOfCurrentVersion))
                {
                    switch (ConfirmOSPWFreshInstallDialog(CurrentVersion))
                    {
                        case DialogResult.OK:
                            result = ActionResult.Success;
                            break;
                        case DialogResult.Cancel:
                            result = ActionResult.UserExit;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    result = ActionResult.Success;
                }
            }
            catch (Exception ex)
            {
                Application.EnableVisualStyles();
                MessageBox.Show(new Form { TopMost = true }, ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                result = ActionResult.Failure;
            }

            return result;
        }

        /// <summary>
        /// Throws UserCancelledInstallation for UserExit, Failure, or NotExecuted left by an
        /// unexpected dialog result.
        /// </summary>
        [CustomAction]
        public static ActionResult ConfirmFreshInstall_WithException(Session session)
        {
            ActionResult result = ConfirmFreshInstall(session);
            if (result != ActionResult.Success)
            {
                throw new InstallerException(ExceptionMessages.UserCancelledInstallation);
            }
            return ActionResult.Success;
        }

        #endregion
    }
}
