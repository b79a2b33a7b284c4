/*
 * Declares attributes that carry data only and may be placed only on properties. Each can be
 * applied at most once per property, which is the AttributeUsage default. One attribute holds a
 * sort order, the tooltip and help attributes hold a resource id or help id for one control kind
 * each, one describes an extra button, and three are empty markers.
 */
using System;

namespace GARDENOR.Models;

/// <summary>
/// Marks for the property editor of the project view models: order, tooltips and help pages of
/// the editor controls, an extra button, and how a property is reset or laid out.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class GTPropertyOrderAttribute(int order) : Attribute
{
    /// <summary>
    /// The primary-constructor value is copied into a get-only property, so the order cannot change
    /// once the attribute is applied.
    /// </summary>
    public int Order { get; } = order;
}

[AttributeUsage(AttributeTargets.Property)]
public sealed class GTPropertyButtonAttribute : Attribute
{
    /// <summary>
    /// These are named arguments: each is optional and stays null when it is left out.
    /// </summary>
    public string TooltipResId { get; set; }
    public string IconKey { get; set; }
    public string CommandParameter { get; set; }
}

[AttributeUsage(AttributeTargets.Property)]
public sealed class GTTextBoxTooltipAttribute : Attribute
{
    public string TooltipResId { get; set; }
}

[AttributeUsage(AttributeTargets.Property)]
public sealed class GTCheckBoxTooltipAttribute : Attribute
{
    public string TooltipResId { get; set; }
}

[AttributeUsage(AttributeTargets.Property)]
public sealed class GTComboBoxTooltipAttribute : Attribute
{
    public string TooltipResId { get; set; }
}

[AttributeUsage(AttributeTargets.Property)]
public sealed class GTTextBoxHelpContextIdAttribute : Attribute
{
    public string Id { get; set; }
}

[AttributeUsage(AttributeTargets.Property)]
public sealed class GTCheckBoxHelpContextIdAttribute : Attribute
{
    public string Id { get; set; }
}

[AttributeUsage(AttributeTargets.Property)]
public sealed class GTComboBoxHelpContextIdAttribute : Attribute
{
    public string Id { get; set; }
}

/// <summary>
/// Marker attribute with no data; only its presence on a property counts.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class GTResetableAttribute : Attribute;

[AttributeUsage(AttributeTargets.Property)]
public sealed class GTIgnoreForContainerAttribute : Attribute;

[AttributeUsage(AttributeTargets.Property)]
public sealed class InlinePropertyAttribute : Attribute;
