using System;
using System.Threading.Tasks;

namespace Ellaza.Framework.Common.Helpers
{
    /// <summary>
    /// Runs a task to its end on the thread pool and blocks the caller, so a caller that has a
    /// SynchronizationContext does not deadlock waiting for a continuation it would have to run.
    /// </summary>
    public static class AsyncHelper
    {
        public static void RunSync(Func<Task> task)
        {
            // GetResult rethrows the task's own exception rather than an AggregateException.
            Task.Run(task).GetAwaiter().GetResult();
        }

        public static T RunSync<T>(Func<Task<T>> task)
        {
            return Task.Run(task).GetAwaiter().GetResult();
        }
    }
}
