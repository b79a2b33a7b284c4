/*
 * Shows one user's projects: the constructor turns the user id into a user name, then loads that
 * user's projects grouped by key into grouped project view models.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using GARDENOR.Shared.DB.DTO;
using PostSharp.Patterns.Model;
using Shared.DApp.Generic;
using Shared.DB.Model;
using Shared.ViewModel;
using System.Collections.ObjectModel;

namespace GARDENOR.ViewModel
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTUserProjectDetailsViewModel : GTBindableBaseNoValidation
    {

        public ObservableCollection<GTGroupedProjectViewModel> ProjectGroups { get; set; }
        public string UserName { get; set; }

        public GTUserProjectDetailsViewModel(long userId)
        {
            // When no user matches the id, UserName stays null and that null is passed to the
            // project lookup below.
            UserName = SutDbContext.Db.GetUserById(userId)?.TxtUserName;
            // Each group key becomes GroupName; OfType drops any item in a group that does not
            // implement IGTGenericProject.
            ProjectGroups = new(SutDbContext.Db.GetProjectForUser(UserName).Select(g => new GTGroupedProjectViewModel { GroupName = g.Key, Projects = new(g.Value.OfType<IGTGenericProject>()) }));
        }

    }
}
