/*
 * Runs the custom actions in the pairs an install, upgrade or uninstall would use. After each run
 * it checks whether the service's record file exists and whether the process in its lock file is
 * alive. xUnit makes a new instance per test, so each test gets its own folder and session from
 * the constructor. Dispose calls the before-uninstall action, which another test shows succeeds
 * even with no service, and then deletes the folder.
 */
namespace Tests
{
    using System;
    using System.IO;
    using Microsoft.Deployment.WindowsInstaller;
    using TestAction;
    using TestLibrary;
    using Xunit;

    /// <summary>
    /// Windows Installer's calls, on a session of stubs/msi with APPDIR at the built service, and
    /// a service manager of stubs/sc.exe (on PATH) with its records in a new temp folder.
    /// </summary>
    public class CustomActionTests : IDisposable
    {
        private static readonly string tempPath = Path.GetTempPath();

        private readonly Session session = Session.FromHandle((IntPtr)1, false);
        /// <summary>
        /// A hyphen-free GUID names the folder, so separate runs never see each other's records.
        /// </summary>
        private readonly string folderPath = Path.Combine(tempPath, Guid.NewGuid().ToString("N"));
        private readonly string recordPath;

        public CustomActionTests()
        {
            Directory.CreateDirectory(this.folderPath);
            // These environment variables are process-wide, which is one reason test
            // parallelization is turned off for the assembly.
            Environment.SetEnvironmentVariable("TMPDIR", this.folderPath);
            // The folder of the test assembly, where the built service sits beside it.
            Environment.SetEnvironmentVariable("APPDIR", Path.GetDirectoryName(typeof(CustomActionTests).Assembly.Location));
            // For example <temp>/<guid>/sc.exe/TestService. The tests treat its presence as "the
            // service exists".
            this.recordPath = Path.Combine(this.folderPath, "sc.exe", ApplicationEnvironment.ServiceName);
        }

        public void Dispose()
        {
            CustomAction.ExecuteBeforeUninstallAction(this.session);
            Directory.Delete(this.folderPath, true);
        }

        [Fact]
        public void InstallCreatesAndStartsTheService()
        {
            Assert.Equal(ActionResult.Success, CustomAction.ExecuteBeforeInstallAction(this.session));
            Assert.Equal(ActionResult.Success, CustomAction.ExecuteAfterInstallAction(this.session));

            Assert.True(File.Exists(this.recordPath));
            Assert.NotNull(this.RunningProcessId());
        }

        [Fact]
        public void UpgradeRestartsTheService()
        {
            // Install's results are not asserted here; this test only checks the upgrade.
            this.Install();
            string processId = this.RunningProcessId();

            Assert.Equal(ActionResult.Success, CustomAction.ExecuteBeforeUpgradeAction(this.session));
            Assert.Equal(ActionResult.Success, CustomAction.ExecuteAfterUpgradeAction(this.session));

            Assert.NotNull(this.RunningProcessId());
            // A different pid shows that the process was replaced, not merely left running.
            Assert.NotEqual(processId, this.RunningProcessId());
        }

        [Fact]
        public void UninstallStopsAndDeletesTheService()
        {
            this.Install();

            Assert.Equal(ActionResult.Success, CustomAction.ExecuteBeforeUninstallAction(this.session));
            Assert.Equal(ActionResult.Success, CustomAction.ExecuteAfterUninstallAction(this.session));

            Assert.False(File.Exists(this.recordPath));
            Assert.Null(this.RunningProcessId());
        }

        [Fact]
        public void AfterInstallFailsWhenTheServiceExists()
        {
            // The service name is taken first, at a path with no executable, so the install action
            // finds it already present.
            WindowsServiceHelper.CreateWindowsService(ApplicationEnvironment.ServiceName, "/nowhere/TestService.exe");

            Assert.Equal(ActionResult.Failure, CustomAction.ExecuteAfterInstallAction(this.session));
            // The failed install must not leave a process running.
            Assert.Null(this.RunningProcessId());
        }

        [Fact]
        public void BeforeUpgradeAndBeforeUninstallSucceedWithNoService()
        {
            Assert.Equal(ActionResult.Success, CustomAction.ExecuteBeforeUpgradeAction(this.session));
            Assert.Equal(ActionResult.Success, CustomAction.ExecuteBeforeUninstallAction(this.session));
        }

        /// <summary>
        /// Used as setup by the upgrade and uninstall tests, which assert only on what follows.
        /// </summary>
        private void Install()
        {
            CustomAction.ExecuteBeforeInstallAction(this.session);
            CustomAction.ExecuteAfterInstallAction(this.session);
        }

        /// <summary>
        /// The pid in mono-service's lock file while that process lives, else null.
        /// </summary>
        private string RunningProcessId()
        {
            string lockFilePath = this.recordPath + ".lock";
            // Trim drops the trailing line break that a pid file usually has.
            string processId = File.Exists(lockFilePath) ? File.ReadAllText(lockFilePath).Trim() : null;
            // A stale lock file whose pid has no /proc entry counts as not running; the /proc
            // check ties this to Linux.
            return processId != null && Directory.Exists("/proc/" + processId) ? processId : null;
        }
    }
}
