/*
 * Holds one named parameter and its value, keyed by its own id and an optional project id, as a
 * bindable data object.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PostSharp.Patterns.Model;
using PostSharp.Patterns.Xaml;
using PostSharp.Patterns.Contracts;
using Shared.ViewModel;
using Shared;

namespace GARDENOR.Shared.DB.DTO
{
    /// <summary>
    /// The PostSharp aspect makes these auto-property setters raise property-change notifications.
    /// </summary>
    [NotifyPropertyChanged]
    public class GTTblProjectEnvAddDto : GTBindableBaseNoValidation
    {
        public long  IntProjectEnvAddId { get; set; }
        /// <summary>
        /// Nullable, so a row may have no project.
        /// </summary>
        public long? IntProjectId { get; set; }
        public string TxtParam { get; set; }
        public string TxtParamValue { get; set; }
    }
}
