/*
 * Process-wide static network settings shared by all callers. They start as running, with a
 * timeout of 20 and a delay of 100, and any code may change them at run time.
 */
namespace Selvaren.Service.Common
{
    public static class NetworkSettings
    {
        private static bool _IsRunning = true;
        private static int _NetworkTimeout = 20;
        private static int _NetworkDelay = 100;
        public static bool IsRunning { get { return _IsRunning; } set { _IsRunning = value; } }
        public static int NetworkTimeout { get { return _NetworkTimeout; } set { _NetworkTimeout = value; } }
        public static int NetworkDelay { get { return _NetworkDelay; } set { _NetworkDelay = value; } }
    }
}
