/*
 * PostSharp method-boundary aspect that serializes calls: OnEntry takes a Monitor lock on the
 * aspect instance's list and OnExit releases it, so threads sharing one aspect instance run the
 * guarded method one at a time. The same thread may re-enter, because Monitor locks are reentrant.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using PostSharp.Aspects;
using PostSharp.Aspects.Configuration;
using PostSharp.Extensibility;
using PostSharp.Serialization;

namespace Shared.Aspects
{
    [PSerializable]
    [MulticastAttributeUsage(MulticastTargets.Method, PersistMetaData = true)]
    [LinesOfCodeAvoided(1)]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class GTBlockAndReleaseAttribute : OnMethodBoundaryAspect
    {
        public GTBlockAndReleaseAttribute()
        {
        }

        /// <summary>
        /// Serves only as the lock object for Monitor; its contents are never read or changed.
        /// </summary>
        private List<string> _objSync = new();

        public override void OnEntry(MethodExecutionArgs args)
        {
            Monitor.Enter(_objSync);
        }
        
        public override void OnExit(MethodExecutionArgs args)
        {
            Monitor.Exit(_objSync);
        }
    }
}
