/*
 * Shows a GTAbstractTreeViewModel (an enumerable of root GTTreeViewUnitItem nodes) in a TreeView.
 * It adds expand-all and collapse-all buttons, a search box that expands matches, deletion by
 * button or Delete key, and a click-driven toggle. The expand and collapse handlers recompute
 * which of the OpenAll and CloseAll buttons are enabled by walking the node hierarchy recursively.
 * A root named "Standard" is treated specially and does not count as expanded when enabling
 * CloseAll.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GARDENOR.Configurator.ViewModel;

namespace GARDENOR.Configurator.UI;

/// <summary>
/// Interaction logic for GTTreeControl.xaml
/// </summary>
public partial class GTTreeControl : UserControl
{
    /// <summary>
    /// Set by UIElement_OnMouseDown and consumed by SetExpanded_OnMouseUp, so a mouse-up only
    /// toggles a node after a matching mouse-down.
    /// </summary>
    private bool _mouseDoubleClick;

    public GTTreeControl(GTAbstractTreeViewModel model) {
        this.InitializeComponent();
        this.Tree.DataContext   = model;
        this.Tree.ItemsSource   = model;
        this.DeleteBtn.IsEnabled = false;
    }

    /// <summary>
    /// Walks up the Parent chain and expands each ancestor, so a deep match becomes visible; a null
    /// parent ends the walk.
    /// </summary>
    public void OpenParents(GTTreeViewUnitItem parent) {
        if(parent is null){
            return;
        }
        
        parent.IsExpanded = true;
        if(parent.Parent is not null){
            this.OpenParents(parent.Parent);
        }
    }

    /// <summary>
    /// Only children that have children of their own are checked, since leaves have nothing to
    /// expand. An item with no such children counts as collapsed, because All over an empty set is
    /// true.
    /// </summary>
    private bool AllCollapsed(GTTreeViewUnitItem item) {
        return item.Children.Where(child => child.Children.Any()).All(child => !child.IsExpanded && this.AllCollapsed(child));
    }

    private bool AllExpanded(GTTreeViewUnitItem item) {
        return item.Children.Where(child => child.Children.Any()).All(child => child.IsExpanded && this.AllExpanded(child));
    }

    /// <summary>
    /// Collapses every descendant recursively but leaves the item passed in unchanged.
    /// </summary>
    private static void CloseTree(GTTreeViewUnitItem item) {
        foreach(var child in item.Children){
            child.IsExpanded = false;
            CloseTree(child);
        }
    }

    private void CollapseAll(object sender, RoutedEventArgs e) {
        if(this.Tree.DataContext is not GTAbstractTreeViewModel model){
            return;
        }

        // Roots keep their own expansion state; only their descendants are collapsed.
        foreach(var item in model){
            CloseTree(item);
        }
        this.CloseAll.IsEnabled = false;
        this.OpenAll.IsEnabled = true;
    }

    private void Delete(object? sender, RoutedEventArgs e) {
        if(this.Tree.SelectedItem is not GTTreeViewUnitItem item){
            return;
        }
        ((GTAbstractTreeViewModel) this.Tree.DataContext)?.RemoveFromTree(item);
        if(this.Tree.SelectedItem is null){
            this.DeleteBtn.IsEnabled = false;
        }
    }

    private void DoOpenAll(object sender, RoutedEventArgs e) {
        if(this.Tree.DataContext is not GTAbstractTreeViewModel model){
            return;
        }

        foreach(var item in model){
            // An empty search matches every name, so this expands every node and its ancestors.
            this.OpenTree(item, string.Empty);
        }
        this.OpenAll.IsEnabled   = false;
        this.CloseAll.IsEnabled  = true;
    }

    private void OnTreeCollapsed(object sender, RoutedEventArgs e) {
        this.OpenAll.IsEnabled = true;

        if (this.Tree.DataContext is not GTAbstractTreeViewModel model){
            return;
        }

        // CloseAll stays enabled if any root with children is expanded (other than one named
        // "Standard") or still has an expanded descendant.
        this.CloseAll.IsEnabled = model.Where(item => item.Children.Any()).Any(item => (item.IsExpanded && item.Name != "Standard") || !this.AllCollapsed(item));
        // Marking the routed event handled stops ancestor TreeViewItems from running this handler
        // again for the same collapse.
        e.Handled               = true;
    }

    private void OnTreeExpanded(object sender, RoutedEventArgs e) {
        if(sender is not TreeViewItem curTreeItem){
            return;
        }

        if(curTreeItem.DataContext is not GTTreeViewUnitItem item){
            return;
        }

        this.CloseAll.IsEnabled = item.Name != "Standard";
        if(this.Tree.DataContext is not GTAbstractTreeViewModel model){
            return;
        }
        
        // OpenAll stays enabled while any root with children is collapsed or has a collapsed
        // descendant that has children.
        this.OpenAll.IsEnabled = model.Where(item => item.Children.Any()).Any(item => !item.IsExpanded || !this.AllExpanded(item));
        
        e.Handled               = true;
    }

    private void OpenTree(GTAbstractTreeViewModel model, string search) {
        if(model is null){
            return;
        }

        foreach(var item in model){
            this.OpenTree(item, search);
        }
    }

    /// <summary>
    /// The match is a case-insensitive substring test. For example, "abc" matches "Pump ABC1". A
    /// match expands the node and all its ancestors, while non-matching nodes are never collapsed.
    /// </summary>
    private void OpenTree(GTTreeViewUnitItem item, string search) {
        if(item.Name.ToLower().Contains(search.ToLower())){
            item.IsExpanded = true;
            this.OpenParents(item.Parent);
        }

        foreach(var child in item.Children){
            this.OpenTree(child, search);
        }
    }

    private void SearchUnit(object sender, TextChangedEventArgs e) {
        // Searches with fewer than three characters are ignored, so clearing the box does not
        // collapse anything.
        if(this.FilterBox.Text.Length < 3){
            return;
        }
        this.OpenTree(this.Tree.DataContext as GTAbstractTreeViewModel, this.FilterBox.Text);
    }

    private void SetExpanded_OnMouseUp(object sender, MouseButtonEventArgs e) {
        // Without a preceding mouse-down, or when the sender is not a TreeViewItem, the flag is
        // left as is.
        if(!this._mouseDoubleClick || sender is not TreeViewItem item){
            return;
        }

        if(item.DataContext is not GTTreeViewUnitItem viewItem){
            return;
        }

        this._mouseDoubleClick = false;
        viewItem.IsExpanded    = !viewItem.IsExpanded;
    }

    private void Tree_OnKeyUp(object sender, KeyEventArgs e) {
        if (e.Key != Key.Delete){
            return;
        }

        // Unlike the Delete button handler, this path does not update DeleteBtn after removal.
        if (this.Tree.SelectedItem is not GTTreeViewUnitItem item){
            return;
        }

        ((GTAbstractTreeViewModel) this.Tree.DataContext)?.RemoveFromTree(item);
    }

    private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e) {
        this._mouseDoubleClick = true;
    }
}
