// Stand-in for MahApps.Metro dialog settings and results: the button texts, default and cancel results the dialogs
// use; colour scheme, animation, password preview, remember check box and owner-closing are kept without effect.
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls.Dialogs;

/// <summary>
/// Unlike MahApps, there is no AffirmativeAndNegativeAndDoubleAuxiliary style, and
/// MessageDialogResult has no SecondAuxiliary.
/// </summary>
public enum MessageDialogStyle
{
    Affirmative,
    AffirmativeAndNegative,
    AffirmativeAndNegativeAndSingleAuxiliary
}

public enum MessageDialogResult
{
    Canceled = -1,
    Negative = 0,
    Affirmative = 1,
    FirstAuxiliary = 2
}

public enum MetroDialogColorScheme
{
    Theme,
    Accented
}

public class MetroDialogSettings
{
    public string AffirmativeButtonText { get; set; } = "OK";
    public string NegativeButtonText { get; set; } = "Cancel";
    public string FirstAuxiliaryButtonText { get; set; } = "Cancel";
    public MessageDialogResult DefaultButtonFocus { get; set; } = MessageDialogResult.Affirmative;
    public MessageDialogResult? DialogResultOnCancel { get; set; }
    public MetroDialogColorScheme ColorScheme { get; set; }
    public bool AnimateShow { get; set; } = true;
    public bool AnimateHide { get; set; } = true;
    public bool OwnerCanCloseWithDialog { get; set; }
}

public class LoginDialogSettings : MetroDialogSettings
{
    public LoginDialogSettings() => AffirmativeButtonText = "Login";

    public string InitialUsername { get; set; }
    public CharacterCasing UsernameCharacterCasing { get; set; } = CharacterCasing.Normal;
    public Visibility NegativeButtonVisibility { get; set; } = Visibility.Collapsed;
    public Visibility RememberCheckBoxVisibility { get; set; } = Visibility.Collapsed;
    public bool EnablePasswordPreview { get; set; }
}

/// <summary>
/// Unlike MahApps, there is no SecurePassword or ShouldRemember here, only the typed text.
/// </summary>
public class LoginDialogData
{
    public string Username { get; init; }
    public string Password { get; init; }
}
