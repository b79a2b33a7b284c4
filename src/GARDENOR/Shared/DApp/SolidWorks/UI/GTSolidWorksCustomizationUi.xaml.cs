/*
 * Shows the SolidWorks customization panel as a WPF user control bound to a
 * GTSolidWorksInfoViewModel. The constructor shows or hides buttons from the user's rights. It
 * fills GridHolder with one GTSelectableItems per paged group of options and adds tagged options
 * when the project is still alive. Size changes of the main window, and the control's own
 * render-size changes (debounced by a timer), run CheckVisibilityStates. That method collapses
 * option columns that do not fit and toggles the "show more" button. Button handlers send
 * GTShowAppInformation messages and log telemetry. Event subscriptions go through
 * WeakEventManager, and the finalizer removes the window and timer handlers.
 */
using Application = System.Windows.Application;
using UserControl = System.Windows.Controls.UserControl;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using CreoApp.DApp.Creo;
using static GARDENOR.Context.GTContextProvider;
using GARDENOR.Core.DApp.SolidWorks;
using GARDENOR.Shared.DApp.Creo.UI;
using GARDENOR.Shared.DApp.UI;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.ValidationContext;
using PostSharp.Patterns.Model;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Shared.DApp.SolidWorks.UI;

/// <summary>
///     Interaction logic for GTSolidWorksCustomizationUi.xaml
/// </summary>
///
public partial  class GTSolidWorksCustomizationUi : UserControl
{
    private readonly GTSolidWorksInfoViewModel _model;
    private readonly Lazy<GTGlobals> _globalsLazy = LazyLoadContext.Globals;
    private GTGlobals Globals => _globalsLazy.Value;
    /// <summary>
    /// Starts disabled with a 1500 ms interval; each render-size change restarts it, so
    /// CheckVisibilityStates runs once, 1.5 s after resizing stops.
    /// </summary>
    private readonly DispatcherTimer _resizeTimer = new(){Interval = new TimeSpan(0, 0, 0, 0, 1500), IsEnabled = false};
    private readonly Lazy<GTUserContext> _userContextLazy = LazyLoadContext.UserContext;
    private GTUserContext UserContext => _userContextLazy.Value;
    private readonly Lazy<GTValidationContext> _validationContextLazy = LazyLoadContext.ValidationContext;
    private GTValidationContext ValidationContext => _validationContextLazy.Value;
    /// <summary>
    /// Index i holds the widest ActualWidth ever seen for the i-th child of GridHolder; entries
    /// only grow and are never reset, and the list is created on the first CheckVisibilityStates
    /// call.
    /// </summary>
    private List<double> _maxWidthSelectables;

