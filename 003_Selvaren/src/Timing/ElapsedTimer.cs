namespace Timing
{
    internal class ElapsedTimer
    {
        private System.DateTime _startTime;
        /// <summary>
        /// Whole seconds since Restart, minutes included.
        /// </summary>
        internal int ElapsedSeconds() { return (int)System.DateTime.Now.Subtract(_startTime).TotalSeconds; }
        internal void Restart() { _startTime = System.DateTime.Now; }
    }
}
