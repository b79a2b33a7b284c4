/*
 * Builds a toolbar-like panel for a project: it fills GridHolder with one GTSelectableItems per
 * page of the view model's paged collection and sets button visibility from user rights and
 * licenses. It then hides strip items that do not fit the main window. The constructor subscribes
 * weakly to two model collections, the main window's SizeChanged and a resize timer. Render size
 * changes restart a 1.5 s timer whose tick runs CheckVisibilityStates, while main window size
 * changes run it at once. Collection changes either rebuild the strip or toggle the show-more
 * button, and most buttons post a GTShowAppInformation message plus a telemetry entry.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using CreoApp.DApp.Creo;
using static GARDENOR.Context.GTContextProvider;
using GARDENOR.Core;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Shared.DApp.UI;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.ValidationContext;
using Shared;
using Shared.Enums.SUT;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Starter.License;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Application = System.Windows.Application;
using Button = System.Windows.Controls.Button;
using ComboBox = System.Windows.Controls.ComboBox;
using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;
using UserControl = System.Windows.Controls.UserControl;

namespace GARDENOR.Shared.DApp.Creo.UI
{
	/// <summary>
	/// Interaktionslogik für GTCreoCustomizationUi.xaml
	/// </summary>
	public partial class GTCreoCustomizationUi : UserControl
	{
		private readonly GTCreoInfoViewModel _model;
		/// <summary>
		/// Holds the largest ActualWidth ever seen for each child position in GridHolder, indexed
		/// by position. Entries only grow and are never removed, so a slot that was once wide keeps
		/// that width in later layout checks.
		/// </summary>
		private List<double> _maxWidthSelectables;
		private GTGlobals Globals => _globalsLazy.Value;
		private GTStarterContext StarterContext => _starterContextLazy.Value;
		private GTUserContext UserContext => _userContextLazy.Value;
		private GTValidationContext ValidationContext => _validationContextLazy.Value;

		private readonly Lazy<GTGlobals> _globalsLazy = LazyLoadContext.Globals;
		/// <summary>
		/// Starts disabled with a 1500 ms interval and serves as a debounce for render size
		/// changes.
		/// </summary>
		private readonly DispatcherTimer _resizeTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 0, 1500), IsEnabled = false };
		private readonly Lazy<GTStarterContext> _starterContextLazy = LazyLoadContext.StarterContext;
		private readonly Lazy<GTUserContext> _userContextLazy = LazyLoadContext.UserContext;
		private readonly Lazy<GTValidationContext> _validationContextLazy = LazyLoadContext.ValidationContext;

		public GTCreoCustomizationUi(GTCreoInfoViewModel model)
		{
			InitializeComponent();

			_model = model;
			// Weak subscriptions mean the long-lived model collections do not hold this control
			// alive.
			WeakEventManager<ObservableCollection<GTProjectOptionsInfo>, NotifyCollectionChangedEventArgs>.AddHandler(_model.SelectableConfigProViewModelAllFiltered, "CollectionChanged", OnCollectionChanged);
			WeakEventManager<ObservableCollection<ObservableCollection<GTProjectOptionsInfo>>, NotifyCollectionChangedEventArgs>.AddHandler(_model.SelectableConfigProsPaged, "CollectionChanged", SelectableConfigProsPagedOnCollectionChanged);
			DataContext = model;
			if (model.LangIsSelectable != GTYesNo.Yes)
			{
				LangSelectable.Visibility = Visibility.Hidden;
			}

			if (!Globals.HasAdvExtLic)
			{
				Analyze.Visibility = Visibility.Hidden;
			}
			else
			{
				Analyze.Visibility = UserContext.UserRights.CanSeeAnalyze ? Visibility.Visible : Visibility.Hidden;
			}


			// With zero or one start key there is nothing to choose, so the selector is hidden.
			if (model.StartKeyList.Count <= 1)
			{
				StarkeySelection.Visibility = Visibility.Hidden;
			}

			foreach (var selectableConfigProsPaged in model.SelectableConfigProsPaged)
			{
				GridHolder.Children.Add(new GTSelectableItems(selectableConfigProsPaged));
			}

			// Prj is a weak reference, so tags are only shown if the project is still alive.
			if (model.Prj.TryGetTarget(out var project))
			{
				TagHolder.Children.Add(new TaggedOptions(project));
			}

			// This runs after the HasAdvExtLic check. A valid subscription license together with
			// CanSeeAnalyze therefore shows Analyze even when HasAdvExtLic is false.
			if (StarterContext.LicenseManager.CheckLicense(new GTSubscriptionLicenseContext(), false)
				&& UserContext.UserRights.CanSeeAnalyze)
			{
				Analyze.Visibility = Visibility.Visible;
			}

			CustomizationUi.Visibility = UserContext.UserRights.CanSeeUserCustomUi ? Visibility.Visible : Visibility.Hidden;
			InfoBtn.Visibility = UserContext.UserRights.CanCreateProjectReport ? Visibility.Visible : Visibility.Hidden;
			PrjInfo.Visibility = UserContext.UserRights.CanSeeProjectInformation ? Visibility.Visible : Visibility.Hidden;
			// Hidden only when the user can neither see nor borrow licenses.
			LicButton.Visibility = UserContext.UserRights.CanSeeLicenses == false && UserContext.UserRights.CanBorrowLicenses == false
				? Visibility.Hidden
				: Visibility.Visible;

			WeakEventManager<Window, SizeChangedEventArgs>.AddHandler(Application.Current.MainWindow, "SizeChanged", MainWindowOnSizeChanged);
			WeakEventManager<DispatcherTimer, EventArgs>.AddHandler(_resizeTimer, "Tick", ResizeTimer_Tick);
		}

		/// <summary>
		/// Any exception during removal is swallowed, so the finalizer never throws. This includes
		/// a NullReferenceException when Application.Current is null at shutdown.
		/// </summary>
		~GTCreoCustomizationUi()
		{
			try
			{
				WeakEventManager<Window, SizeChangedEventArgs>.RemoveHandler(Application.Current.MainWindow, "SizeChanged", MainWindowOnSizeChanged);
				WeakEventManager<DispatcherTimer, EventArgs>.RemoveHandler(_resizeTimer, "Tick", ResizeTimer_Tick);
			}
			catch
			{
                // ignored
			}
		}

		protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            // Stop then Start restarts the full interval, so a burst of size changes produces a
            // single tick 1.5 s after the last one.
            _resizeTimer.IsEnabled = true;
            _resizeTimer.Stop();
            _resizeTimer.Start();
        }

        private void Analyze_Click(object sender, RoutedEventArgs e)
		{
			var repo = Ioc.Default.GetService<GTProjectRegistry>();
			var analyze = new AnalyzeMainWindow(DataContext as GTCreoInfoViewModel, repo);
			Globals.TelemetryProxy.SendStoryLine("Creo_Analyze_Btn_Click", "");
			analyze.Show();

			e.Handled = true;
		}

		private void CheckVisibilityStates()
		{
			// get main window, resize since for use to get counter-screensize
			var window = Application.Current.MainWindow;

			if (window is null)
			{
				return;
			}

			// The space available to the strip is the main window width less a fixed 262.
			var actualWidth = window.ActualWidth - 262;

			var children = GridHolder.Children;
			_maxWidthSelectables ??= new List<double>();

			// The first pass updates the per-position maximum widths. On the first call it appends
			// one entry per child, so every index used below exists.
			var counter = 1;
			foreach (var element in children.Cast<FrameworkElement>())
			{
				if (_maxWidthSelectables.Count < counter)
				{
					_maxWidthSelectables.Add(element.ActualWidth);
				}
				else if (element.ActualWidth > _maxWidthSelectables[counter - 1])
				{
					_maxWidthSelectables[counter - 1] = element.ActualWidth;
				}

				counter++;
			}

			// Widths accumulate from the left margins. Example: margins 10 and 5, max widths [200,
			// 300, 250], available 600 gives 215 and 515 visible, then 765 > 600 collapsed.
			// Because the sum only grows, every item after the first overflow is collapsed too.
			double currentWidth = GridHolder.Margin.Left + Margin.Left;
			var i = 0;
			var showMore = false;
			foreach (var element in children.Cast<FrameworkElement>())
			{
				currentWidth += _maxWidthSelectables[i];
				if (currentWidth > actualWidth)
				{
					element.Visibility = Visibility.Collapsed;
					showMore = true;
				}
				else
				{
					element.Visibility = Visibility.Visible;
				}

				i++;
			}

			// The button also shows when the item count exceeds ten per page. For example, 3 pages
			// and 31 items shows it.
			if (_model.SelectableConfigProViewModelAll.Count > 10 * _model.SelectableConfigProsPaged.Count)
			{
				showMore = true;
			}

			ShowMoreSelectables.Visibility = showMore ? Visibility.Visible : Visibility.Hidden;
		}

		/// <summary>
		/// Config, CustomizationUi, License, PrjInfo and Save each send GTShowAppInformation with
		/// their own number and log a telemetry story line. Setting e.Handled stops the click from
		/// bubbling further.
		/// </summary>
		private void Config_Click(object sender, RoutedEventArgs e)
		{
			GTMessenger.Send(new GTShowAppInformation(true, 4));
			Globals.TelemetryProxy.SendStoryLine("Creo_Config_Btn_Click", "");
			e.Handled = true;
		}

		private void CustomizationUi_Click(object sender, RoutedEventArgs e)
		{
			GTMessenger.Send(new GTShowAppInformation(true, 6));
            Globals.TelemetryProxy.SendStoryLine("Creo_Backup_Btn_Click", "");
            e.Handled = true;
		}

		/// <summary>
		/// Depth-first search of the visual tree. Children that are not T are searched recursively,
		/// while a T child is never searched into. With a name, only a T FrameworkElement with that
		/// Name matches; with a null or empty name, the first T found is returned. The method
		/// returns null for a null parent or when nothing matches.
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

				if (child is not T)
				{
					foundChild = FindChild<T>(child, childName);
					if (foundChild != null)
					{
						break;
					}
				}
				else if (!string.IsNullOrEmpty(childName))
				{
					if (child is not FrameworkElement element || element.Name != childName)
					{
						continue;
					}

					foundChild = (T)child;
					break;
				}
				else
				{
					foundChild = (T)child;
					break;
				}
			}

			return foundChild;
		}

		private void GTCreoCustomizationUi_OnUnloaded(object sender, RoutedEventArgs e)
		{
			WeakEventManager<ObservableCollection<GTProjectOptionsInfo>, NotifyCollectionChangedEventArgs>.RemoveHandler(_model.SelectableConfigProViewModelAllFiltered, "CollectionChanged", OnCollectionChanged);
		}

		private void Info_Click(object sender, RoutedEventArgs e)
		{
			var doc = new GTCreoInfoDoc(DataContext as GTCreoInfoViewModel);
			Globals.TelemetryProxy.SendStoryLine("Creo_ProjectReport_Btn_Click", "");
			doc.Show();
		}

		/// <summary>
		/// Marking the double click handled keeps it from bubbling to parent elements.
		/// </summary>
		private void LangSelectable_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			e.Handled = true;
		}

		private void License_Click(object sender, RoutedEventArgs e)
		{
			GTMessenger.Send(new GTShowAppInformation(true, 3));
            Globals.TelemetryProxy.SendStoryLine("Creo_License_Btn_Click", "");
            e.Handled = true;
		}

		private void MainWindowOnSizeChanged(object sender, SizeChangedEventArgs e)
		{
			CheckVisibilityStates();
		}

		/// <summary>
		/// Sends number 5 without a telemetry entry.
		/// </summary>
		private void MoreSelect_Click(object sender, RoutedEventArgs e)
		{
			GTMessenger.Send(new GTShowAppInformation(true, 5));
			e.Handled = true;
		}

		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (_model.Prj.TryGetTarget(out var project))
			{
				// Counts items where any ';'-separated part of FileName has exactly one dot, or
				// contains the Tag of any enabled project tag. Example: "a.prt;b" counts because
				// "a.prt" splits into two parts, while "a.b.prt" alone would need a tag match.
				var currentScreenshotCount = _model.SelectableConfigProViewModelAll
					.Where(x => Array.Exists(x.FileName.Split(';'), y => y.Split('.').Length == 2) ||
								project.TagList.Where(t => t.Enabled)
									.Any(s => Array.Exists(x.FileName.Split(';'), y => y.Contains(s.Tag))))
					.ToList().Count;

				var threshold = ValidationContext.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>().ItemsPerPage;
				// If ItemsPerPage is null, 4 is used, so more than 40 counted items shows the
				// button.
				if (currentScreenshotCount > (threshold ?? 4) * 10)
				{
					ShowMoreSelectables.Visibility = Visibility.Visible;
				}
				else
				{
					ShowMoreSelectables.Visibility = Visibility.Hidden;
				}
			}
		}

		private void PrjInfo_Click(object sender, RoutedEventArgs e)
		{
			GTMessenger.Send(new GTShowAppInformation(true, 2));
            Globals.TelemetryProxy.SendStoryLine("Creo_Info_Btn_Click", "");
            e.Handled = true;
		}

		private void ResizeTimer_Tick(object sender, EventArgs e)
		{
			// Disabling the timer makes each debounced burst trigger one check only.
			_resizeTimer.IsEnabled = false;
			CheckVisibilityStates();
		}

		private void Save_Click(object sender, RoutedEventArgs e)
		{
			GTMessenger.Send(new GTShowAppInformation(true, 7));
			Globals.TelemetryProxy.SendStoryLine("Creo_Save_Btn_Click", "");
			e.Handled = true;
		}

		private void SelectableConfigProsPagedOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Any change to the paged collection rebuilds the whole strip, then asks the model to
			// revalidate.
			GridHolder.Children.Clear();
			foreach (var selectableConfigProsPaged in _model.SelectableConfigProsPaged)
			{
				GridHolder.Children.Add(new GTSelectableItems(selectableConfigProsPaged));
			}

			_model.ReValidate(true);
		}

		private void Test(object sender, SelectionChangedEventArgs e)
		{
			LangSelectable.Items.Refresh();
			// Visibility is set to Collapsed, then Visible, then back to its earlier value. The
			// control ends in its previous state after refreshing its items.
			var tmp = LangSelectable.Visibility;
			LangSelectable.Visibility = Visibility.Collapsed;
			LangSelectable.Visibility = Visibility.Visible;
			LangSelectable.Visibility = tmp;
		}
	}
}
