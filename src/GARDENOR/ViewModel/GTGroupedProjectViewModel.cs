/*
 * Pairs a group name with an observable collection of projects; the PostSharp attribute adds
 * property-change notification.
 */
using System.Collections.ObjectModel;
using PostSharp.Patterns.Model;
using Shared.DApp.Generic;
using Shared.ViewModel;

namespace GARDENOR.ViewModel;

/// <summary>
///     A named group of projects.
/// </summary>
[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public class GTGroupedProjectViewModel : GTBindableBaseNoValidation
{
	public string GroupName { get; set; }
	public ObservableCollection<IGTGenericProject> Projects { get; set; }
}
