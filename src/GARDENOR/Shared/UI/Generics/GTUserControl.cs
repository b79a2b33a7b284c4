/*
 * A base user control that carries the id and access group type of the configuration section it
 * shows. When it is constructed, it subscribes to four messenger messages. Two of them expand or
 * collapse named Expanders, and the other two set the visibility of its element named "Sections"
 * according to whether the message's id and type match its own.
 */
using CommunityToolkit.Mvvm.Messaging;
using GARDENOR.Context;
using GARDENOR.Messages;
using GARDENOR.Shared.ViewModel;
using Shared;
using Shared.DB.Enums;
using Shared.Extensions;
using System.Windows;
using System.Windows.Controls;

namespace GARDENOR.Shared.UI.Generics;

public class GTUserControl : UserControl
{
    // ReSharper disable once InconsistentNaming
    protected readonly GTAccessGroupType Type;

    // ReSharper disable once InconsistentNaming
    protected long Id;

    /// <summary>
    /// With only an id, the access group type defaults to Standard.
    /// </summary>
    public GTUserControl(long id) : this(id, GTAccessGroupType.Standard)
    {
    }

    public GTUserControl(long id, GTAccessGroupType groupType)
    {
        Id = id;
        Type = groupType;
        // The control registers itself as the recipient, so each handler below acts only on this
        // control's own named elements.
        global::Shared.Messages.Impl.GTMessenger.Register<GTSectionExpanded>(this, SectionExpanded);
        global::Shared.Messages.Impl.GTMessenger.Register<GTSectionClosed>(this, SectionClosed);
        global::Shared.Messages.Impl.GTMessenger.Register<GTSectionToShow>(this, SectionToShow);
        global::Shared.Messages.Impl.GTMessenger.Register<GTDetailChangedMessage>(this,OnDetailChanged);
    }

    /// <summary>
    /// The Tag is the lookup key. The tooltip is suppressed when the data context's GetToolTip
    /// returns nothing or empty text.
    /// </summary>
    protected void RefreshToolTipValues(object sender, ToolTipEventArgs e)
    {
        if (sender is not FrameworkElement element)
        {
            return;
        }
        var tooltip = (DataContext as IGTHasToolTip)?.GetToolTip(element.Tag.ToString());
        if (element.ToolTip is not ToolTip control) return;
        control.DataContext = tooltip;
        if (tooltip is not null && !tooltip.Value.IsEmpty()) return;
        control.IsOpen = false;
        e.Handled = true;
    }

    private void OnDetailChanged(object recipient, GTDetailChangedMessage message)
    {
        // When ShowConfigPath is set, only controls with id 1 and Standard type stay visible.
        // Otherwise each control shows its own section, because its own id and type always match.
        SectionToShow(recipient,
            GTContextProvider.LazyLoadContext.Globals.Value.ShowConfigPath
                ? new GTSectionToShow(1L, GTAccessGroupType.Standard)
                : new GTSectionToShow(Id, Type));
    }

    private void SectionClosed(object recipient, GTSectionClosed message)
    {
        // A name that matches no Expander in this control is ignored.
        if (FindName(message.Name) is not Expander control)
        {
            return;
        }
        control.IsExpanded = false;
    }

    private void SectionExpanded(object recipient, GTSectionExpanded message)
    {
        if (FindName(message.Name) is not Expander control)
        {
            return;
        }
        control.IsExpanded = true;
    }

    private void SectionToShow(object recipient, GTSectionToShow message)
    {
        try
        {
            if (FindName("Sections") is not FrameworkElement control)
            {
                return;
            }
            // Both the id and the type must match. A message for (5, Unit) shows a control with Id
            // 5 and type Unit but collapses one with Id 5 and type Standard.
            control.Visibility = message.SectionToShowWithId == Id && Type == message.AccessGroupType
                ? Visibility.Visible
                : Visibility.Collapsed;
        }
        catch
        {
            
        }
    }
}
