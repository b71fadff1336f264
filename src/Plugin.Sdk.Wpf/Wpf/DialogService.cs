/*
 * Shows ReactiveUI views as modal WPF windows. ShowDialog resolves the view as
 * IViewFor<TViewModel> on a new thread, plus a view model built from the caller's parameters and
 * the dialog's IScreen. It blocks until the window closes and then rethrows any exception from
 * that thread. ShowNotification shows a message with one close button on the calling thread.
 */
using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Autofac;
using Autofac.Core;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.ViewModels;
using Plugin.Sdk.Wpf.Views;
using ReactiveUI;

namespace Plugin.Sdk.Wpf.Services
{
    public class DialogService : IDialogService
    {
        private readonly ILifetimeScope _scope;

        public DialogService(ILifetimeScope scope) => _scope = scope;

        public void ShowDialog<TViewModel>(params Parameter[] parameters) where TViewModel : class
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    Show<TViewModel>(parameters);
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            // WPF windows need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Blocks the caller until the window has closed and the thread has ended.
            thread.Join();
            if (error != null)
                throw error;
        }

        private void Show<TViewModel>(Parameter[] parameters) where TViewModel : class
        {
            // RxApp.MainThreadScheduler is global; pointing it at this thread's dispatcher routes
            // ReactiveUI main-thread work to the open dialog.
            RxApp.MainThreadScheduler = new DispatcherScheduler(Dispatcher.CurrentDispatcher);
            var screen = new AppRouterScreen();
            var view = _scope.Resolve<IViewFor<TViewModel>>();
            view.ViewModel = _scope.Resolve<TViewModel>(parameters.Append(new TypedParameter(typeof(IScreen), screen)));
            screen.View = new AppRouter { Content = view };
            // Runs this thread's dispatcher loop until the window closes.
            screen.View.ShowDialog();
        }

        public void ShowNotification(string title, string message, string button)
        {
            var window = new AppRouter { Title = title };
            var close = new Button { Content = button, Margin = new Thickness(16) };
            close.Click += (s, e) => window.Close();
            window.Content = new StackPanel { Children = { new TextBlock { Text = message, Margin = new Thickness(16) }, close } };
            window.ShowDialog();
        }
    }
}
