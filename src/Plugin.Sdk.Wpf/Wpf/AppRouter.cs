/*
 * A window that sizes to its content and opens centred, plus the IScreen whose router and window
 * DialogService gives each dialog's view model.
 */
using System.Windows;
using ReactiveUI;

namespace Plugin.Sdk.Wpf.Views
{
    public class AppRouter : Window
    {
        public AppRouter()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
    }
}

namespace Plugin.Sdk.Wpf.ViewModels
{
    public class AppRouterScreen : IScreen
    {
        public RoutingState Router { get; } = new RoutingState();
        public Views.AppRouter View { get; set; }
    }
}
