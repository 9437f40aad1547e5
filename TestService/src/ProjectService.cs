/*
 * Wraps one TestNode as a Windows service, mapping service start and stop onto the node's Start
 * and Stop.
 */
namespace TestService
{
    using System;
    using System.ServiceProcess;

    public class ProjectService : ServiceBase
    {
        private TestNode testNode = null;

        public ProjectService()
        {
            this.testNode = new TestNode();
        }

        /// <summary>
        /// Console mode runs the same start and stop callbacks as the service host, blocking on a
        /// key press in between.
        /// </summary>
        public void Test(string[] argumentArray)
        {
            this.OnStart(argumentArray);
            // 임의의 키를 누르면 프로그램이 종료되도록 한다.
            Console.ReadKey(true);

            this.OnStop();
        }

        protected override void OnStart(string[] argumentArray)
        {
            this.testNode.Start();
        }

        protected override void OnStop()
        {
            this.testNode.Stop();
        }
    }
}
