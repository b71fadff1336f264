/*
 * Opens the Reiss settings dialog through the dialog service.
 */
using Autofac;
using Plugin.App.Interfaces;
using Plugin.App.Wpf.ViewModels;
using Plugin.Sdk.Wpf.Interfaces;
using Resto.Front.Api.UI;
using Serilog;

namespace Plugin.App.Services
{
    public class ViewService : IViewService
    {
        private readonly IDialogService _dialogService;
        private readonly ILogger _logger;

        public ViewService(
            IDialogService dialogService, 
            ILogger logger)
        {
            _dialogService = dialogService;
            _logger = logger;
        }

        /// <summary>
        /// The parameter name must stay "viewManager". Autofac matches a NamedParameter by name
        /// against the ConfigurationViewModel constructor, so renaming either side breaks the
        /// injection.
        /// </summary>
        public void ShowReissConfiguration(IViewManager viewManager) =>
            _dialogService.ShowDialog<ConfigurationViewModel>(new NamedParameter("viewManager", viewManager));
    }
}
