/*
 * Starts ProjectService directly in a console when launched interactively; otherwise hands it to
 * the Windows service host.
 */
namespace TestService
{
    using System;
    using System.ServiceProcess;

    internal static class Program
    {
        private static void Main(string[] argumentArray)
        {
            // True when run from a console, not by the service manager.
            if (Environment.UserInteractive)
            {
                ProjectService projectService = new ProjectService();
                projectService.Test(argumentArray);
            }
            else
            {
                ServiceBase.Run(new ServiceBase[] { new ProjectService() });
            }
        }
    }
}
