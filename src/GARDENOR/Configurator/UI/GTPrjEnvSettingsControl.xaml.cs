/*
 * Edits a project's environment settings through a GTPrjEnvSettingsViewModel held as DataContext,
 * using the Type given at construction for every fetch, save and delete. Beside the rows, a dock
 * is filled with one translated caption label per setting. The labels are rebuilt when the view
 * model's collection changes, when a count message arrives, or when the language changes. The data
 * is fetched again when the database reports it has loaded.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.Messaging;
using GARDENOR.Messages;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.ViewModel;
using Shared.DB.Enums;
using Shared.Extensions;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;

namespace GARDENOR.Configurator.UI;

/// <summary>
/// Interaction logic for GTPrjEnvSettingsControl.xaml
/// </summary>
public partial class GTPrjEnvSettingsControl
{
    /// <summary>
    /// Type passed unchanged to the view model's FetchData, OnSave and OnDelete.
    /// </summary>
    private readonly Type _t;

    public GTPrjEnvSettingsControl(long id, Type type) : base(id, GTAccessGroupType.Project)
    {
        this.InitializeComponent();
        this._t = type;
        this.FetchData();

        if(this.DataContext is GTPrjEnvSettingsViewModel vm)
        {
            // Only subscribed if the XAML already set the view model as DataContext; otherwise no
            // collection-driven label refresh happens.
            vm.CollectionChanged += this.AddLabels;
        }

        GTMessenger.Register<GTDatabaseLoaded>(this, this.FetchData);
        GTMessenger.Register<GTEnvsettingsCount>(this, this.AddLabels);
        GTMessenger.Register<GTLangChangedMessage>(this, this.AddLabels);

        this.AddLabels();
    }

    /// <summary>
    /// Passes the current label count plus one, so the same number of labels is rebuilt with the
    /// new translation: 3 labels give count 4, which rebuilds 3.
    /// </summary>
    private void AddLabels(object recipient, GTLangChangedMessage message) => this.AddLabels(null!, new GTEnvsettingsCount(this.LabelDock.Children.Count + 1));

    private void AddLabels(object? sender, NotifyCollectionChangedEventArgs e) => this.AddLabels();

    /// <summary>
    /// Builds count minus one labels, where count comes from the message or else vm.Count. For
    /// example, a count of 5 yields 4 labels; a count of 0 or 1 yields none. The dock is cleared
    /// first so labels never accumulate.
    /// </summary>
    private void AddLabels(object? recipient = null, GTEnvsettingsCount message = null!)
    {
        if(this.DataContext is not GTPrjEnvSettingsViewModel vm)
        {
            return;
        }
        
        this.LabelDock.Children.Clear();
        var count = message?.Count ?? vm.Count;
        while(this.LabelDock.Children.Count < count - 1)
        {
            var tbName = new Label{
                                      Style   = (Style) this.FindResource("GT.Styles.Label.InExpander"),
                                      Content = GTLangUtil.GetTranslation("Environment_Setting")
                                  };
            this.LabelDock.Children.Add(tbName);
        }
    }

    private void Delete(object sender, RoutedEventArgs e)
    {
        // The button Tag holds the row id; "0" is skipped, and a non-numeric tag makes int.Parse
        // throw.
        if(sender is Button { Tag: not null } button && button.Tag.ToString() != "0")
        {
            (this.DataContext as GTPrjEnvSettingsViewModel)?.OnDelete(int.Parse(button.Tag.ToString()!), this._t);
        }
    }

    /// <summary>
    /// The optional parameters let this serve both as a direct call and as the GTDatabaseLoaded
    /// handler.
    /// </summary>
    private void FetchData(object? recipient = null, GTDatabaseLoaded? obj = null)
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() => (this.DataContext as GTPrjEnvSettingsViewModel)?.FetchData(this.Id, this._t));
    }
    
    private void Save(object sender, RoutedEventArgs e)
    {
        // Only controls bound to a GTTblProjectEnvAddDto row can save, and a row with empty
        // TxtParam is not saved.
        if (sender is not Control { DataContext: GTTblProjectEnvAddDto dto })
        {
            return;
        }

        if (dto.TxtParam.IsEmpty())
        {
            return;
        }

        (this.DataContext as GTPrjEnvSettingsViewModel)?.OnSave(dto.IntProjectEnvAddId, this._t);
    }
}
