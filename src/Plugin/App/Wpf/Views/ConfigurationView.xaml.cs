/*
 * Code-behind for the settings view. On activation it binds the input controls, buttons and
 * loading indicator to ConfigurationViewModel. At construction it applies the theme from the
 * locator's ResourceService.
 */
using System.Reactive.Disposables;
using System.Windows.Controls;
using ReactiveUI;
using Plugin.App.Services;
using Plugin.App.Wpf.ViewModels;
using Plugin.Sdk.Wpf.Converters;
using Splat;

namespace Plugin.App.Wpf.Views
{
    public partial class ConfigurationView : UserControl, IViewFor<ConfigurationViewModel>
    {
        public ConfigurationView()
        {
            InitializeComponent();

            // Bindings are made on each activation and released through the passed
            // CompositeDisposable on deactivation.
            this.WhenActivated(OnActivated);
            
            // If no ResourceService is registered, the theme step is skipped without error.
            Locator.Current
                ?.GetService<ResourceService>()
                ?.SetTheme(Resources);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // Assigning anything other than a ConfigurationViewModel throws an
            // InvalidCastException here.
            set => ViewModel = (ConfigurationViewModel) value;
        }

        public ConfigurationViewModel ViewModel { get; set; }

        private void OnActivated(CompositeDisposable disposable)
        {
            // DataContext follows ViewModel, so XAML bindings track a replaced view model.
            this.WhenAnyValue(v => v.ViewModel)
                .BindTo(this, v => v.DataContext)
                .DisposeWith(disposable);

            this.Bind(ViewModel,
                    vm => vm.ServerUrl,
                    v => v.ServerInputController.Text)
                .DisposeWith(disposable);
            
            // Both input controls also receive the view manager, each through its own binding.
            this.Bind(ViewModel,
                    vm => vm.ViewManager,
                    v => v.ServerInputController.ViewManager)
                .DisposeWith(disposable);
            
            this.Bind(ViewModel,
                    vm => vm.Token,
                    v => v.TokenInputController.Text)
                .DisposeWith(disposable);
            
            this.Bind(ViewModel,
                    vm => vm.ViewManager,
                    v => v.TokenInputController.ViewManager)
                .DisposeWith(disposable);

            this.BindCommand(ViewModel, vm => vm.SaveConfigurationCommand, v => v.SaveButton)
                .DisposeWith(disposable);
            
            this.BindCommand(ViewModel, vm => vm.CloseCommand, v => v.CloseButton)
                .DisposeWith(disposable);
            
            // WhenAnyObservable follows the current view model's stream, so the loading element is
            // visible while a save executes.
            this.WhenAnyObservable(v => v.ViewModel.SaveConfigurationCommand.IsExecuting)
                .BindTo(this, x => x.LoadingElement.Visibility, vmToViewConverterOverride: new TrueToVisibleConverter())
                .DisposeWith(disposable);
        }
    }
}
