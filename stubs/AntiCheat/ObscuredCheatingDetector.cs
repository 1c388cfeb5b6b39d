// Stand-in for the Anti-Cheat Toolkit's ObscuredCheatingDetector (CodeStage.AntiCheat.Detectors): calls back once when an obscured value was changed behind its key.
using System;

namespace CodeStage.AntiCheat.Detectors
{
    public static class ObscuredCheatingDetector
    {
        private static Action callback;

        /// <summary>
        /// Starts detection (again) with this callback.
        /// </summary>
        public static void StartDetection(Action callback)
        {
            ObscuredCheatingDetector.callback = callback;
        }

        /// <summary>
        /// Called by an obscured value read back different from its plain copy: calls the callback
        /// if detection is running, then stops detection.
        /// </summary>
        internal static void OnCheatingDetected()
        {
            Action detected = callback;
            callback = null;
            if (detected != null)
            {
                detected();
            }
        }
    }
}
