namespace GARDENOR.ViewModel;

public class GTUserRightDetailsViewModel(long userId)
{
    public long UserId { get; } = userId;
}
