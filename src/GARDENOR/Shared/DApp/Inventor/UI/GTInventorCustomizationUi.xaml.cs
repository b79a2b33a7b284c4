/*
 * Code-behind for a WPF panel bound to a GTInventorInfoViewModel, which it also uses as its
 * DataContext. The constructor subscribes weakly to two model collections, sets control visibility
 * from model flags and user rights, and fills GridHolder with one GTSelectableItems per page and
 * TagHolder with TaggedOptions. Main-window resizes run CheckVisibilityStates at once, and
 * render-size changes run it through a 1.5 s restartable timer; it collapses page columns that
 * don't fit and toggles ShowMoreSelectables, a button OnCollectionChanged also sets. Button
 * handlers send GTShowAppInformation messages with numeric codes. Unloaded removes the collection
 * handlers, and the finalizer removes the window and timer handlers.
 */
using Application = System.Windows.Application;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using CreoApp.DApp.Creo;
using GARDENOR.Context;
using GARDENOR.Core.DApp.Inventor;
using GARDENOR.Shared.DApp.Creo.UI;
using GARDENOR.Shared.DApp.UI;
using GARDENOR.Shared.DApp.ViewModel;
using Shared.Enums.SUT;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Shared.DApp.Inventor.UI
{
    ///     <summary>
    ///         Interaction logic for GTInventorCustomizationUi.xaml
    ///     </summary>
    public partial class GTInventorCustomizationUi
    {
        /// <summary>
        /// Source of the page collections, the full and filtered option lists, the project weak
        /// reference and ReValidate; it is never replaced after construction.
        /// </summary>
        private readonly GTInventorInfoViewModel _model;

        private readonly Lazy<GTGlobals> _globalsLazy = GTContextProvider.LazyLoadContext.Globals;

        /// <summary>
        /// Debounce timer: it starts disabled, and OnRenderSizeChanged restarts it, so
        /// CheckVisibilityStates runs once, 1500 ms after the last render-size change.
        /// </summary>
        private readonly DispatcherTimer _resizeTimer = new()
        {
            Interval = new TimeSpan(0, 0, 0, 0, 1500),
            IsEnabled = false
        };

        /// <summary>
        /// Widest ActualWidth seen for each GridHolder child position, indexed by position. Entries
        /// only grow and survive grid rebuilds, so a position keeps reserving its largest width
        /// even after its column shrinks. It stays null until the first CheckVisibilityStates.
        /// </summary>
        private List<double> _maxWidthSelectables;

        private readonly Lazy<ValidationContext.GTUserContext> _userContextLazy = GTContextProvider.LazyLoadContext.UserContext;

        private readonly Lazy<ValidationContext.GTValidationContext> _validationContextLazy = GTContextProvider.LazyLoadContext.ValidationContext;

        /// <summary>
        /// The three contexts resolve lazily on first use; UserContext is first read inside the
        /// constructor.
        /// </summary>
        private GTGlobals Globals => _globalsLazy.Value;

        private ValidationContext.GTUserContext UserContext => _userContextLazy.Value;

        private ValidationContext.GTValidationContext ValidationContext => _validationContextLazy.Value;

        public GTInventorCustomizationUi(GTInventorInfoViewModel model)
        {
            InitializeComponent();
            _model = model;
            DataContext = model;

            // Weak subscriptions keep the model's collections from holding this control alive;
            // changes to the filtered list only re-evaluate the "show more" button.
            WeakEventManager<
                    System.Collections.ObjectModel.ObservableCollection<GTProjectOptionsInfo>,
                    System.Collections.Specialized.NotifyCollectionChangedEventArgs>
                .AddHandler(_model.SelectableConfigProViewModelAllFiltered, nameof(_model.SelectableConfigProViewModelAllFiltered.CollectionChanged),
                    OnCollectionChanged);

            // Any change to the page collection rebuilds every column in GridHolder.
            WeakEventManager<
                        System.Collections.ObjectModel.ObservableCollection<
                            System.Collections.ObjectModel.ObservableCollection<GTProjectOptionsInfo>>,
                        System.Collections.Specialized.NotifyCollectionChangedEventArgs>
                    .AddHandler(_model.SelectableConfigProsPaged, nameof(_model.SelectableConfigProsPaged.CollectionChanged),
                        SelectableConfigProsPagedOnCollectionChanged);

            if (model.LangIsSelectable != GTYesNo.Yes)
            {
                LangSelectable.Visibility = Visibility.Collapsed;
            }

            // Mode selection is disabled unless the model allows it with GTYesNo.Yes.
            ReadOnlyMode.IsEnabled = model.CanSelectMode == GTYesNo.Yes;

            CustomizationUi.Visibility = UserContext.UserRights.CanSeeUserCustomUi ? Visibility.Visible : Visibility.Collapsed;
            PrjInfo.Visibility = UserContext.UserRights.CanSeeProjectInformation ? Visibility.Visible : Visibility.Collapsed;

            // Columns are added in page order; CheckVisibilityStates matches each child to its
            // width slot by this position.
            foreach (var prosPaged in model.SelectableConfigProsPaged)
            {
                GridHolder.Children.Add(new GTSelectableItems(prosPaged));
            }

            // ProjectRef is a weak reference; if the project has already been collected, no tag
            // options are shown.
            if (model.ProjectRef.TryGetTarget(out var project))
            {
                TagHolder.Children.Add(new TaggedOptions(project));
            }

            WeakEventManager<Window, SizeChangedEventArgs>.AddHandler(Application.Current.MainWindow, nameof(Window.SizeChanged), MainWindowOnSizeChanged);
            WeakEventManager<DispatcherTimer, EventArgs>.AddHandler(_resizeTimer, nameof(_resizeTimer.Tick), ResizeTimer_Tick);
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // Stop followed by Start restarts the interval, so repeated size changes keep pushing
            // the tick back.
            _resizeTimer.IsEnabled = true;
            _resizeTimer.Stop();
            _resizeTimer.Start();
        }

        private void CheckVisibilityStates()
        {
            // Without a main window there is no width to measure, so visibility stays as it is.
            if (Application.Current.MainWindow is not { } mWin)
            {
                return;
            }

            // The available width is the window's actual width less a fixed 262 pixels.
            var actWidth = mWin.ActualWidth - 262;
            var children = GridHolder.Children;
            if (_maxWidthSelectables == null)
            {
                _maxWidthSelectables = [];
            }

            // cnter is one-based: when it exceeds the list count, this position has no recorded
            // width yet and gets one appended.
            var cnter = 1;
            foreach (FrameworkElement frameworkElement in children.Cast<FrameworkElement>())
            {
                if (_maxWidthSelectables.Count < cnter)
                {
                    _maxWidthSelectables.Add(frameworkElement.ActualWidth);
                }
                else if (frameworkElement.ActualWidth > _maxWidthSelectables[cnter - 1])
                {
                    _maxWidthSelectables[cnter - 1] = frameworkElement.ActualWidth;
                }

                cnter++;
            }

            // Widths are summed cumulatively from the two left margins. Example: margins 10 + 10,
            // widths 300 each, window 1000 (available 738): 320 and 620 fit, 920 does not, so the
            // third column collapses. Because recorded widths are non-negative, every column after
            // the first collapsed one also collapses.
            var testWidth = GridHolder.Margin.Left + Margin.Left;
            var cnter2 = 0;
            var hasHiddenElements = false;
            foreach (FrameworkElement frameworkElement in children.Cast<FrameworkElement>())
            {
                testWidth += _maxWidthSelectables[cnter2];

                if (testWidth > actWidth)
                {
                    frameworkElement.Visibility = Visibility.Collapsed;
                    hasHiddenElements = true;
                }
                else
                {
                    frameworkElement.Visibility = Visibility.Visible;
                }

                cnter2++;
            }

            // The button is also needed when the full list has more than ten items per page; e.g.
            // 3 pages and 31 items.
            if (_model.SelectableConfigProViewModelAll.Count > 10 * _model.SelectableConfigProsPaged.Count)
            {
                hasHiddenElements = true;
            }

            ShowMoreSelectables.Visibility = hasHiddenElements ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Each button handler sends a GTShowAppInformation with its own code, and most also log a
        /// telemetry story line. Marking the event handled stops it from bubbling to parent
        /// elements.
        /// </summary>
        private void Config_Click(object sender, RoutedEventArgs e)
        {
            GTMessenger.Send<GTShowAppInformation>(new GTShowAppInformation(true, 3));
            Globals.TelemetryProxy.SendStoryLine("Inv_Config_Btn_Click");
            e.Handled = true;
        }

        private void ConfigUi_Click(object sender, RoutedEventArgs e)
        {
            GTMessenger.Send<GTShowAppInformation>(new GTShowAppInformation(true, 4));
            Globals.TelemetryProxy.SendStoryLine("Inv_ConfigUi_Btn_Click");
            e.Handled = true;
        }

        private void CustomizationUi_Click(object sender, RoutedEventArgs e)
        {
            GTMessenger.Send<GTShowAppInformation>(new GTShowAppInformation(true, 6));
            Globals.TelemetryProxy.SendStoryLine("Inv_Backup_Btn_Click");
            e.Handled = true;
        }

        /// <summary>
        /// Depth-first search of the visual tree. It returns the first T whose Name equals
        /// childName, or the first T of any name when childName is null or empty, and null when
        /// nothing matches or parent is null. A T with a different name is skipped without
        /// searching its own children.
        /// </summary>
        private static T FindChild<T>(DependencyObject parent, string childName)
            where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }

            T foundChild = null;

            var childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (var i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                // If the child is not of the request child type child
                if (child is not T castedChild)
                {
                    // recursively drill down the tree
                    foundChild = FindChild<T>(child, childName);

                    // If the child is found, break so we do not overwrite the found child. 
                    if (foundChild != null)
                    {
                        break;
                    }
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    // If the child's name is set for search
                    if (child is not FrameworkElement frameworkElement || frameworkElement.Name != childName)
                    {
                        continue;
                    }

                    // if the child's name is of the request name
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
        /// Only the collection handlers are removed here; the window and timer handlers stay until
        /// the finalizer runs.
        /// </summary>
        private void GTInventorCustomizationUi_OnUnloaded(object sender, RoutedEventArgs e)
        {
            WeakEventManager<System.Collections.ObjectModel.ObservableCollection<GTProjectOptionsInfo>,
                    System.Collections.Specialized.NotifyCollectionChangedEventArgs>
                .RemoveHandler(_model.SelectableConfigProViewModelAllFiltered, nameof(_model.SelectableConfigProViewModelAllFiltered.CollectionChanged),
                    OnCollectionChanged);

            WeakEventManager<
                        System.Collections.ObjectModel.ObservableCollection<
                            System.Collections.ObjectModel.ObservableCollection<GTProjectOptionsInfo>>,
                        System.Collections.Specialized.NotifyCollectionChangedEventArgs>
                    .RemoveHandler(_model.SelectableConfigProsPaged, nameof(_model.SelectableConfigProsPaged.CollectionChanged),
                        SelectableConfigProsPagedOnCollectionChanged);
        }

        /// <summary>
        /// Marking the double-click handled keeps it from reaching the controls that contain the
        /// language selector.
        /// </summary>
        private void LangSelectable_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Window resizes are not debounced; the check runs on every SizeChanged event.
        /// </summary>
        private void MainWindowOnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            CheckVisibilityStates();
        }

        /// <summary>
        /// Requests code 5 without logging telemetry.
        /// </summary>
        private void MoreSelect_Click(object sender, RoutedEventArgs e)
        {
            GTMessenger.Send<GTShowAppInformation>(new GTShowAppInformation(true, 5));
            e.Handled = true;
        }

        /// <summary>
        /// The handler is wired to the filtered list, yet it counts the full list again. An item
        /// counts if any of its semicolon-separated file names has exactly one dot, e.g. "a.cfg;b",
        /// or contains the tag of an enabled project tag. With ItemsPerPage missing, the default of
        /// 4 makes the threshold 40, so 41 items show the button.
        /// </summary>
        private void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (_model.ProjectRef.TryGetTarget(out var prj))
            {
                var lst = _model.SelectableConfigProViewModelAll.Where(x => x.FileName.Split(';').Any(y => y.Split(".").Length == 2) ||
                                                                            prj.TagList.Where(t => t.Enabled).Any(s => x.FileName
                                                                                .Split(';')
                                                                                .Any(y => y.Contains(s.Tag))))
                    .ToList();

                var count1 = lst.Count;
                var count2 = ValidationContext.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>().ItemsPerPage.GetValueOrDefault(4);
                if (count1 > count2 * 10)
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
            GTMessenger.Send<GTShowAppInformation>(new GTShowAppInformation(true, 2));
            Globals.TelemetryProxy.SendStoryLine("Inv_Info_Btn_Click");
            e.Handled = true;
        }

        /// <summary>
        /// Disabling the timer makes each burst of render-size changes lead to just one check.
        /// </summary>
        private void ResizeTimer_Tick(object sender, EventArgs e)
        {
            _resizeTimer.IsEnabled = false;
            CheckVisibilityStates();
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            GTMessenger.Send<GTShowAppInformation>(new GTShowAppInformation(true, 7));
            Globals.TelemetryProxy.SendStoryLine("Inv_Save_Btn_Click");
            e.Handled = true;
        }

        /// <summary>
        /// All columns are rebuilt from the current pages, then the model is revalidated with true.
        /// Widths recorded for earlier columns still apply to the new columns by position.
        /// </summary>
        private void SelectableConfigProsPagedOnCollectionChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            GridHolder.Children.Clear();
            foreach (var prosPaged in _model.SelectableConfigProsPaged)
            {
                GridHolder.Children.Add(new GTSelectableItems(prosPaged));
            }

            _model.ReValidate(true);
        }

        /// <summary>
        /// The item list is refreshed first, so the re-layout below measures current content.
        /// </summary>
        private void Test(object sender, SelectionChangedEventArgs e)
        {
            LangSelectable.Items.Refresh();
            // Visibility of elements will be changed by bindings and this code is only needed to extend the control size if needed.
            var visibility = LangSelectable.Visibility;
            LangSelectable.Visibility = Visibility.Hidden;
            LangSelectable.Visibility = Visibility.Visible;
            // The visibility ends at its original value, so only the forced re-layout remains.
            LangSelectable.Visibility = visibility;
        }

        /// <summary>
        /// Finalizers run on the finalizer thread, where reading Application.Current.MainWindow can
        /// throw. The empty catch keeps any such exception from escaping the finalizer.
        /// </summary>
        ~GTInventorCustomizationUi()
        {
            try
            {
                WeakEventManager<Window, SizeChangedEventArgs>.RemoveHandler(Application.Current.MainWindow, nameof(Window.SizeChanged),
                    MainWindowOnSizeChanged);
                WeakEventManager<DispatcherTimer, EventArgs>.RemoveHandler(_resizeTimer, nameof(_resizeTimer.Tick), ResizeTimer_Tick);
            }
            catch
            {
                /* ignored */
            }
        }
    }
}