    public GTSolidWorksCustomizationUi(GTSolidWorksInfoViewModel model)
    {
        InitializeComponent();
        _model = model;
        DataContext = model;
        // Weak subscriptions, so the view model's collections hold no strong reference to this
        // control.
        WeakEventManager<ObservableCollection<GTProjectOptionsInfo>, System.Collections.Specialized.NotifyCollectionChangedEventArgs>.AddHandler(_model.SelectableConfigProViewModelAllFiltered, "CollectionChanged", OnCollectionChanged);

        WeakEventManager<ObservableCollection<ObservableCollection<GTProjectOptionsInfo>>, System.Collections.Specialized.NotifyCollectionChangedEventArgs>.AddHandler(_model.SelectableConfigProsPaged, "CollectionChanged", SelectableConfigProsPagedOnCollectionChanged);

        if (model.LangIsSelectable != global::Shared.Enums.SUT.GTYesNo.Yes)
        {
            LangSelectable.Visibility = Visibility.Collapsed;
        }

        CustomizationUi.Visibility = UserContext.UserRights.CanSeeUserCustomUi
            ? Visibility.Visible
            : Visibility.Collapsed;

        PrjInfo.Visibility = UserContext.UserRights.CanSeeProjectInformation
            ? Visibility.Visible
            : Visibility.Collapsed;
        // The license button needs only one of the two rights.
        LicButton.Visibility = UserContext.UserRights.CanSeeLicenses || UserContext.UserRights.CanBorrowLicenses
            ? Visibility.Visible
            : Visibility.Collapsed;

        // SelectableConfigProsPagedOnCollectionChanged rebuilds GridHolder the same way whenever
        // the paged collection changes.
        foreach (var item in model.SelectableConfigProsPaged)
        {
            GridHolder.Children.Add(new GTSelectableItems(item));
        }

        // Prj is a weak reference; if its target is gone, no tag panel is added.
        if (model.Prj.TryGetTarget(out var prj))
        {
            TagHolder.Children.Add(new TaggedOptions(prj));
        }

        // Subscribes to whatever MainWindow is current at construction time.
        WeakEventManager<Window, SizeChangedEventArgs>.AddHandler(Application.Current.MainWindow, "SizeChanged", MainWindowOnSizeChanged);

        WeakEventManager<DispatcherTimer, EventArgs>.AddHandler(_resizeTimer, "Tick", ResizeTimer_Tick);
    }

    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
        base.OnRenderSizeChanged(sizeInfo);
        // Stop followed by Start resets the interval, so the tick waits a full 1.5 s after the
        // latest size change.
        _resizeTimer.IsEnabled = true;
        _resizeTimer.Stop();
        _resizeTimer.Start();
    }

    private void CheckVisibilityStates()
    {
        var sw = Application.Current.MainWindow;
        if (sw == null) return;
        // Available width is the main window's ActualWidth minus a fixed 262.
        var width = (sw.ActualWidth - 262);
        var selectables = GridHolder.Children;
        if (_maxWidthSelectables == null)
        {
            _maxWidthSelectables = new List<double>();
        }

        var cols = 1;
        // First pass records each column's widest width, e.g. widths [120, 90] then, on a later
        // call, [100, 130] leave the list as [120, 130].
        foreach (FrameworkElement selectable in selectables.Cast<FrameworkElement>())
        {
            if (_maxWidthSelectables.Count < cols)
            {
                _maxWidthSelectables.Add(selectable.ActualWidth);
            }
            else if (selectable.ActualWidth > _maxWidthSelectables[cols - 1])
            {
                _maxWidthSelectables[cols - 1] = selectable.ActualWidth;
            }

            cols++;
        }

        // Second pass adds column widths from the left margins; with margins 10, a width limit of
        // 300 and columns [120, 130, 100], the running totals 130 and 260 stay visible and 360
        // collapses the third.
        var curWidth = GridHolder.Margin.Left + Margin.Left;
        var index = 0;
        var hide = false;
        foreach (FrameworkElement selectable in selectables.Cast<FrameworkElement>())
        {
            // The first pass guarantees at least one entry per child, so this index is in range;
            // because widths are non-negative, once a column is collapsed all later ones collapse
            // too.
            curWidth += _maxWidthSelectables[index];
            if (curWidth > width)
            {
                selectable.Visibility = Visibility.Collapsed;
                hide = true;
            }
            else
            {
                selectable.Visibility = Visibility.Visible;
            }

            index++;
        }

        // Also shows the button when the full option list has more than ten entries for each paged
        // group.
        if (_model.SelectableConfigProViewModelAll.Count > (10 * _model.SelectableConfigProsPaged.Count))
        {
            hide = true;
        }

        ShowMoreSelectables.Visibility = hide ? Visibility.Visible : Visibility.Collapsed;
    }

    private void Config_Click(object sender, RoutedEventArgs e)
    {
        GTMessenger.Send(new GTShowAppInformation(true));
        Globals.TelemetryProxy.SendStoryLine("Swx_Config_Btn_Click");
        // Marking each click handled keeps it from bubbling to parent elements.
        e.Handled = true;
    }

    private void CustomizationUi_Click(object sender, RoutedEventArgs e)
    {
        GTMessenger.Send(new GTShowAppInformation(true, 6));
        Globals.TelemetryProxy.SendStoryLine("Swx_Backup_Btn_Click");
        e.Handled = true;
    }

    /// <summary>
    /// Depth-first search of the visual tree that returns the first T found, or null. When
    /// childName is given, a T with a different Name is skipped without searching its descendants.
    /// </summary>
    private static T FindChild<T>(DependencyObject parent, string childName)
        where T : DependencyObject
    {
        // Confirm parent is valid.
        if (parent == null) return null;

        T foundChild = null;

        var childrenCount = VisualTreeHelper.GetChildrenCount(parent);
        for (var i = 0; i < childrenCount; i++)
        {
            var child = VisualTreeHelper.GetChild(parent, i);

            // If the child is not of the request child type child
            var childType = child as T;
            if (childType == null)
            {
                // recursively drill down the tree
                foundChild = FindChild<T>(child, childName);

                // If the child is found, break so we do not overwrite the found child. 
                if (foundChild != null) break;
            }
            else if (!string.IsNullOrEmpty(childName))
            {
                if (child is not FrameworkElement frameworkElement || frameworkElement.Name != childName) continue;

                // If the child's name is set for search
                foundChild = (T)child;
                break;
            }
            else
            {
                // child element found.
                foundChild = (T)child;
                break;
            }
        }

        return foundChild;
    }

    /// <summary>
    /// Swallows double-clicks on the language selector so they do not reach parent handlers.
    /// </summary>
    private void LangSelectable_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        e.Handled = true;
    }

    private void License_Click(object sender, RoutedEventArgs e)
    {
        GTMessenger.Send(new GTShowAppInformation(true, (int)GTAppInformationType.Licenses));
        Globals.TelemetryProxy.SendStoryLine("Swx_License_Btn_Click");
        e.Handled = true;
    }

    private void MainWindowOnSizeChanged(object sender, SizeChangedEventArgs e)
    {
        CheckVisibilityStates();
    }

    private void MoreSelect_Click(object sender, RoutedEventArgs e)
    {
        GTMessenger.Send(new GTShowAppInformation(true, 5));
        e.Handled = true;
    }

    private void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        if (_model.Prj.TryGetTarget(out var prj))
        {
            // An option counts when any ';'-separated FileName entry has exactly one dot ("a.prt"
            // splits into 2 parts, "a.b.prt" into 3), or when that entry contains the Tag of any
            // enabled project tag.
            var selectable = _model.SelectableConfigProViewModelAll
                .Where(x => Array.Exists(x.FileName.Split(';'),
                                y => y.Split('.').Length == 2)
                            || prj.TagList.Where(t => t.Enabled)
                                .Any(s => Array.Exists(x.FileName.Split(';'), y => y.Contains(s.Tag))))
                .ToList();

            // The threshold is ItemsPerPage (4 when unset) times ten; with the default, 41
            // selectable options show the button and 40 hide it.
            if (selectable.Count > ((ValidationContext.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>().ItemsPerPage ?? 4) * 10))
            {
                ShowMoreSelectables.Visibility = Visibility.Visible;
            }
            else
            {
                ShowMoreSelectables.Visibility = Visibility.Collapsed;
            }
        }
    }


    private void PrjInfo_Click(object sender, RoutedEventArgs e)
    {
        GTMessenger.Send(new GTShowAppInformation(true, (int)GTAppInformationType.Prj));
        Globals.TelemetryProxy.SendStoryLine("Swx_Info_Btn_Click");
        e.Handled = true;
    }

    private void ResizeTimer_Tick(object sender, EventArgs e)
    {
        // Disabling the timer makes it fire once per burst of size changes.
        _resizeTimer.IsEnabled = false;
        CheckVisibilityStates();
    }

    private void Save_Click(object sender, RoutedEventArgs e)
    {
        GTMessenger.Send(new GTShowAppInformation(true, (int)GTAppInformationType.Save));
        Globals.TelemetryProxy.SendStoryLine("Swx_Save_Btn_Click");
        e.Handled = true;
    }

    private void SelectableConfigProsPagedOnCollectionChanged(object sender,
        System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // Any change rebuilds every item from scratch, then asks the model to revalidate.
        GridHolder.Children.Clear();
        foreach (var item in _model.SelectableConfigProsPaged)
        {
            GridHolder.Children.Add(new GTSelectableItems(item));
        }

        _model.ReValidate(true);
    }

    private void Test(object sender, SelectionChangedEventArgs e)
    {
        LangSelectable.Items.Refresh();
        // Refreshes the items view, then cycles visibility through Hidden and Visible before
        // restoring the saved value, so a collapsed selector stays collapsed.
        var vis = LangSelectable.Visibility;
        LangSelectable.Visibility = Visibility.Hidden;
        LangSelectable.Visibility = Visibility.Visible;
        LangSelectable.Visibility = vis;
    }

    ~GTSolidWorksCustomizationUi()
    {
        // Runs on the finalizer thread; any exception from removing the handlers is swallowed so
        // the finalizer never throws.
        try
        {
            WeakEventManager<Window, SizeChangedEventArgs>.RemoveHandler(Application.Current.MainWindow, "SizeChanged", MainWindowOnSizeChanged);

            WeakEventManager<DispatcherTimer, EventArgs>.RemoveHandler(_resizeTimer, "Tick", ResizeTimer_Tick);
        }
        catch
        {
        }
    }
}
