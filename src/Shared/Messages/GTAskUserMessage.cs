/*
 * Describes a MahApps Metro dialog that asks the user something: button style, result callback,
 * dialog settings, and a title and message stored as translation keys. Title and Message are
 * translated with their replacement objects each time they are read. Every constructor chains into
 * the main one. That constructor starts from the animated, accented standard settings and copies
 * over the caller's settings, or the Yes/No preset when none is given. The static presets build a
 * fresh settings object on each access.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;
using Shared.i18n;

namespace Shared.Messages;

public class GTAskUserMessage
{
    private readonly string _message;
    private readonly object _replacementsMessage;
    private readonly object _replacementsTitle;
    private readonly string _title;

    public MessageDialogStyle ButtonStyle { get; }

    public Action<MessageDialogResult> Callback { get; }

    /// <summary>
    /// Each access creates a new instance with newly translated button texts, so changing one
    /// caller's copy does not affect another's.
    /// </summary>
    public static MetroDialogSettings OkCancelDialogSettings => new()
    {
        AffirmativeButtonText = GTLangUtil.GetTranslation("Global_Ok"),

        NegativeButtonText = GTLangUtil.GetTranslation("Global_Cancel")
    };

    /// <summary>
    /// The base for every dialog's settings; values copied from the caller's settings override it.
    /// </summary>
    private static MetroDialogSettings StandardDialogSettings => new()
    {
        AnimateHide = true,
        AnimateShow = true,
        ColorScheme = MetroDialogColorScheme.Accented
    };

    public static MetroDialogSettings YesNoAbortDialogSettings => new()
    {
        AffirmativeButtonText = GTLangUtil.GetTranslation("Global_Yes"),
        NegativeButtonText = GTLangUtil.GetTranslation("Global_No"),
        FirstAuxiliaryButtonText = GTLangUtil.GetTranslation("Global_Cancel")
    };

    public static MetroDialogSettings YesNoDialogSettings => new()
    {
        AffirmativeButtonText = GTLangUtil.GetTranslation("Global_Yes"),
        NegativeButtonText = GTLangUtil.GetTranslation("Global_No")
    };

    public List<WebBrowser> WebBrowser { get; set; } = new();

    public MetroDialogSettings DialogSettings { get; }

    public bool IgnoreWebBrowser { get; set; }

    public string Message => GTLangUtil.GetTranslation(
        _message,
        _replacementsMessage
    );

    public string Title => GTLangUtil.GetTranslation(_title, _replacementsTitle);

    public GTAskUserMessage(
        string title,
        string message,
        MessageDialogStyle buttonStyle,
        Action<MessageDialogResult> callback = null,
        MetroDialogSettings dialogSettings = null
    )
    {
        ButtonStyle = buttonStyle;
        Callback = callback;
        MetroDialogSettings mergedSettings = StandardDialogSettings;
        // Value-type properties are boxed as non-null and so are always copied from the source;
        // only reference-type properties left null keep the standard value. For example, with the
        // Yes/No preset, both button texts are set to the translated Yes and No.
        CopyValues(mergedSettings, dialogSettings ?? YesNoDialogSettings);
        // Stores the standard settings merged with the caller's, or with yes/no when none was passed.
        DialogSettings = mergedSettings;
        _title = title;
        _message = message;
    }

    public GTAskUserMessage(
        string title,
        string message,
        MessageDialogStyle buttonStyle,
        MetroDialogSettings dialogSettings
    )
        : this(title, message, buttonStyle, null, dialogSettings) { }

    /// <summary>
    /// Chains to the full constructor with a null callback; that constructor stores the
    /// replacements as well.
    /// </summary>
    public GTAskUserMessage(
        string title,
        string message,
        object replacementsTitle,
        object replacementsMessage,
        MessageDialogStyle buttonStyle,
        MetroDialogSettings dialogSettings
    )
        : this(title, message, replacementsTitle, replacementsMessage, buttonStyle, null, dialogSettings)
    {
        _replacementsTitle = replacementsTitle;
        _replacementsMessage = replacementsMessage;
    }

    /// <summary>
    /// Sets the replacements after the main constructor has stored the keys, callback and merged
    /// settings.
    /// </summary>
    public GTAskUserMessage(
        string title,
        string message,
        object replacementsTitle,
        object replacementsMessage,
        MessageDialogStyle buttonStyle,
        Action<MessageDialogResult> callback = null,
        MetroDialogSettings dialogSettings = null
    )
        : this(title, message, buttonStyle, callback, dialogSettings)
    {
        _replacementsTitle = replacementsTitle;
        _replacementsMessage = replacementsMessage;
    }

    /// <summary>
    /// Uses reflection over the public properties of the declared type T, skipping any that cannot
    /// be both read and written. A null source value leaves the target's value in place.
    /// </summary>
    private static void CopyValues<T>(T target, T source)
    {
        PropertyInfo[] properties = typeof(T).GetProperties();
        foreach (PropertyInfo t in properties)
        {
            if (!t.CanRead || !t.CanWrite)
            {
                continue;
            }

            object sourceValue = t.GetValue(source, null);
            if (sourceValue != null)
            {
                t.SetValue(target, sourceValue, null);
            }
        }
    }
}
