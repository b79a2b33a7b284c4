using CommunityToolkit.Mvvm.DependencyInjection;
using GARDENOR.Auth;
using GARDENOR.Messages;
using PostSharp.Patterns.Model;
using Shared.Messages.Impl;
using Shared.ViewModel;

namespace GARDENOR.ViewModel
{
  /// <summary>
  /// entry of the list of all authorization groups
  /// being added to the role
  /// </summary>
  [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
  public class GTAuthGroupViewModel
    : GTBindableBaseNoValidation
  {
    /// <summary>
    /// Never assigned in the shown code, so it stays false and the setter and SaveGroup skip their
    /// side effects.
    /// </summary>
    private readonly bool _init;
    private GTSimpleAuthGroupDto _dto;

    public GTAuthGroupViewModel(GTSimpleAuthGroupDto dto, long roleId)
    {
      _dto = dto;
      RoleId = roleId;
      _init = true;
    }

    public GTSimpleAuthGroupDto Dto
    {
      get
      {
        return _dto;
      }
      set
      {
        if (_init)
        {
          // Reports the old id before the value changes; 0 means the placeholder row was filled,
          // which makes the group list add a new blank row.
          GTMessenger.Send(new GTCustomAuthGroupChangedMessage(_dto?.IntId ?? 0, this.RoleId));

          var vm = Ioc.Default.GetService<GTAuthUserViewModel>();
          // Old users are removed only when a real group (IntId not 0) is replaced or cleared.
          if (value == null || (_dto != null && _dto.IntId != 0))
          {
            //we need also to remove the OLD groups which are no longer valid
            vm?.RemoveOldGroupName(this.RoleId, _dto?.GroupName);
          }

          vm?.LoadAllUsers(RoleId, value?.GroupName, value?.IntId ?? 0);
        }

        this.SetProperty(ref _dto, value);
        OnPropertyChanged(nameof(Dto));
      }
    }
    public long RoleId
    {
      get;
      set;
    }

    internal void SaveGroup()
    {
      if (_init)
      {
        var dto = StarterContext.AuthProviderHandler.SaveAuthGroup(Dto, RoleId);
        // A null result keeps the current Dto; a non-null result carries the id given by the
        // store.
        if (dto != null)
        {
          //we want to update the group id
          Dto = dto;
        }
      }
    }
  }
}
