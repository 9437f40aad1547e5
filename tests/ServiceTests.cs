// The tests share one log file, and the custom actions' tests the process's environment.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Threading;
    using TestLibrary;
    using TestService;
    using Xunit;

    public class ServiceTests
    {
        /// <summary>
        /// All the tests that read the log share this file, so each one reads only what was
        /// appended after its own start.
        /// </summary>
        private static readonly string logFilePath = Path.Combine("d:\\", "TestNode.log");

        [Fact]
        public void ServiceLogsTheTestMessageEveryTenSecondsFromStartToStop()
        {
            // The length is taken before anything runs, so only this test's lines are read back.
            long offset = LogLength();
            ServiceHost service = new ServiceHost();

            service.Begin();
            // With ten-second ticks, and the first tick one period after start (as RepeatWorker's
            // timer does), 25 seconds gives ticks at 10 and 20, so two messages; the next tick at
            // 30 would come after End.
            Thread.Sleep(25 * 1000);
            service.End();

            string log = ReadLogFrom(offset);
            Assert.Contains("END START FUNCTION", log);
            Assert.Equal(2, Regex.Matches(log, "테스트 메시지 : ").Count);
            Assert.Contains("END STOP FUNCTION", log);
        }

        [Fact]
        public void SecondStartAndSecondStopAreNoOps()
        {
            long offset = LogLength();
            // Drives TestNode directly, without the service wrapper, so the repeat calls reach its
            // own guards.
            TestNode testNode = new TestNode();

            testNode.Start();
            testNode.Start();
            Assert.True(testNode.IsRunning);
            testNode.Stop();
            testNode.Stop();
            Assert.False(testNode.IsRunning);

            string log = ReadLogFrom(offset);
            Assert.Contains("STOP START FUNCTION : AlreadyRunning", log);
            Assert.Contains("STOP STOP FUNCTION : AlreadyStopped", log);
        }

        [Fact]
        public void RepeatWorkerCallsWithItsParameterUntilStopAndNothingAfter()
        {
            object parameter = new object();
            int count = 0;
            // Only calls that receive the very object passed in are counted, which proves the
            // parameter is forwarded. Interlocked is used because the calls arrive on timer
            // threads.
            RepeatWorker repeatWorker = new RepeatWorker(received => { if (received == parameter) Interlocked.Increment(ref count); }, parameter, 20);

            repeatWorker.Start();
            // At a 20 ms period, 300 ms allows about 14 calls; the test asks for only 2 to
            // tolerate slow timers.
            Thread.Sleep(300);
            repeatWorker.Stop();
            int countAtStop = count;
            // Any call after Stop would raise count during this wait and fail the equality below.
            Thread.Sleep(200);

            Assert.True(countAtStop >= 2);
            Assert.Equal(countAtStop, count);
            Assert.False(repeatWorker.IsRunning);
        }

        [Fact]
        public void FileLogHelperNeverThrows()
        {
            // Creates an empty file and returns its path.
            string filePath = Path.GetTempFileName();

            // The folder cannot be made, since a file stands in its place.
            new FileLogHelper(filePath, "TestNode.log").WriteLog("message");
        }

        private static long LogLength()
        {
            // A missing file counts as empty, so reading starts at byte 0.
            return File.Exists(logFilePath) ? new FileInfo(logFilePath).Length : 0;
        }

        private static string ReadLogFrom(long offset)
        {
            using (FileStream stream = File.OpenRead(logFilePath))
            {
                // The offset is in bytes. The reader decodes from there, UTF-8 by default, which
                // handles the Korean message text.
                stream.Position = offset;
                return new StreamReader(stream).ReadToEnd();
            }
        }

        /// <summary>
        /// The calls that the service manager makes on the service.
        /// </summary>
        private class ServiceHost : ProjectService
        {
            /// <summary>
            /// Public wrappers let the test call the service's start and stop handlers without a
            /// service manager; Begin passes no start arguments.
            /// </summary>
            public void Begin()
            {
                this.OnStart(new string[0]);
            }

            public void End()
            {
                this.OnStop();
            }
        }
    }
}
