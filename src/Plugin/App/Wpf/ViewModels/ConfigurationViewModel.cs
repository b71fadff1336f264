/*
 * Backs the Reiss settings dialog. It seeds the server URL and token from the stored configuration
 * and enables saving only when both are filled. On save it builds a new configuration, registers
 * the plugin through a client made for it, persists it and closes. The save body runs on the task
 * pool, so every notification and the close go through the router view's dispatcher. A failure at
 * any step is caught inside the save task, shown as one error notification and logged.
 */
using System;
using System.Net.Http;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Autofac;
using Clients.Reiss;
using Plugin.Sdk.Wpf;
using Plugin.Sdk.Wpf.ViewModels;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using Serilog;
using ILogger = Serilog.ILogger;
using Plugin.Sdk.Wpf.Views;
using Plugin.Sdk.Services;
using Plugin.Sdk.Wpf.Interfaces;
using Resto.Front.Api.UI;
using Splat;
using Clients.Reiss.Interfaces;
using Clients.Reiss.Models;

namespace Plugin.App.Wpf.ViewModels
{
    public partial class ConfigurationViewModel : ReactiveObject, IRoutableViewModel, IEnableLogger
    {
        private readonly ILogger _logger;
        private readonly IDialogService _dialogService;
        private readonly BaseConfigurationService<ReissConfiguration> _configurationService;
        private readonly Resto.Front.Api.IOperationService _operationService;
        /// <summary>
        /// Loaded once at construction. Its OfficeId and Name are copied into every saved
        /// configuration because the dialog edits only server and token.
        /// </summary>
        private readonly ReissConfiguration _configuration;

        [Reactive] public partial bool IsBusy { get; set; }
        [Reactive] public partial string ServerUrl { get; set; }
        [Reactive] public partial string Token { get; set; }
        [Reactive] public partial ReactiveCommand<Unit, Unit> CloseCommand { get; set; }
        [Reactive] public partial ReactiveCommand<Unit, Unit> SaveConfigurationCommand { get; set; }
        [Reactive] public partial IViewManager ViewManager { get; set; }

        /// <summary>
        /// Null when HostScreen is not an AppRouterScreen. Every use is null-conditional, so
        /// notifications and closing are then skipped without error.
        /// </summary>
        private AppRouter _appRouter => (HostScreen as AppRouterScreen)?.View;
        public string UrlPathSegment => "ConfigurationViewModel";
        public IScreen HostScreen { get; }

        private readonly CompositeDisposable _disposable = new CompositeDisposable();

        public ConfigurationViewModel(
            IScreen screen,
            BaseConfigurationService<ReissConfiguration> configurationService,
            IDialogService dialogService,
            ILogger logger,
            IViewManager viewManager,
            Resto.Front.Api.IOperationService operationService)
        {
            HostScreen = screen;
            _logger = logger;
            _dialogService = dialogService;
            _configurationService = configurationService;
            _operationService = operationService;
            ViewManager = viewManager;
            // Must run before ServerUrl and Token are assigned, since both are seeded from it.
            _configuration = _configurationService.Load();
            
            ServerUrl = _configuration.Server;
            Token = _configuration.Token;

            CloseCommand = ReactiveCommand
                .Create(Close)
                .DisposeWith(_disposable);

            // The can-execute stream reruns CanSave on every change to ServerUrl or Token.
            SaveConfigurationCommand = ReactiveCommand
                .CreateFromObservable(
                    SaveConfiguration,
                    this.WhenAnyValue(
                        x => x.ServerUrl,
                        x => x.Token,
                        CanSave
                    ),
                    RxApp.MainThreadScheduler
                )
                .DisposeWith(_disposable);

            SaveConfigurationCommand.IsExecuting.Subscribe(x => _logger.Information($"{nameof(SaveConfigurationCommand)} IsExecuting: {x}")).DisposeWith(_disposable);
        }
        
        private bool CanSave (string server, string token)
        {
            return !string.IsNullOrEmpty(server) && !string.IsNullOrEmpty(token);
        }

        private IObservable<Unit> SaveConfiguration()
        {
            // Defer builds a new task for each execution, so ServerUrl and Token are read when
            // Save runs, not when the command is created. Because the body catches every
            // exception, the observable completes normally and the command itself does not fault.
            return Observable.Defer(() =>
                Observable
                    .StartAsync(() => Task.Factory.StartNew(() =>
                    {   
                        try
                        {
                            var conf = new ReissConfiguration
                            {
                                Server = ServerUrl,
                                Token = Token,
                                OfficeId = _configuration.OfficeId,
                                Name = _configuration.Name
                            };
                                    
                            // Nothing is saved unless registration succeeds. The else branch
                            // throws only to reach the shared failure handling below.
                            if (IsRegistration(conf))
                            {
                                _configurationService.Save(conf);
                                // The success notice is shown before Close. Both go through the
                                // dispatcher because this code runs on a pool thread.
                                _appRouter?.Dispatcher.Invoke(() => _dialogService.ShowNotification("Настройка завершена успешно".ToUpper(), "Теперь вы можете использовать плагин Reiss", "Хорошо".ToUpper()));
                                Close();
                            }
                            else
                            {
                                throw new ArgumentException("Не удалось зарегистрировать плагин, необходимо проверить корректность настроек");
                            }
                        }
                        catch (Exception e)
                        {
                            _appRouter?.Dispatcher.Invoke(() => _dialogService.ShowNotification("Ошибка".ToUpper(), "Система Reiss не активирована. Вернитесь на предыдущий шаг и проверьте корректность введенных данных.", "назад".ToUpper()));
                            _logger.Error(e, "При попытке сохранить новые настройки для плагина произошел сбой: {exMessage}", e.Message);
                        }
                    }), RxApp.TaskpoolScheduler)
                    .SubscribeOn(RxApp.TaskpoolScheduler)
            );
        }
        
        private bool IsRegistration(ReissConfiguration conf)
        {
            // The client is built with the just-entered configuration as its "configuration"
            // parameter, so it checks the new values rather than the stored ones.
            var client = PluginContext.Container.Resolve<IReissClient>(new NamedParameter("configuration", conf));
            
            // Registration runs only when IsRegistration returns false. If either call throws,
            // control lands in SaveConfiguration's catch.
            return client.IsRegistration() || client.Registration();
        }

        private void Close()
        {
            // Marshalled so it works both from CloseCommand on the UI thread and from the save
            // task on a pool thread.
            _appRouter?.Dispatcher.Invoke(() =>
            {
                _appRouter.Close();
            });
        }
    }
}
