/*
 * Points the SDK resource service at its light and dark colour dictionaries and loads them when
 * constructed. ConfigurationView gets this service from the locator to apply its theme.
 */
using Plugin.Sdk.Wpf.Services;

namespace Plugin.App.Services
{
    public class ResourceService : Plugin.Sdk.Wpf.Services.ResourceService
    {
        public ResourceService() => Load();
        
        protected override string DarkThemeUri => "/Plugin.Sdk.Wpf;component/Styles/theme.colors.dark.xaml";
        protected override string LightThemeUri => "/Plugin.Sdk.Wpf;component/Styles/theme.colors.light.xaml";
        protected override bool IsDarkTheme => false;
    }
}
