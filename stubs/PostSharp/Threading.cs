// Stand-in for PostSharp's threading runtime behind [Background]: stubs/PostSharp/Weaver weaves each [Background]
// method to hand its call to Run/RunAsync, which call the method again on a thread-pool thread, where Resume tells
// the woven method to run its body.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace PostSharp.Patterns.Threading
{
    public static class BackgroundMethods
    {
        [ThreadStatic]
        private static bool _resuming;

        /// <summary>True once on the pool thread after Run/RunAsync: the woven method runs its body.</summary>
        public static bool Resume()
        {
            var resuming = _resuming;
            _resuming = false;
            return resuming;
        }

        public static void Run(Delegate method, object[] args) => Task.Run(() => Call(method, args));

        public static Task RunAsync(Delegate method, object[] args) => Task.Run(() => (Task)Call(method, args));

        private static object Call(Delegate method, object[] args)
        {
            _resuming = true;
            try
            {
                return method.DynamicInvoke(args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
