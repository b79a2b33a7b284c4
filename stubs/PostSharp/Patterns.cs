// Stand-in for PostSharp (PostSharp.Patterns.*): model, threading, XAML, contract and logging attributes. [NotifyPropertyChanged]
// classes are woven by PropertyChanged.Fody, [Dispatched]/[Background] methods by stubs/PostSharp/Weaver; the rest are plain markers.
using System;

namespace PostSharp.Patterns.Model
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class NotifyPropertyChangedAttribute : Attribute
    {
        /// <summary>
        /// Only ExcludeExplicitProperties is read, by stubs/PostSharp/Weaver. PreventFalsePositives
        /// and AttributeInheritance change nothing here, unlike PostSharp.
        /// </summary>
        public bool ExcludeExplicitProperties { get; set; }

        public bool PreventFalsePositives { get; set; }

        public PostSharp.Extensibility.MulticastInheritance AttributeInheritance { get; set; }
    }

    public sealed class IgnoreAutoChangeNotificationAttribute : Attribute
    {
    }

    public sealed class ExplicitNotificationAttribute : Attribute
    {
    }

    public sealed class SafeForDependencyAnalysisAttribute : Attribute
    {
    }

    public sealed class ReactiveAttribute : Attribute
    {
    }

    public sealed class AggregationAttribute : Attribute
    {
    }

    public sealed class ChildAttribute : Attribute
    {
    }

    public sealed class OwnedAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class DependsOnAttribute : Attribute
    {
        public DependsOnAttribute(params string[] dependencies)
        {
        }
    }
}

namespace PostSharp.Patterns.Threading
{
    public sealed class DispatchedAttribute : Attribute
    {
    }

    public sealed class BackgroundAttribute : Attribute
    {
    }

    public sealed class DispatchedObjectAttribute : Attribute
    {
    }

    public sealed class UIThreadAttribute : Attribute
    {
    }
}

namespace PostSharp.Patterns.Xaml
{
    public sealed class DependencyObjectAttribute : Attribute
    {
    }

    public sealed class DependencyPropertyAttribute : Attribute
    {
    }
}

namespace PostSharp.Patterns.Contracts
{
    /// <summary>
    /// Parameters marked with this get no null check, unlike PostSharp, which throws on null.
    /// </summary>
    public sealed class RequiredAttribute : Attribute
    {
    }
}

namespace PostSharp.Patterns.Diagnostics
{
    public sealed class LogAttribute : Attribute
    {
        public bool AttributeExclude { get; set; }
    }
}
