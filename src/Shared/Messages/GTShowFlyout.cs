using System;
using System.Windows;

namespace Shared.Messages;

public class GTShowFlyout
{
    public FrameworkElement Content { get; }

    public UIElement InformationUi { get; }

    public GTFlyoutPosition Position { get; }

    public Action PostLoad { get; }

    public bool Show { get; }

    /// <summary>
    /// Content variant: InformationUi stays null, and content and PostLoad are optional.
    /// </summary>
    public GTShowFlyout(
        GTFlyoutPosition position,
        bool show,
        FrameworkElement content = null,
        Action postLoad = null
    )
    {
        PostLoad = postLoad;
        Position = position;
        Show = show;
        Content = content;
    }

    /// <summary>
    /// Information variant: Content and PostLoad stay null, so receivers check which one is set.
    /// </summary>
    public GTShowFlyout(GTFlyoutPosition position, bool show, UIElement informationUi)
        : this(position, show) => InformationUi = informationUi;

    /// <summary>
    /// Enum for Flyout position
    /// </summary>
    public enum GTFlyoutPosition
    {
        /// <summary>
        /// The top
        /// </summary>
        Top,

        /// <summary>
        /// The left
        /// </summary>
        Left,

        /// <summary>
        /// The right
        /// </summary>
        Right,

        /// <summary>
        /// The bottom
        /// </summary>
        Bottom
    }
}
