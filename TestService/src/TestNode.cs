/*
 * Runs a repeating job that writes a test line to a log file at a fixed interval between Start and
 * Stop calls. Start and Stop both log begin and end lines and use isRunning to ignore a repeated
 * call. Start discards any leftover worker before creating a RepeatWorker bound to ProcessExecute.
 */
namespace TestService
{
    using System;

    using TestLibrary;

    public class TestNode
    {
        public bool IsRunning
        {
            get
            {
                return this.isRunning;
            }
        }

        private ILogHelper logHelper;

        private RepeatWorker executeWorker;
        /// <summary>
        /// 10 * 1000 = 10000, passed as RepeatWorker's interval argument.
        /// </summary>
        private int executeWorkerInterval = 10 * 1000;
        private bool isRunning;

        public TestNode()
        {
            // Every log line in this class goes to TestNode.log at the root of drive d.
            this.logHelper = new FileLogHelper("d:\\", "TestNode.log");
        }

        public void Start()
        {
            try
            {
                this.logHelper?.WriteLog("BEGIN START FUNCTION : " + ApplicationEnvironment.Version);

                if (this.isRunning)
                {
                    this.logHelper?.WriteLog("STOP START FUNCTION : AlreadyRunning, " + ApplicationEnvironment.Version);
                    return;
                }

                // Set before the worker is built, so a failure below lands in the catch, which
                // resets it to false.
                this.isRunning = true;

                // Stops and drops any earlier worker so only one RepeatWorker is left active.
                if (this.executeWorker != null)
                {
                    if (this.executeWorker.IsRunning)
                    {
                        this.executeWorker.Stop();
                    }

                    this.executeWorker = null;
                }

                this.executeWorker = new RepeatWorker(this.ProcessExecute, null, this.executeWorkerInterval);
                this.executeWorker.Start();

                this.logHelper?.WriteLog("END START FUNCTION : " + ApplicationEnvironment.Version);
            }
            catch (Exception exception)
            {
                this.isRunning = false;

                this.logHelper?.WriteErrorLog(exception, "ERROR START FUNCTION : " + ApplicationEnvironment.Version);
                // Rethrown so the service start fails visibly, with its stack trace kept.
                throw;
            }
        }

        public void Stop()
        {
            try
            {
                this.logHelper?.WriteLog("BEGIN STOP FUNCTION : " + ApplicationEnvironment.Version);

                if (!this.isRunning)
                {
                    this.logHelper?.WriteLog("STOP STOP FUNCTION : AlreadyStopped, " + ApplicationEnvironment.Version);
                    return;
                }

                this.isRunning = false;

                // Reached only while isRunning is true, which Start leaves set only after its
                // worker started.
                this.executeWorker.Stop();
                this.executeWorker = null;

                this.logHelper?.WriteLog("END STOP FUNCTION : " + ApplicationEnvironment.Version);
            }
            catch (Exception exception)
            {
                // Unlike Start, errors are logged and swallowed, and the node counts as stopped
                // either way.
                this.isRunning = false;

                this.logHelper?.WriteErrorLog(exception, "ERROR STOP FUNCTION : " + ApplicationEnvironment.Version);
            }
        }

        /// <summary>
        /// Worker callback; exceptions are logged here so they do not escape into the worker.
        /// </summary>
        private void ProcessExecute(object parameter)
        {
            try
            {
                this.logHelper?.WriteLog("테스트 메시지 : " + ApplicationEnvironment.Version);
            }
            catch (Exception exception)
            {
                this.logHelper?.WriteErrorLog(exception, "ERROR PROCESS EXECUTE FUNCTION : " + ApplicationEnvironment.Version);
            }
        }
    }
}
