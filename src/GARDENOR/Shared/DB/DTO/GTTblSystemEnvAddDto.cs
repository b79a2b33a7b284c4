/*
 * Carries one parameter name and value with its own id and an optional link id, as a bindable
 * object that raises change notifications.
 */
#region

using PostSharp.Patterns.Model;
using Shared.ViewModel;

#endregion




namespace GARDENOR.Shared.DB.DTO;

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public class GTTblSystemEnvAddDto : GTBindableBaseNoValidation
{
    public long IntSystemEnvAddId { get; set; }
    /// <summary>
    /// Nullable, so the link may be absent.
    /// </summary>
    public long? IntSystemEnvId { get; set; }
    public string TxtParam { get; set; }
    public string TxtParamValue { get; set; }
}
