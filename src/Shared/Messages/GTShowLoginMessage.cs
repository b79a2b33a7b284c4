/*
 * Describes a MahApps login dialog: its settings, the callback that receives the entered
 * LoginDialogData, and a title and message stored as translation keys. Title and Message translate
 * those keys with their replacement objects on every read. The second constructor stores the
 * replacements after the first has stored everything else; with the first constructor alone, the
 * replacements stay null.
 */
using System;
using MahApps.Metro.Controls.Dialogs;
using Shared.i18n;

namespace Shared.Messages;

public class GTShowLoginMessage
{
    private readonly string _message;
    private readonly object _replacementsMessage;
    private readonly object _replacementsTitle;
    private readonly string _title;

    public Action<LoginDialogData> Callback { get; }

    public LoginDialogSettings LoginDialogSettings { get; }

    public string Message => GTLangUtil.GetTranslation(_message, _replacementsMessage);

    public string Title => GTLangUtil.GetTranslation(_title, _replacementsTitle);

    public GTShowLoginMessage(
        string title,
        string message,
        LoginDialogSettings loginDialogSettings,
        Action<LoginDialogData> callback
    )
    {
        Callback = callback;
        _title = title;
        _message = message;
        LoginDialogSettings = loginDialogSettings;
    }

    public GTShowLoginMessage(
        string title,
        string message,
        object replacementsTitle,
        object replacementsMessage,
        LoginDialogSettings loginDialogSettings,
        Action<LoginDialogData> callback
    )
        : this(title, message, loginDialogSettings, callback)
    {
        _replacementsTitle = replacementsTitle;
        _replacementsMessage = replacementsMessage;
    }
}
