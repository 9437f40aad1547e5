/*
 * Entry point that first runs an updater next to the program, then starts the tray application. It
 * looks for updater.exe in the directory of the executing assembly and logs that path. If found,
 * the updater runs and is waited on. An exit code of 0 ends the program without starting the tray.
 * A missing updater, another exit code or any exception lets startup continue.
 */
using System;
using System.Windows.Forms;
using TestLibrary;
using System.IO;
using System.Reflection;
using System.Diagnostics;

namespace TestTray
{
    static class Program
    {
        /// <summary>
        /// 해당 응용 프로그램의 주 진입점입니다.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // 전역 로그
            ILogHelper log = new FileLogHelper("d:\\", "TestNode.log");

            string location = Assembly.GetExecutingAssembly().Location;
            string applicationDirectory = Path.GetDirectoryName(location);
            string updaterFilePath = Path.Combine(applicationDirectory, "updater.exe");

            log.WriteLog("UPDATER DIRECTORY PATH : " + applicationDirectory);
            log.WriteLog("UPDATER FILE PATH      : " + updaterFilePath);

            // updater 실행
            if (File.Exists(updaterFilePath))
            {
                // Any exception from starting or waiting on the updater is swallowed, and startup
                // falls through to the tray.
                try
                {
                    using (Process updaterProcess = Process.Start(updaterFilePath))
                    {
                        updaterProcess.WaitForExit();

                        log.WriteLog($"UPDATER PROCESS EXIT CODE : {updaterProcess.ExitCode}");
                    
                        // Zero stops here, so the tray never starts in that run; any other code
                        // continues below.
                        if (updaterProcess.ExitCode == 0)
                        {
                            return;
                        }
                    }
                }
                catch { }
            }
            else
            {
                log.WriteLog("UPDATER FILE NOT FOUND : " + updaterFilePath);
            }
            
            // Both calls must come before any window is created, which happens inside the
            // MainApplicationContext constructor.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Blocks on the message loop until Application.Exit is called from the tray's Exit
            // item.
            Application.Run(new MainApplicationContext());
        }
    }
}
