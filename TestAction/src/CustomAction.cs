/*
 * Windows Installer custom actions for the install, upgrade and uninstall phases, each logging
 * begin and end markers with the application version. The after-install and after-upgrade actions
 * read APPDIR from the session, build the service file path, then create and start the Windows
 * service through TestLibrary helpers. The before-upgrade and before-uninstall actions stop and
 * then delete that service. All actions share one static log helper. Errors from create or start
 * return Failure, while errors from stop or delete are logged and swallowed, so the setup goes on.
 */
using System;
using System.IO;
using Microsoft.Deployment.WindowsInstaller;

namespace TestAction
{
    public class CustomAction
    {
        /// <summary>
        /// Being static, this one helper is shared by every action run in the same process. Each
        /// call goes through ?., so logging is skipped rather than throwing if the field is null.
        /// </summary>
        private static TestLibrary.ILogHelper _logHelper = new TestLibrary.FileLogHelper("d:\\", "TestNode.log");

        [CustomAction]
        public static ActionResult ExecuteBeforeInstallAction(Session session)
        {
            _logHelper?.WriteLog("BEGIN EXECUTE BEFORE FIRST INSTALL ACTION : " + TestLibrary.ApplicationEnvironment.Version);

            _logHelper?.WriteLog("END EXECUTE BEFORE FIRST INSTALL ACTION : " + TestLibrary.ApplicationEnvironment.Version);

            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult ExecuteAfterInstallAction(Session session)
        {
            _logHelper?.WriteLog("BEGIN EXECUTE AFTER FIRST INSTALL ACTION : " + TestLibrary.ApplicationEnvironment.Version);

            try
            {
                var appDir = session["APPDIR"];
                // For example, APPDIR C:\App and service file name X give C:\App\X. A null APPDIR
                // makes Path.Combine throw, and the catch below turns that into Failure.
                var servicePath = Path.Combine(appDir, TestLibrary.ApplicationEnvironment.ServiceFileName);

                _logHelper?.WriteLog("SERVICE FILE PATH : " + servicePath);

                // Creation must come before start, since start addresses the service only by name.
                // If creation throws, start is skipped.
                TestLibrary.WindowsServiceHelper.CreateWindowsService(TestLibrary.ApplicationEnvironment.ServiceName, servicePath);

                _logHelper?.WriteLog("SERVICE CREATED");

                TestLibrary.WindowsServiceHelper.StartWindowsService(TestLibrary.ApplicationEnvironment.ServiceName);

                _logHelper?.WriteLog("SERVICE STARTED");
            }
            catch (Exception exception)
            {
                _logHelper?.WriteErrorLog(exception, "ERROR EXECUTE AFTER FIRST INSTALL ACTION");

                // Failure makes Windows Installer abort and roll back the setup.
                return ActionResult.Failure;
            }

            _logHelper?.WriteLog("END EXECUTE AFTER FIRST INSTALL ACTION : " + TestLibrary.ApplicationEnvironment.Version);

            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult ExecuteBeforeUpgradeAction(Session session)
        {
            _logHelper?.WriteLog("BEGIN EXECUTE BEFORE UPGRADE ACTION : " + TestLibrary.ApplicationEnvironment.Version);

            try
            {
                var appDir = session["APPDIR"];
                // Here the service path is only logged. Stop and delete work by service name
                // alone.
                var servicePath = Path.Combine(appDir, TestLibrary.ApplicationEnvironment.ServiceFileName);

                _logHelper?.WriteLog("SERVICE FILE PATH : " + servicePath);

                // Stop comes before delete, and both sit in one try. If stopping throws, deletion
                // is skipped as well.
                TestLibrary.WindowsServiceHelper.StopWindowsService(TestLibrary.ApplicationEnvironment.ServiceName);

                _logHelper?.WriteLog("SERVICE STOPPED");


                TestLibrary.WindowsServiceHelper.DeleteWindowsService(TestLibrary.ApplicationEnvironment.ServiceName);

                _logHelper?.WriteLog("SERVICE DELETED");
            }
            catch (Exception exception)
            {
                // The exception is logged and not rethrown, so the method still returns Success
                // and the upgrade proceeds whatever stop or delete threw.
                _logHelper?.WriteErrorLog(exception, "ERROR EXECUTE BEFORE UPGRADE ACTION");
            }

            _logHelper?.WriteLog("END EXECUTE BEFORE UPGRADE ACTION : " + TestLibrary.ApplicationEnvironment.Version);

            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult ExecuteAfterUpgradeAction(Session session)
        {
            _logHelper?.WriteLog("BEGIN EXECUTE AFTER UPGRADE ACTION : " + TestLibrary.ApplicationEnvironment.Version);

            try
            {
                var appDir = session["APPDIR"];
                var servicePath = Path.Combine(appDir, TestLibrary.ApplicationEnvironment.ServiceFileName);

                _logHelper?.WriteLog("SERVICE FILE PATH : " + servicePath);

                // These are the same steps as the after-install action, so the service deleted by
                // name in the before-upgrade action is created again at the path under the current
                // APPDIR. A failure here returns Failure.
                TestLibrary.WindowsServiceHelper.CreateWindowsService(TestLibrary.ApplicationEnvironment.ServiceName, servicePath);

                _logHelper?.WriteLog("SERVICE CREATED");

                TestLibrary.WindowsServiceHelper.StartWindowsService(TestLibrary.ApplicationEnvironment.ServiceName);

                _logHelper?.WriteLog("SERVICE STARTED");
            }
            catch (Exception exception)
            {
                _logHelper?.WriteErrorLog(exception, "ERROR EXECUTE AFTER UPGRADE ACTION");

                return ActionResult.Failure;
            }

            _logHelper?.WriteLog("END EXECUTE AFTER UPGRADE ACTION : " + TestLibrary.ApplicationEnvironment.Version);

            return ActionResult.Success;
        }


        [CustomAction]
        public static ActionResult ExecuteBeforeUninstallAction(Session session)
        {
            _logHelper?.WriteLog("BEGIN EXECUTE BEFORE UNINSTALL ACTION : " + TestLibrary.ApplicationEnvironment.Version);

            try
            {
                var appDir = session["APPDIR"];
                var servicePath = Path.Combine(appDir, TestLibrary.ApplicationEnvironment.ServiceFileName);

                _logHelper?.WriteLog("SERVICE FILE PATH : " + servicePath);

                // Stop and delete run in the same order as in the before-upgrade action. The catch
                // logs and falls through to Success, so a stop or delete error does not fail the
                // uninstall.
                TestLibrary.WindowsServiceHelper.StopWindowsService(TestLibrary.ApplicationEnvironment.ServiceName);

                _logHelper?.WriteLog("SERVICE STOPPED");


                TestLibrary.WindowsServiceHelper.DeleteWindowsService(TestLibrary.ApplicationEnvironment.ServiceName);

                _logHelper?.WriteLog("SERVICE DELETED");
            }
            catch (Exception exception)
            {
                _logHelper?.WriteErrorLog(exception, "ERROR EXECUTE BEFORE UNINSTALL ACTION");
            }

            _logHelper?.WriteLog("END EXECUTE BEFORE UNINSTALL ACTION : " + TestLibrary.ApplicationEnvironment.Version);

            return ActionResult.Success;
        }
        
        [CustomAction]
        public static ActionResult ExecuteAfterUninstallAction(Session session)
        {
            // Like the before-install action, this only logs. Service removal happens in the
            // before-uninstall action.
            _logHelper?.WriteLog("BEGIN EXECUTE AFTER UNINSTALL ACTION : " + TestLibrary.ApplicationEnvironment.Version);

            _logHelper?.WriteLog("END EXECUTE AFTER UNINSTALL ACTION : " + TestLibrary.ApplicationEnvironment.Version);

            return ActionResult.Success;
        }
    }
}
