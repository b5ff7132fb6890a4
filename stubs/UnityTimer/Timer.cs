// Stand-in for UnityTimer (a Unity-only package): Register runs the action once the host's frames have passed the duration.
using UnityEngine;

namespace UnityTimer
{
    public class Timer
    {
        private static readonly List<Timer> timers = new List<Timer>();
        private readonly Action onComplete;
        private float remaining;

        static Timer()
        {
            EngineLoop.Frame += UpdateAll;
        }

        private Timer(float duration, Action onComplete)
        {
            remaining = duration;
            this.onComplete = onComplete;
        }

        public static Timer Register(float duration, Action onComplete)
        {
            var timer = new Timer(duration, onComplete);
            timers.Add(timer);
            return timer;
        }

        public void Cancel()
        {
            timers.Remove(this);
        }

        private static void UpdateAll()
        {
            foreach (Timer timer in timers.ToList())
            {
                timer.remaining -= Time.deltaTime;
                if (timer.remaining > 0) continue;
                timers.Remove(timer);
                timer.onComplete();
            }
        }
    }
}
