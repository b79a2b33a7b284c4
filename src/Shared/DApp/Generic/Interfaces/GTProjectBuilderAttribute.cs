namespace Shared.DApp.Generic.Interfaces;

/// <summary>
/// Marks a project builder that GTClassUtil.GetInstancesForProjectBuilder finds and creates.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class GTProjectBuilderAttribute : Attribute
{
}
