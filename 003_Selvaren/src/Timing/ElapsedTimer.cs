namespace Timing
{
    internal class ElapsedTimer
    {
        private System.DateTime _startTime;
        /// <summary>
        /// Seconds is only the seconds part of the span, so 75 seconds elapsed reads as 15.
        /// </summary>
        internal int ElapsedSeconds() { return System.DateTime.Now.Subtract(_startTime).Seconds; }
        internal void Restart() { _startTime = System.DateTime.Now; }
    }
}
