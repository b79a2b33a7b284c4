/*
 * Shows a project's tag list in a grid and revalidates the project on the first load and whenever
 * a toggle is checked, then runs its template reassignment if one is set.
 */
namespace GARDENOR.Shared.DApp.UI;

using global::Shared.DApp.Generic;

using System.Windows.Controls;

using CreoApp.DApp.Creo;

public partial class TaggedOptions {

  public TaggedOptions(IGTGenericProject p) {
    InitializeComponent();

    MyGrid.Items.Clear();
    MyGrid.ItemsSource = p.TagList;

    _project = p;
    _reloaded = false;
  }

  private readonly IGTGenericProject _project;

  private bool _reloaded;

  private void MyGrid_OnLoaded(object sender, System.Windows.RoutedEventArgs e) {
    // Runs once: the flag is set only after a load that finds an enabled tag.
    if (_project.TagList.Any(x => x.Enabled) && !_reloaded) {
      ReValidate();
      _reloaded = true;
    }
  }

  private void ReValidate() {
    _project.ReValidateModel(true);
    _project.ReassignTemplate?.Invoke();
  }

  private void ToggleButton_OnChecked(object sender, System.Windows.RoutedEventArgs e) {
    ReValidate();
  }

}
