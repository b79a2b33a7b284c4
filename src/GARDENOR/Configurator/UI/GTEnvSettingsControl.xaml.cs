using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using GARDENOR.Messages;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.UI.Generics;
using GARDENOR.ViewModel;
using Shared.DB.Enums;
using Shared.Extensions;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Configurator.UI;

/// <summary>
/// Interaction logic for GTEnvSettingsControl.xaml
/// </summary>
public partial class GTEnvSettingsControl : GTUserControl
{
    private readonly GTEnvSettingsViewModel                                        _data;

    #region Constructor

    /// <summary>
    ///  Init component and set data context
    /// </summary>
    public GTEnvSettingsControl (long id, string name, GTAccessGroupType type) : base (id, type)
    {
        this.InitializeComponent();

        this._data         = new GTEnvSettingsViewModel();
        this.NameBlock.Header         = name;
        this._data.FetchData(id);
        this.DataContext   = this._data;

        // A weak handler keeps the view model from holding this control alive; it is removed again
        // on unload.
        WeakEventManager<GTEnvSettingsViewModel, NotifyCollectionChangedEventArgs>.AddHandler(this._data, "CollectionChanged", AddLabels);

        GTMessenger.Register<GTEnvsettingsCount>(this, this.AddLabels);
        GTMessenger.Register<GTLangChangedMessage>(this, this.AddLabels);
        AddLabels();

        // Points the help browser at the page for this screen.
        GTMessenger.Send(new GTHelpBrowseMessage("config_variables.html"));
    }
    #endregion

    #region Methods & Functions

    private void AddLabels (object recipient, GTLangChangedMessage message)
    {
        // The current label count plus one is passed on, since one label fewer than the count is
        // built, so a language change only retranslates the labels and keeps their number.
        this.AddLabels(message: new GTEnvsettingsCount(this.LabelDock.Children.Count + 1));
    }

    private void AddLabels (object sender, NotifyCollectionChangedEventArgs e)
    {
        this.AddLabels();
    }

    private void AddLabels (object? recipient = null, GTEnvsettingsCount? message = null)
    {
        if (this.DataContext is not GTEnvSettingsViewModel data)
        {
            return;
        }

        // The labels are rebuilt from scratch on every call, so repeated calls never stack extra
        // labels.
        this.LabelDock.Children.Clear();

        // An explicit count from a message wins over the view model's own count.
        int count = message?.Count ?? data.Count;

        // One label fewer than the count is built, so a count of 5 gives 4 labels and a count of 0
        // or 1 gives none.
        while (this.LabelDock.Children.Count < count - 1)
        {
            Label label = new()
                          {
                              Style   = (Style)this.FindResource ("GT.Styles.Label.InExpander"),
                              Content = GTLangUtil.GetTranslation ("Environment_Setting")
                          };
            this.LabelDock.Children.Add (element: label);
        }
    }

    /// <summary>
    /// geefd data band tag delete command op het viewmodel
    /// <param name="sender">item dat clicked werd</param>
    /// <param name="e">event argumenten</param>
    /// </summary>
    private void Delete (object sender, RoutedEventArgs e)
    {
        // A tag of "0" marks a row with no stored id, so there is nothing to delete.
        if (sender is Button { Tag: not null } button && button.Tag.ToString () != "0")
        {
            (this.DataContext as GTEnvSettingsViewModel)?.OnDelete (int.Parse (s: button.Tag.ToString()!));
        }
    }

    private void GTEnvSettingsControl_OnUnloaded(object sender, RoutedEventArgs e)
    {
       WeakEventManager<GTEnvSettingsViewModel, NotifyCollectionChangedEventArgs>.RemoveHandler(this._data, "CollectionChanged", AddLabels);
    }

    /// <summary>
    /// geeft data command op het viewmodel
    /// <param name="sender">De container waarin de tekstbox zit, moet een datacontext van het type GTTblSystemEnvAddDto hebben</param>
    /// <param name="e">event argumenten</param>
    /// </summary>
    private void Save (object sender, RoutedEventArgs e)
    {
        //haal de text box op die de tekst heeft en behandel hem
        if (sender is not Control { DataContext: GTTblSystemEnvAddDto btVm })
        {
            return;
        }

        // A row that has no stored id and has an empty name is ignored instead of being saved.
        if (btVm.TxtParam.IsEmpty() && btVm.IntSystemEnvAddId == 0)
        {
            return;
        }

        // Clearing the name of a stored row deletes it.
        if (btVm.TxtParam.IsEmpty())
        {
            (this.DataContext as GTEnvSettingsViewModel)?.OnDelete(btVm.IntSystemEnvAddId);

            return;
        }

        (this.DataContext as GTEnvSettingsViewModel)?.OnSave(btVm.IntSystemEnvAddId, btVm.TxtParam, btVm.TxtParamValue);
    }
    #endregion
}
