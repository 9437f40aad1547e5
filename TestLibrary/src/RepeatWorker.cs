namespace TestLibrary
{
    using System;
    using System.Threading;

    /// <summary>
    /// Calls the callback with its parameter every interval milliseconds on a timer thread, from
    /// Start until Stop.
    /// </summary>
    public class RepeatWorker
    {
        public bool IsRunning => this.timer != null;

        private readonly object timerLock = new object();
        private Action<object> callback;
        private object parameter;
        private int interval;
        private Timer timer;

        public RepeatWorker(Action<object> callback, object parameter, int interval)
        {
            this.callback = callback;
            this.parameter = parameter;
            this.interval = interval;
        }

        public void Start()
        {
            lock (this.timerLock)
            {
                if (this.timer == null)
                {
                    this.timer = new Timer(this.Execute, null, this.interval, this.interval);
                }
            }
        }

        /// <summary>
        /// Waits for a call in progress, and no call starts after it returns.
        /// </summary>
        public void Stop()
        {
            lock (this.timerLock)
            {
                this.timer?.Dispose();
                this.timer = null;
            }
        }

        private void Execute(object state)
        {
            lock (this.timerLock)
            {
                if (this.timer != null)
                {
                    this.callback(this.parameter);
                }
            }
        }
    }
}
