/*
 * Holds string constants built with nameof, so the compiler keeps each value identical to its
 * identifier. Renaming a constant therefore also renames the key text that lookups receive, and
 * the texts must then match that new name.
 */
namespace GARDENOR
{
    /// <summary>
    /// Language keys of the login and main window texts; each value is its own name.
    /// </summary>
    public static class Const
    {
        /// <summary>
        /// Example: Global_Cancel holds exactly the text "Global_Cancel".
        /// </summary>
        public const string Global_Cancel = nameof(Global_Cancel);
        public const string Global_Error = nameof(Global_Error);
        public const string Login_Error_Offline = nameof(Login_Error_Offline);
        public const string Login_Failed_General = nameof(Login_Failed_General);
        public const string Login_Failed_Title = nameof(Login_Failed_Title);
        public const string Login_Failed_UseLastUser = nameof(Login_Failed_UseLastUser);
        public const string Login_Failed_UseLastUser_Continue = nameof(Login_Failed_UseLastUser_Continue);
        public const string Login_Failed_WrongUsernamePw = nameof(Login_Failed_WrongUsernamePw);
        public const string Login_Text = nameof(Login_Text);
        public const string Login_Text_Sso = nameof(Login_Text_Sso);
        public const string Login_Title = nameof(Login_Title);
        public const string Menu_Settings = nameof(Menu_Settings);
        public const string Menu_Settings_Tooltip = nameof(Menu_Settings_Tooltip);
    }
}
