/*
 * Code-behind for a WPF view over a GTSolidWorksInfoViewModel. The constructor puts a GTConfigUC
 * editor for each config scope into its content host, hides tabs that the user's rights exclude
 * and picks the opening tab. Unit editors are rebuilt by AddUnitsCPros when the unit dictionary
 * changes, through a weak handler that is added in the constructor and removed on unload. Other
 * handlers forward mouse-wheel scrolling, open folders on double-click and toggle all selectables
 * on the project, which the model holds through a weak reference.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommunityToolkit.Mvvm.DependencyInjection;
using CreoApp.DApp.Creo.UI.Starter.Helper;
using static GARDENOR.Context.GTContextProvider;
using GARDENOR.Core.DApp.SolidWorks;
using GARDENOR.Shared.DApp.Generic.UI;
using GARDENOR.Shared.DApp.SolidWorks.UI.Starter;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.Starter.UI;
using NLog;
using Shared.DB.DTO;
using Shared.Extensions;
using Shared.Threading;
using Shared.Util;

namespace GARDENOR.Shared.DApp.SolidWorks.UI
{
	public partial class GTSolidWorksInformation
	{
		private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

		private readonly GTSolidWorksInfoViewModel _model;

		/// <summary>
		/// Globals and UserContext are resolved on first access, not when the view is constructed.
		/// </summary>
		private readonly Lazy<GTGlobals> _globalsLazy = LazyLoadContext.Globals;
		private GTGlobals Globals => _globalsLazy.Value;

		private readonly Lazy<GARDENOR.ValidationContext.GTUserContext> _userContextLazy = LazyLoadContext.UserContext;
		private GARDENOR.ValidationContext.GTUserContext UserContext => _userContextLazy.Value;

		public GTSolidWorksInformation(GTSolidWorksInfoViewModel model)
		{
			InitializeComponent();
			_model = model;
			DataContext = _model;

			// Every GTConfigUC built here takes canDisableConfig from the same user right.
			var exe = new GTConfigUC(_model.GlobalSldregViewModel, "SolidWorks_Information_GlobalConfigs", canDisableConfig: UserContext.UserRights.CanDisableConfigs);
			{
				GlobalSldregs.Content = exe;
				var com = new GTConfigUC(_model.PdmSldregViewModel, "SolidWorks_Information_PdmConfigs", canDisableConfig: UserContext.UserRights.CanDisableConfigs);
				{
					PdmSldregs.Content = com;
					// Unit editors are built directly here once; the change handler attached
					// further down only covers later changes.
					AddUnitsCPros();

					var com0 = new GTConfigUC(_model.ProjectSldregViewModel, "SolidWorks_Information_ProjectConfigs", canDisableConfig: UserContext.UserRights.CanDisableConfigs);
					{
						ProjectSldregs.Content = com0;
						var com3 = new GTConfigUC(_model.PrjPdmSldregViewModel, "SolidWorks_Information_ProjectPdmConfigs", canDisableConfig: UserContext.UserRights.CanDisableConfigs);
						{
							ProjectPdmSldregs.Content = com3;

							// The user-folder and user-PDM editors are created only with
							// HasAdvExtLic; otherwise those hosts keep whatever the XAML gives
							// them.
							if (Globals.HasAdvExtLic)
							{
								var com2 = new GTConfigUC(_model.UserFolderSldregViewModel, "SolidWorks_Information_UserServerConfigs", canDisableConfig: UserContext.UserRights.CanDisableConfigs);
								{
									UserFolderSldregs.Content = com2;
									var com4 = new GTConfigUC(_model.UserPdmSldregViewModel, "SolidWorks_Information_UserServerPdmConfigs", canDisableConfig: UserContext.UserRights.CanDisableConfigs);
									{
										UserPdmSldregs.Content = com4;
									}
								}
							}

							var com1 = new GTConfigUC(_model.PrivateSldregViewModel, "SolidWorks_Information_UserConfigs", canDisableConfig: UserContext.UserRights.CanDisableConfigs, isPrivateConfig: true);
							{
								PrivateSldregs.Content = com1;

								UsedAddInNames.Content = new GTAddInName(model.AddInNames);
								LicenseContent.Content = new GTSwLicenseContent(model);

								var customUI = new GTSaveRestoreSwUserConfig(_model);
								CustomizationUiContent.Content = customUI;


								// The license tab is hidden only when the user can neither borrow
								// nor see licenses.
								if (!UserContext.UserRights.CanBorrowLicenses && !UserContext.UserRights.CanSeeLicenses)
								{
									LicTab.Visibility = Visibility.Collapsed;
								}

								if (!UserContext.UserRights.CanSeeUserCustomUi)
								{
									UiTab.Visibility = Visibility.Collapsed;
								}

								if (!UserContext.UserRights.CanSeeProjectInformation)
								{
									InfoTab.Visibility = Visibility.Collapsed;
								}

								if (model.SelectableConfigProViewModelAll.Count == 0)
								{
									this.Selectables.Visibility = Visibility.Collapsed;
								}

								// WeakEventManager keeps the dictionary from holding a strong
								// reference to this view; the matching RemoveHandler is in the
								// Unloaded handler.
								WeakEventManager<GTObservableConcurrentDictionary<string, GTGenericConfigViewModel>, NotifyCollectionChangedEventArgs>.AddHandler(_model.UnitSldregViewModel, nameof(_model.UnitSldregViewModel.CollectionChanged), AddUnitsSldregs);
								var selectedInfoHelper = Ioc.Default.GetService<GTSelectedInfoHelper>();
								// If the project has already been collected, the constructor stops
								// here, with no save control and SelectedIndex unchanged.
								if (!model.Prj.TryGetTarget(out GTSolidWorksProject prj))
								{
									return;
								}

								SaveContent.Content = new GTSaveCustomPrjControl(prj);

								// Index 0 is the error tab and index 1 the warning tab; errors win
								// when both are present.
								if (model.HasErrors)
								{
									model.SelectedIndex = 0;
									return;
								}

								if (model.HasWarnings)
								{
									model.SelectedIndex = 1;
									return;
								}

								// GetService may return null; then the comparison is false and the
								// first visible tab is chosen.
								if (selectedInfoHelper?.TryGetValue(prj, out var k) == true)
								{
									_model.SelectedIndex = k;
								}
								else
								{
									SelectFirstVisibleTab(_model);
								}
							}
						}
					}
				}
			}
		}

		private void GTSolidWorksInformation_OnUnloaded(object sender, RoutedEventArgs e)
		{
			WeakEventManager<GTObservableConcurrentDictionary<string, GTGenericConfigViewModel>, NotifyCollectionChangedEventArgs>.RemoveHandler(_model.UnitSldregViewModel, nameof(_model.UnitSldregViewModel.CollectionChanged), AddUnitsSldregs);
		}

		public void SetNewLicenseContext()
		{
			// The license control is rebuilt on the UI thread from DataContext, not from _model.
			GTDispatcherHelper.CheckBeginInvokeOnUI(()
				=> LicenseContent.Content = new GTSwLicenseContent(DataContext as GTSolidWorksInfoViewModel));
		}

		private void AddUnitsCPros()
		{
			// When units are not in use, the unit hosts are left untouched.
			if (!Globals.UseUnits())
			{
				return;
			}

			// Existing editors are disposed before the clear, and any exception from Dispose is
			// swallowed so the rebuild continues.
			foreach (var child in UnitSldregs.Children)
			{
				try
				{
					(child as GTConfigUC)?.Dispose();
				}
				catch
				{
					// ignored
				}
			}

			UnitSldregs.Children.Clear();
			// Each key is the unit's TxtConfigPath joined to the solid_works units folder. Units
			// without a dictionary entry are skipped, and editors follow the order of
			// CurrentUnits.
			foreach (var key in Globals.CurrentUnits.Select(x => x.Unit).Select(unit => GTFileUtil.PathCombine(GTAppUtil.GetUnitsFolder("solid_works"), unit.TxtConfigPath)).Where(path => _model.UnitSldregViewModel.ContainsKey(path)))
			{
				UnitSldregs.Children.Add(new GTConfigUC(_model.UnitSldregViewModel[key], "SolidWorks_Information_UnitConfigs", canDisableConfig: UserContext.UserRights.CanDisableConfigs));
			}

			UnitPdmSldregs.Children.Clear();
			foreach (var key in Globals.CurrentUnits.Select(x => x.Unit).Select(unit => GTFileUtil.PathCombine(GTAppUtil.GetUnitsFolder("solid_works"), unit.TxtConfigPath)).Where(path => _model.UnitPdmSldregViewModel.ContainsKey(path)))
			{
				UnitPdmSldregs.Children.Add(new GTConfigUC(_model.UnitPdmSldregViewModel[key], "SolidWorks_Information_UnitPdmConfigs", canDisableConfig: UserContext.UserRights.CanDisableConfigs));
			}

		}

		private void AddUnitsSldregs(object sender, NotifyCollectionChangedEventArgs e)
		{
			// The collection change may not arrive on the UI thread, so the rebuild is handed to
			// the dispatcher helper.
			GTDispatcherHelper.CheckBeginInvokeOnUI(AddUnitsCPros);
		}

		private void DataGrid_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			// A copy of the wheel event is raised on Scrolii, and the original is marked handled.
			// The outer scroller then scrolls instead of the grid swallowing the wheel.
			var m = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
			{
				RoutedEvent = MouseWheelEvent,
				Source = e.Source
			};


			e.Handled = true;
			Scrolii?.RaiseEvent(m);
		}

		private void OpenFolder(object sender, MouseButtonEventArgs e)
		{
			// Only a double-click opens a folder.
			if (e.ClickCount != 2)
			{
				return;
			}
			if (sender is not TextBlock tb)
			{
				return;
			}
			_model.Prj.TryGetTarget(out var prj);
			if (prj == null)
			{
				return;
			}
			try
			{
				string path;
				// The TextBlock's Tag decides how its Text becomes a path. "project" maps to a
				// project folder, "data" is joined to the data folder, and anything else is
				// resolved as a setting of the project's App. A null Tag throws here and is logged
				// by the catch.
				switch (tb.Tag.ToString())
				{
					case "project":
						path = GTAppUtil.GetProjectFolder(tb.Text, "solid_works");
						break;
					case "data":
						path = GTFileUtil.PathCombine(GTAppUtil.GetDataFolder("solid_works"), tb.Text);
						break;
					default:
						path = prj.App.ResolveSetting(tb.Text);
						break;
				}

				// Paths that are not existing directories are ignored silently.
				if (!System.IO.Directory.Exists(path))
				{
					return;
				}

				System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
				{
					FileName = path,
					UseShellExecute = true
				});
			}
			catch (Exception ex)
			{
				Logger.Error("Could not open folder. Error: {0}", ex);
			}
		}

		private void SelectAll(object sender, RoutedEventArgs e)
		{
			_model.Prj.TryGetTarget(out var prj);
			// This does nothing when the project has been collected or has no Model.
			prj?.Model?.SetAllSelectables(true);
		}

		private void DeselectAll(object sender, RoutedEventArgs e)
		{
			_model.Prj.TryGetTarget(out var prj);
			prj?.Model?.SetAllSelectables(false);
		}

		private void SelectableCpro3_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Cell selection is cleared on every selection change, so cells never stay selected.
			SelectableCpro3.UnselectAllCells();
		}

		private void SelectFirstVisibleTab(GTSolidWorksInfoViewModel model)
		{
			// Tabs are tried in the order info 2, license 3, config 4, UI 6, save 7. If none is
			// visible, SelectedIndex keeps its value.
			if (InfoTab.Visibility == Visibility.Visible)
			{
				model.SelectedIndex = 2;
			}
			else if (LicTab.Visibility == Visibility.Visible)
			{
				model.SelectedIndex = 3;
			}
			else if (ConfigTab.Visibility == Visibility.Visible)
			{
				model.SelectedIndex = 4;
			}
			else if (UiTab.Visibility == Visibility.Visible)
			{
				model.SelectedIndex = 6;
			}
			else if (SaveTab.Visibility == Visibility.Visible)
			{
				model.SelectedIndex = 7;
			}
		}

		private void WarningTab_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// This acts only when the warning tab (index 1) is selected and has just become
			// hidden. For example, if warnings clear while tab 1 is shown and InfoTab is visible,
			// the index moves to 2.
			if (_model.SelectedIndex != 1 || WarningTab.Visibility == Visibility.Visible)
			{
				return;
			}

			SelectFirstVisibleTab(_model);
		}
	}
}
