using GARDENOR.Core.DApp.KeyShot;
namespace GARDENOR.Shared.DApp.KeyShot.UI
{
    using GARDENOR.Shared.DApp.Generic.ViewModel;
    using PostSharp.Patterns.Model;
    
    
    /// <summary>
    /// PostSharp raises PropertyChanged for the automatic properties of this class;
    /// ExcludeExplicitProperties leaves properties that have hand-written accessors to do their own
    /// notification.
    /// </summary>
    [NotifyPropertyChanged(ExcludeExplicitProperties=true)]
    public class GTKeyShotModel : GTGenericInfoViewModel
    {
        public GTKeyShotModel(GTKeyShotProject project, GTKeyShotApp app)
        {
            // The folders are the application folder's names that the process and the information view use.
            Name = project.Name;
            ProjectDir = "keyshot";
            DataDir = "keyshot";
            WorkingDir = app.GetExecutionDir();
        }

        public string DataDir { get; set; }
        
        /// <summary>
        /// Gets or sets the value of the <c>Lang</c> property.
        /// </summary>
        public string Lang { get; set; }
        
        /// <summary>
        /// Gets or sets the value of the <c>Name</c> property.
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// Gets or sets the value of the <c>ProjectDir</c> property.
        /// </summary>
        public string ProjectDir { get; set; }
        
        /// <summary>
        /// Gets or sets the value of the <c>SortPos</c> property.
        /// </summary>
        public override int SortPos { get; set; }
        
        /// <summary>
        /// Gets or sets the value of the <c>WorkingDir</c> property.
        /// </summary>
        public string WorkingDir { get; set; }

        /// <summary>
        /// Setting changes need no reaction for this entry, so this override is left empty.
        /// </summary>
        protected override void ChangeSetting(string propertyName)
        {
        }

        /// <summary>
        /// This entry has nothing to load for an id, so this override does nothing.
        /// </summary>
        public override void FetchData(long id)
        {
        }
    }
}
