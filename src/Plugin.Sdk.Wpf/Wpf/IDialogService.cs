/*
 * Contract for modal dialogs chosen by view-model type and for one-button notifications.
 */
using Autofac.Core;

namespace Plugin.Sdk.Wpf.Interfaces
{
    public interface IDialogService
    {
        void ShowDialog<TViewModel>(params Parameter[] parameters) where TViewModel : class;
        void ShowNotification(string title, string message, string button);
    }
}
