// Stand-in for the iiko Front API: only the members that the plug-in calls.
using System;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    public interface ILog
    {
        void Info(string message);
        void Warn(string message);
        void Error(string message, Exception exception);
    }

    public interface ITerminal
    {
        string Name { get; }
    }

    public interface IRestaurant
    {
        Guid DepartmentId { get; }
    }

    public interface IReceiptPrinter
    {
    }

    public interface IOperationService
    {
        ITerminal GetHostTerminal();
        IRestaurant GetHostRestaurant();
        IDisposable AddButtonToPluginsMenu(string caption, Action<(IViewManager vm, IReceiptPrinter printer)> callback);
    }

    public interface IPluginIntegrationService
    {
        string GetConfigsDirectoryPath();
    }

    public static class PluginContext
    {
        public static ILog Log { get; set; }
        public static IOperationService Operations { get; set; }
        public static IPluginIntegrationService Integration { get; set; }
    }
}

namespace Resto.Front.Api.Attributes
{
    public class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
        }
    }
}

namespace Resto.Front.Api.UI
{
    public interface IViewManager
    {
        string ShowKeyboard(string title, string initialText, bool isMultiline, int maxTextLength);
    }
}
