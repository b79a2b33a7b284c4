/*
 * Extends the partial GTCreoToolTipViewModel with fourteen GTAdminParameterToolTip
 * auto-properties, each with a public getter and setter and no logic, so assigning one raises no
 * change notification from these setters.
 */
using GARDENOR.Shared.ViewModel;

namespace GARDENOR.ViewModel
{
  public partial class GTCreoToolTipViewModel : GTAbstractToolTipViewModel
  {
    /// <summary>
    /// None of these properties has an initializer, so each stays null until something assigns it,
    /// and a binding that reads an unassigned one gets null.
    /// </summary>
    public  GTAdminParameterToolTip PlotFileDir { get; set; }
    public  GTAdminParameterToolTip PlotConfigDir { get; set; }
    public  GTAdminParameterToolTip ProeDir { get; set; }
    public  GTAdminParameterToolTip ProeStdKey { get; set; }
    public  GTAdminParameterToolTip MaxBorrowDuration { get; set; }
    public  GTAdminParameterToolTip Lang { get; set; }
    public  GTAdminParameterToolTip GetUsedBy { get; set; }
    public  GTAdminParameterToolTip GetLicExtensions { get; set; }
    public  GTAdminParameterToolTip EnableStopBatches { get; set; }
    public  GTAdminParameterToolTip DelConfigVal { get; set; }
    public  GTAdminParameterToolTip DelConfigUiInText { get; set; }
    public  GTAdminParameterToolTip DelConfigUiInStart { get; set; }
    public  GTAdminParameterToolTip DelConfigUiInHome { get; set; }
    public  GTAdminParameterToolTip DelConfigSupInText { get; set; }
  }
}
