namespace TestActionExample
{
    using System;
    using Microsoft.Deployment.WindowsInstaller;
    using TestAction;

    /// <summary>
    /// Windows Installer's own part, for trying the custom actions: calls the two actions of one
    /// mode in its order on a session of stubs/msi, whose properties come from the environment.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] argumentArray)
        {
            Func<Session, ActionResult>[] actionArray;

            switch (argumentArray.Length == 1 ? argumentArray[0] : null)
            {
                case "install":
                    actionArray = new Func<Session, ActionResult>[] { CustomAction.ExecuteBeforeInstallAction, CustomAction.ExecuteAfterInstallAction };
                    break;
                case "upgrade":
                    actionArray = new Func<Session, ActionResult>[] { CustomAction.ExecuteBeforeUpgradeAction, CustomAction.ExecuteAfterUpgradeAction };
                    break;
                case "uninstall":
                    actionArray = new Func<Session, ActionResult>[] { CustomAction.ExecuteBeforeUninstallAction, CustomAction.ExecuteAfterUninstallAction };
                    break;
                default:
                    Console.WriteLine("Usage: TestActionExample.exe install|upgrade|uninstall");
                    return 2;
            }

            Session session = Session.FromHandle((IntPtr)1, false);

            foreach (Func<Session, ActionResult> action in actionArray)
            {
                ActionResult result = action(session);
                Console.WriteLine(action.Method.Name + " : " + result);

                // Windows Installer stops the setup at the first action that fails.
                if (result == ActionResult.Failure)
                {
                    return 1;
                }
            }

            return 0;
        }
    }
}
