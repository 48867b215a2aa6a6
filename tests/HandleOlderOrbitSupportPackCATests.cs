/*
 * Runs the support-pack custom actions against the registry that Host fills and the message boxes
 * that User answers. Each test checks the returned ActionResult and, for the _WithException forms,
 * the InstallerException message. Most tests first reset the registry with Host.Register. Calls
 * that show boxes run inside a using of User, whose Dispose stops its thread before Messages is
 * read; User hands out its answers in order, one per box, across all calls.
 */
using System.IO;
using HandleOlderOrbitSupportPackCA;
using Microsoft.Deployment.WindowsInstaller;
using Xunit;

namespace Tests
{
    public class HandleOlderOrbitSupportPackCATests
    {
        private const string Wow6432Node = @"SOFTWARE\Wow6432Node";

        /// <summary>
        /// Properties shared by every install. ProductVersion_FirstAIVersion is the limit below
        /// which a registered pack counts as old, and UninstallerFileNameExt names the script that
        /// Host.WriteUninstaller writes.
        /// </summary>
        private static Session Install(string productVersion)
        {
            return new Session
            {
                ["ProductVersion"] = productVersion,
                ["ProductVersion_FirstAIVersion"] = "2.0.0",
                ["UninstallerFileNameExt"] = "uninstall.sh",
                ["APPDIR"] = @"/opt/Orbit3\",
                ["SystemFolder"] = @"C:\Windows\System32\",
                ["ProductCode"] = "{6F1E3A52-0B1C-4B7E-9C0D-2D5A8E7B4F10}"
            };
        }

        [Fact]
        public void HandleOlderSupportPackRunsTheOldPacksUninstallerSilently()
        {
            Host.Register(Wow6432Node, "1.3.5.2");
            Host.WriteUninstaller("1.3.5.2");
            User user = new User("OK");
            using (user)
            {
                Assert.Equal(ActionResult.Success, CustomActions.HandleOlderSupportPack(Install("2.1.0")));
            }
            // Only the confirmation box appears, since the uninstaller removed the key and no
            // failure prompt follows.
            Assert.Contains("Installer will remove v1.3.5.2.", Assert.Single(user.Messages));
            Assert.Equal("/mode silent", File.ReadAllText(Host.Arguments).Trim());
        }

        [Fact]
        public void HandleOlderSupportPackCancelledRunsNoUninstaller()
        {
            Host.Register(Wow6432Node, "1.3.5.1");
            Host.WriteUninstaller(null);
            // Two Cancel answers are given, one for each of the two calls below.
            using (new User("Cancel", "Cancel"))
            {
                Assert.Equal(ActionResult.NotExecuted, CustomActions.HandleOlderSupportPack(Install("2.1.0")));
                Assert.Equal(ExceptionMessages.OSPWStillExists, Assert.Throws<InstallerException>(() => CustomActions.HandleOlderSupportPack_WithException(Install("2.1.0"))).Message);
            }
            // WriteUninstaller deleted the arguments file, so its absence shows the uninstaller
            // never ran.
            Assert.False(File.Exists(Host.Arguments));
        }

        [Fact]
        public void HandleOlderSupportPackPromptsWhenThePackStaysRegistered()
        {
            Host.Register(Wow6432Node, "1.3.5.3");
            Host.WriteUninstaller(null);
            User user = new User("OK", "Abort");
            using (user)
            {
                Assert.Equal(ActionResult.Failure, CustomActions.HandleOlderSupportPack(Install("2.1.0")));
            }
            Assert.Equal(2, user.Messages.Count);
            Assert.StartsWith("Failed to uninstall Orbit3 Support Pack for Windows v1.3.5.3\n", user.Messages[1]);
        }

        [Fact]
        public void HandlePhantomRegistryFailsOnAbortWithTheRecordOfAppDir()
        {
            using (new User("Abort", "Abort"))
            {
                Assert.Equal(ActionResult.Failure, CustomActions.HandlePhantomRegistry(Install("2.1.0")));
                Assert.Contains("\nDir:/opt/Orbit3\\\n", PhantomRegistry.RegistryContent);
                Assert.Contains("\nUninstaller:/opt/Orbit3\\uninstall.bat\n", PhantomRegistry.RegistryContent);
                Assert.Equal(ExceptionMessages.FailedToUpdatePhantomRegistry, Assert.Throws<InstallerException>(() => CustomActions.HandlePhantomRegistry_WithException(Install("2.1.0"))).Message);
            }
        }

        [Fact]
        public void ConfirmOSPWRemovalAsksToReplaceAnInstalledPack()
        {
            // 2.1.0 is not below the 2.0.0 limit, so it is a current pack; replacing it with the
            // newer 2.2.0 asks once, with no downgrade warning.
            Host.Register(Wow6432Node, "2.1.0");
            User user = new User("OK");
            using (user)
            {
                Assert.Equal(ActionResult.Success, CustomActions.ConfirmOSPWRemoval(Install("2.2.0")));
            }
            Assert.DoesNotContain("WARNING", Assert.Single(user.Messages));
        }

