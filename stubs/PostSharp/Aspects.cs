// Stand-in for PostSharp (PostSharp.Aspects): aspect base types and advice arguments; nothing is woven.
using System;
using System.Collections.Generic;

namespace PostSharp.Aspects
{
    public abstract class TypeLevelAspect : Attribute
    {
    }

    /// <summary>The introductions of [IntroduceInterface]/[IntroduceMember] aspects are made by stubs/PostSharp/Generator.</summary>
    public abstract class InstanceLevelAspect : TypeLevelAspect
    {
        public virtual object CreateInstance(AdviceArgs adviceArgs) => MemberwiseClone();

        public virtual void RuntimeInitializeInstance()
        {
        }
    }

    /// <summary>
    /// No weaver applies this aspect in these stubs, so OnEntry and OnExit are never called, unlike
    /// PostSharp, which calls them around each target method.
    /// </summary>
    public abstract class OnMethodBoundaryAspect : Attribute
    {
        public virtual void OnEntry(MethodExecutionArgs args)
        {
        }

        public virtual void OnExit(MethodExecutionArgs args)
        {
        }
    }

    public abstract class MethodInterceptionAspect : Attribute
    {
        public virtual void OnInvoke(MethodInterceptionArgs args) => args.Proceed();
    }

    public class AdviceArgs
    {
        public AdviceArgs(object instance)
        {
        }
    }

    public class MethodExecutionArgs
    {
    }

    public abstract class MethodInterceptionArgs
    {
        public abstract void Proceed();
    }

    public interface IAspectProvider
    {
        IEnumerable<AspectInstance> ProvideAspects(object targetElement);
    }

    public sealed class AspectInstance
    {
        public AspectInstance(object targetElement, object aspect)
        {
        }
    }

    public sealed class CustomAttributeIntroductionAspect
    {
        public CustomAttributeIntroductionAspect(PostSharp.Reflection.ObjectConstruction attribute)
        {
        }
    }
}
