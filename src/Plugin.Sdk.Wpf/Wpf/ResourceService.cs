/*
 * Chooses the dark or light theme dictionary and merges it into the resources it is given.
 */
using System;
using System.Windows;

namespace Plugin.Sdk.Wpf.Services
{
    public abstract class ResourceService
    {
        private Uri _theme;

        protected abstract string DarkThemeUri { get; }
        protected abstract string LightThemeUri { get; }
        protected abstract bool IsDarkTheme { get; }

        /// <summary>
        /// Must run before SetTheme, which otherwise passes a null Uri.
        /// </summary>
        protected void Load() => _theme = new Uri(IsDarkTheme ? DarkThemeUri : LightThemeUri, UriKind.Relative);

        public void SetTheme(ResourceDictionary resources) =>
            resources.MergedDictionaries.Add((ResourceDictionary)Application.LoadComponent(_theme));
    }
}
