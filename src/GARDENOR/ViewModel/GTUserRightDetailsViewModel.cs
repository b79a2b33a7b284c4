using System.Collections.ObjectModel;
using PostSharp.Patterns.Model;
using Shared.ViewModel;

namespace GARDENOR.ViewModel;

/// <summary>
/// The rights the flyout lists for one user: those given to everybody and those given to the user
/// by name, as GTUserRights adds them up; only granted rights are listed, each once.
/// </summary>
[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public class GTUserRightDetailsViewModel : GTBindableBaseNoValidation
{
    public GTUserRightDetailsViewModel(long userId)
    {
        UserId = userId;
        UserName = SutDbContext.Db.GetUserById(userId)?.TxtUserName;
        Rights = new(SutDbContext.Db.GetEverybodyRights().Concat(SutDbContext.Db.GetUserRights(UserName))
            .Where(x => x.TxtValue).Select(x => (GTRightId)x.RightId).Distinct().OrderBy(x => x));
    }

    public long UserId { get; }

    public string UserName { get; set; }

    public ObservableCollection<GTRightId> Rights { get; set; }
}