        [Fact]
        public void ConfirmOSPWRemovalWarnsOfADowngradeAndFailsOnCancel()
        {
            Host.Register(Wow6432Node, "2.1.0");
            User user = new User("Cancel", "Cancel");
            using (user)
            {
                // 2.0.5 is older than the registered 2.1.0, so the prompt carries the WARNING
                // text. Cancel makes the plain form return Failure and the other form throw.
                Assert.Equal(ActionResult.Failure, CustomActions.ConfirmOSPWRemoval(Install("2.0.5")));
                Assert.Equal(ExceptionMessages.UserCancelledInstallation, Assert.Throws<InstallerException>(() => CustomActions.ConfirmOSPWRemoval_WithException(Install("2.0.5"))).Message);
            }
            Assert.Contains("Installer will remove v2.1.0.\n\nWARNING!!!", user.Messages[0]);
        }

        [Fact]
        public void ConfirmOSPWRemovalFailsOnMoreThanOneVersionKey()
        {
            Host.Register(Wow6432Node, "2.1.0", "2.2.0");
            User user = new User("OK");
            using (user)
            {
                Assert.Equal(ActionResult.Failure, CustomActions.ConfirmOSPWRemoval(Install("2.2.0")));
            }
            Assert.Equal(ExceptionMessages.TooManyOSPWVersionRegistryKeys, Assert.Single(user.Messages));
        }

        [Fact]
        public void ConfirmOSPWIsRemovedFailsWhilePackIsRegistered()
        {
            Host.Register(Wow6432Node, "2.1.0");
            // While 2.1.0, which is at or above the limit, stays registered, both forms fail.
            // Register with no versions then empties the view, and the same call succeeds.
            Assert.Equal(ActionResult.Failure, CustomActions.ConfirmOSPWIsRemoved(Install("2.2.0")));
            Assert.Equal(ExceptionMessages.OSPWStillExists, Assert.Throws<InstallerException>(() => CustomActions.ConfirmOSPWIsRemoved_WithException(Install("2.2.0"))).Message);
            Host.Register(Wow6432Node);
            Assert.Equal(ActionResult.Success, CustomActions.ConfirmOSPWIsRemoved(Install("2.2.0")));
        }

        /// <summary>
        /// A registered pack below the limit is an old one, which ConfirmOSPWIsRemoved leaves to
        /// HandleOlderSupportPack. Only the common prefix counts, and a part that is no number is 0.
        /// </summary>
        [Theory]
        [InlineData(Wow6432Node, "1.2.9", "1.3", ActionResult.Success)]
        [InlineData(Wow6432Node, "1.9", "1.10", ActionResult.Success)]
        [InlineData(Wow6432Node, "1.3", "1.3.1", ActionResult.Failure)]
        [InlineData(Wow6432Node, "1.x", "1.1", ActionResult.Success)]
        [InlineData(Wow6432Node, "2.0", "1.9", ActionResult.Failure)]
        [InlineData("SOFTWARE", "2.0.0", "2.0.0", ActionResult.Failure)]
        public void VersionBelowTheLimitCountsAsOld(string view, string registered, string limit, ActionResult expected)
        {
            // Worked cases: 1.9 against 1.10 compares 9 with 10, so it is old. 1.3 against 1.3.1
            // compares only 1.3, which is equal, so it is not old. 1.x reads as 1.0, which is
            // below 1.1. A 2.0.0 key directly under SOFTWARE is found too, and being equal to the
            // limit it is not old.
            Host.Register(view, registered);
            Session session = Install("2.2.0");
            session["ProductVersion_FirstAIVersion"] = limit;
            Assert.Equal(expected, CustomActions.ConfirmOSPWIsRemoved(session));
        }

        [Fact]
        public void ConfirmFreshInstallAsksOnlyWhenNothingIsRegistered()
        {
            // With nothing registered the action asks once. After 2.1.0 is registered the second
            // call asks nothing, so a single message is kept.
            Host.Register(Wow6432Node);
            User user = new User("OK");
            using (user)
            {
                Assert.Equal(ActionResult.Success, CustomActions.ConfirmFreshInstall(Install("2.1.0")));
                Host.Register(Wow6432Node, "2.1.0");
                Assert.Equal(ActionResult.Success, CustomActions.ConfirmFreshInstall(Install("2.1.0")));
            }
            Assert.Contains("Installation of Orbit3 Support Pack for Windows v2.1.0.", Assert.Single(user.Messages));
        }

        [Fact]
        public void ConfirmFreshInstallCancelledIsUserExit()
        {
            Host.Register(Wow6432Node);
            using (new User("Cancel", "Cancel"))
            {
                // Cancelling a fresh install gives UserExit, not the Failure that
                // ConfirmOSPWRemoval returns.
                Assert.Equal(ActionResult.UserExit, CustomActions.ConfirmFreshInstall(Install("2.1.0")));
                Assert.Equal(ExceptionMessages.UserCancelledInstallation, Assert.Throws<InstallerException>(() => CustomActions.ConfirmFreshInstall_WithException(Install("2.1.0"))).Message);
            }
        }
    }
}
