/*
 * Names the service and its executable, and reports this assembly's version as a dotted string.
 */
namespace TestLibrary
{
    public static class ApplicationEnvironment
    {
        public static string Version => typeof(ApplicationEnvironment).Assembly.GetName().Version.ToString();

        public static string ServiceName => "TestService";

        public static string ServiceFileName => "TestService.exe";
    }
}
