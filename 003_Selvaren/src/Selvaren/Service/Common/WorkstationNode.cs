/*
 * Holds a workstation's IP address as a string and its port as an int, with plain get and set
 * properties and no checks.
 */
namespace Selvaren.Service.Common
{
    public class WorkstationNode
    {
        /// <summary>
        /// Kept exactly as given with no format check, and null until set.
        /// </summary>
        private string _IP;
        /// <summary>
        /// Zero until set, and any int is accepted, even one outside the valid port range.
        /// </summary>
        private int _Port;

        public string IP
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _IP; }
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _IP = value; }
        }

        public int Port
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _Port; }
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _Port = value; }
        }
    }
}
