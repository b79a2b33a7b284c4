/*
 * Shows details of the current project in two grouped lists: config files that are marked Used and
 * batches, both grouped by their Type property. A search box filters both lists by name.
 * Mouse-wheel input on the lists is re-raised on the outer scroll container. Buttons open the file
 * path stored in their Tag: with the config editor when it is installed and licensed, otherwise
 * through the shell, and with Notepad if either launch throws.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using static GARDENOR.Context.GTContextProvider;
using GARDENOR.Shared.DApp.Creo.App;
using GARDENOR.Shared.DApp.Creo.Definitions.ConfigValidation.ViewModel;

using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;
using Button = System.Windows.Controls.Button;

namespace GARDENOR.Shared.DApp.Creo.Definitions.ConfigValidation.UI;

/// <summary>
/// Interaction logic for PageProjectInformation.xaml
/// </summary>
public partial class GTProjectInformation : Page
{
    /// <summary>
    /// Globals is resolved on first use, which happens in OpenEdit.
    /// </summary>
    private readonly Lazy<GTGlobals> _globalsLazy = LazyLoadContext.Globals;

    private GTGlobals Globals => _globalsLazy.Value;

    public GTProjectInformation()
    {
        InitializeComponent();
        var vm = new GTProjectDetailViewModel(AnalyzeMainWindow.Model);
        DataContext = vm;

        // config pro information
        ConfigInformation.ItemsSource = vm.ConfigPros;
        // Only a CollectionView supports grouping here. Without one, the config list stays
        // ungrouped and unfiltered.
        if (CollectionViewSource.GetDefaultView(ConfigInformation.ItemsSource) is CollectionView cvi)
        {
            var propSource1 = new PropertyGroupDescription("Type");  // Creates the grouping for the list view
            cvi.GroupDescriptions?.Add(propSource1);       // Adds the grouping

            // Filter for used configs only.
            cvi.Filter = FilterUnusedConfigs;
        }

        // v. Batches
        BatchInformation.ItemsSource = vm.Batches;
        // The batch list is grouped the same way. If its view is not a CollectionView, the
        // constructor simply ends.
        if (CollectionViewSource.GetDefaultView(BatchInformation.ItemsSource) is not CollectionView vcv) return;

        var propSource = new PropertyGroupDescription("Type");  // Creates the grouping for the list view
        vcv.GroupDescriptions?.Add(propSource);       // Adds the grouping
    }

    /// <summary>
    /// Filters the ListView Information for a specific search term.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Filter(object sender, TextChangedEventArgs e)
    {
        var dataview1 = CollectionViewSource.GetDefaultView(ConfigInformation.ItemsSource);
        var dataview2 = CollectionViewSource.GetDefaultView(BatchInformation.ItemsSource);

        var filt = FilterBox.Text;

        // Replaces FilterUnusedConfigs, so once typing starts, unused configs are shown too. The
        // length test reads the live box text, while the compared term is the captured filt. Under
        // three characters, every GTProjectDetail passes.
        dataview1.Filter = o => o is GTProjectDetail opt && (FilterBox.Text.Length < 3 || opt.Name.ToUpper().Contains(filt.ToUpper()));
        dataview2.Filter = o => o is GTProjectDetail opt && (FilterBox.Text.Length < 3 || opt.Name.ToUpper().Contains(filt.ToUpper()));
    }

    /// <summary>
    /// Filters unused configs
    /// </summary>
    /// <param name="obj"></param>
    private bool FilterUnusedConfigs(object obj)
    {
        if (obj is not GTConfigProDetail cPro) return false;

        return cPro.Used;
    }

    /// <summary>
    /// Marks the original event handled and raises a copy on Scrolii, so the outer container
    /// scrolls instead of the inner list swallowing the wheel.
    /// </summary>
    private void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
        var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
        {
            RoutedEvent = MouseWheelEvent,
            Source = e.Source
        };

        e.Handled = true;
        Scrolii?.RaiseEvent(eventArg);
    }

    private void OpenEdit(object sender, System.Windows.RoutedEventArgs e)
    {
        // The button's Tag holds the file path to open.
        var path = (sender as Button)!.Tag;

        try
        {
            var configEditorPath = GTAppUtil.GetConfigEditor();

            // The config editor is used only when its executable exists and the advanced extension
            // licence flag is set. It receives the licence server and the path as separate
            // arguments.
            if (File.Exists(configEditorPath) && Globals.HasAdvExtLic)
            {
                var configPro_AsParameter = LazyLoadContext.StarterContext.Value.LicenseManager.LicServer;

                ProcessStartInfo cfedit = new()
                {
                    FileName = configEditorPath,
                    ArgumentList = { $"-licServer={configPro_AsParameter}", $"{path}" }
                };

                _ = Process.Start(cfedit);
            }
            else
            {
                // Falls back to shell execution, so Windows opens the path with its associated
                // program. The path is wrapped in quotes so spaces survive.
                ProcessStartInfo start = new()
                {
                    UseShellExecute = true,
                    FileName = $"\"{path}\""
                };

                _ = Process.Start(start);
            }
        }
        catch
        {
            // Windows 11 Notepad has different behavior, and would show a file "save as" dialog afterwards.
            // So just always opening notepad is not an option.

            try
            {
                // Reached when either launch above throws. The path is passed as a separate
                // argument.
                ProcessStartInfo notepad = new(Environment.ExpandEnvironmentVariables(@"%windir%\system32\notepad.exe"))
                {
                    ArgumentList = { $"{path}" }
                };

                _ = Process.Start(notepad);
            }
            catch (System.Exception ex)
            {
                // Reports the failure to the user only when Notepad could not be started either.
                GTMessenger.Send(new GTAskUserMessage("Error while opening file", ex.Message ?? "", MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative));
            }
        }
    }
}
