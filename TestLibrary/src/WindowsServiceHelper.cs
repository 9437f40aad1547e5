/*
 * Builds sc.exe command lines to create, start, stop and delete a service by name. Each one runs
 * through a single private method as a hidden child process, and the caller waits until that
 * process exits.
 */
namespace TestLibrary
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// Controls Windows services through Windows' own sc.exe; a non-zero exit throws with its
    /// output.
    /// </summary>
    public static class WindowsServiceHelper
    {
        public static void CreateWindowsService(string serviceName, string servicePath)
        {
            // sc.exe wants a space after "binPath=" and "start="; the path is quoted so spaces in
            // it survive, and "auto" makes the service start with the system.
            RunServiceControl("create " + serviceName + " binPath= \"" + servicePath + "\" start= auto");
        }

        public static void StartWindowsService(string serviceName)
        {
            RunServiceControl("start " + serviceName);
        }

        public static void StopWindowsService(string serviceName)
        {
            RunServiceControl("stop " + serviceName);
        }

        public static void DeleteWindowsService(string serviceName)
        {
            RunServiceControl("delete " + serviceName);
        }

        private static void RunServiceControl(string arguments)
        {
            // Shell execute must be off for output to be redirected; no window is shown.
            ProcessStartInfo startInfo = new ProcessStartInfo("sc.exe", arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true
            };

            using (Process process = Process.Start(startInfo))
            {
                // Reading to the end before waiting keeps the child from blocking on a full output
                // pipe.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();

                // Only the exit code decides failure. The captured output goes into the message so
                // callers can log why sc.exe refused.
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException("sc.exe " + arguments + " : " + process.ExitCode + Environment.NewLine + output);
                }
            }
        }
    }
}
