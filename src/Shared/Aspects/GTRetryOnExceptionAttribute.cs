using System.Threading;
using PostSharp.Aspects;
using PostSharp.Serialization;

namespace Shared.Aspects
{
    /// <summary>
    /// Intercepts the target method and runs it again after any exception, giving one first call
    /// plus up to MaxRetries more attempts.
    /// </summary>
    [PSerializable]
    public class GTRetryOnExceptionAttribute : MethodInterceptionAspect
    {
        public override void OnInvoke(MethodInterceptionArgs args)
        {
            int tries = 0;
            while (true)
            {
                try
                {
                    args.Proceed();
                    return;
                }
                catch
                {
                    tries++;
                    // With the default of 20, the method runs at most 21 times; after the last
                    // failure the exception is rethrown to the caller.
                    if (tries > MaxRetries)
                    {
                        throw;
                    }
                    // Short pause between attempts; this blocks the calling thread, so on the UI
                    // thread the window stalls for the whole retry sequence.
                    Thread.Sleep(5);
                }
            }
        }

        /// <summary>
        /// Zero means a single attempt with no retries, and the failure is passed to the caller.
        /// </summary>
        public int MaxRetries { get; set; }

        public GTRetryOnExceptionAttribute()
        {
            MaxRetries = 20;
        }
    }
}
