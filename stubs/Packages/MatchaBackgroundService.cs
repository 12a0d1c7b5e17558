// Stands in for the Matcha.BackgroundService package: runs each registered periodic task every Interval
// between StartBackgroundService and StopBackgroundService.
using System.Diagnostics;

namespace Matcha.BackgroundService
{
    public interface IPeriodicTask
    {
        TimeSpan Interval { get; set; }

        Task<bool> StartJob();
    }

    public static class BackgroundAggregatorService
    {
        static readonly Dictionary<string, IPeriodicTask> schedules = new Dictionary<string, IPeriodicTask>();
        static CancellationTokenSource running;

        // One task per type, as the package keeps them.
        public static void Add<T>(Func<T> schedule) where T : IPeriodicTask
        {
            lock (schedules)
            {
                if (schedules.ContainsKey(typeof(T).FullName))
                    return;
                var task = schedule();
                schedules.Add(typeof(T).FullName, task);
                if (running != null)
                    _ = Run(task, running.Token);
            }
        }

        public static void StartBackgroundService()
        {
            lock (schedules)
            {
                if (running != null)
                    return;
                running = new CancellationTokenSource();
                foreach (var task in schedules.Values)
                    _ = Run(task, running.Token);
            }
        }

        public static void StopBackgroundService()
        {
            lock (schedules)
            {
                running?.Cancel();
                running = null;
            }
        }

        static async Task Run(IPeriodicTask task, CancellationToken token)
        {
            while (true)
            {
                // WhenAny so that a stop ends the wait without throwing.
                await Task.WhenAny(Task.Delay(task.Interval, token));
                if (token.IsCancellationRequested)
                    return;
                try
                {
                    await task.StartJob();
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }
            }
        }
    }
}
