/*
 * Persists four string values through the Plugin.Settings store. Each property reads its key with
 * an empty-string default and writes through AddOrUpdateValue. UserID is set after a successful
 * login, and SplashActivity and NewsArticleActivity compare it against empty to choose between
 * MainActivity and LoggedinActivity.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace TabsApp.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
        private const string UserIDKey = "userid_key";
        private static readonly string UserIDKeyDefault = string.Empty;

        private const string UsernameKey = "username_key";
        private static readonly string UsernameKeyDefault = string.Empty;

        private const string PasswordKey = "password_key";
        private static readonly string PasswordKeyDefault = string.Empty;

        private const string useBiometricsKey = "usebiometrics_key";
        private static readonly string useBiometricsDefault = string.Empty;

        #region Setting Constants
        /// <summary>
        /// Resolved on every access, so each read and write goes to CrossSettings.Current.
        /// </summary>
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }
        #endregion

        /// <summary>
        /// Empty until a login stores an ID, and callers read an empty value as logged out.
        /// </summary>
        public static string UserID
        {
            get
            {
                return AppSettings.GetValueOrDefault(UserIDKey, UserIDKeyDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(UserIDKey, value);
            }
        }

        public static string Username
        {
            get
            {
                return AppSettings.GetValueOrDefault(UsernameKey, UsernameKeyDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(UsernameKey, value);
            }
        }

        /// <summary>
        /// Reads fall back to an empty string when the key has never been written.
        /// </summary>
        public static string Password
        {
            get
            {
                return AppSettings.GetValueOrDefault(PasswordKey, UsernameKeyDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(PasswordKey, value);
            }
        }

        /// <summary>
        /// Stored as a string, not a bool, so callers compare text. An unset value reads as empty.
        /// </summary>
        public static string useBiometrics
        {
            get
            {
                return AppSettings.GetValueOrDefault(useBiometricsKey, UsernameKeyDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(useBiometricsKey, value);
            }
        }
    }
}
