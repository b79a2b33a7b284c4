/*
 * Shows the distinct display names of the given add-on view models in the AddInView list, so
 * several entries with the same name appear only once.
 */
using UserControl = System.Windows.Controls.UserControl;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using GARDENOR.ViewModel;

namespace GARDENOR.Shared.DApp.SolidWorks.UI.Starter {


  /// <summary>
  /// Interaction logic for GTAddInName.xaml
  /// </summary>
  public partial class GTAddInName : UserControl {

    public GTAddInName( IEnumerable<GTAddOnViewModel> model ) {
      InitializeComponent();
      AddInView.ItemsSource = model.Select(x => x.DisplayName).Distinct();
    }

  }


}
