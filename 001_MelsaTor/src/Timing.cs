using System.Collections.Generic;
using System.Diagnostics;

namespace MelsaTor
{
    /// <summary>
    /// Each name maps to one Stopwatch whose elapsed time accumulates across start and stop pairs,
    /// so stopping acts as a pause rather than a reset.
    /// </summary>
    public static class Timing
    {
        /// <summary>
        /// Start a named timer. It will be created if it doesn't already exist.
        /// </summary>
        public static void StartTimer(string name)
        {
            // A null name makes the dictionary throw ArgumentNullException.
            if (!timers.ContainsKey(name))
            {
                Stopwatch stopwatch = new Stopwatch();
                timers[name] = stopwatch;
                stopwatch.Start();
                return;
            }

            Stopwatch sw = timers[name];
            if (!sw.IsRunning)
            {
                sw.Start();
            }
        }

        /// <summary>
        /// Stop a named timer. Nothing will happen if that timer doesn't exist or isn't running.
        /// </summary>
        public static void StopTimer(string name)
        {
            if (!timers.ContainsKey(name))
            {
                return;
            }

            Stopwatch sw = timers[name];
            if (sw.IsRunning)
            {
                sw.Stop();
            }
        }

        /// <summary>
        /// Open a non-modal window to show a readout of all timers.
        /// </summary>
        public static void PresentTimers()
        {
            // Each call opens another window, so repeated calls give several readouts.
            TimersWindow tw = new TimersWindow();
            tw.Activate();
            tw.Show();
        }

        /// <summary>
        /// Remove all timers from the readout.
        /// </summary>
        public static void ClearTimers()
        {
            // Running stopwatches are dropped too; starting the same name afterwards counts again
            // from zero.
            timers.Clear();
        }

        public static Dictionary<string, Stopwatch> timers = new Dictionary<string, Stopwatch>();
    }
}
