// Stand-in for ReactiveUI.WPF (not served): ReactiveUI calls it at start; WPF elements are active while loaded.
using System;
using System.Reactive.Linq;
using System.Windows;

namespace ReactiveUI.Wpf
{
    public class Registrations : IWantsToRegisterStuff
    {
        /// <summary>
        /// Registers only this fetcher; ReactiveUI's own WPF registrations also add property
        /// observers and binding converters.
        /// </summary>
        public void Register(Action<Func<object>, Type> registerFunction) =>
            registerFunction(() => new ActivationForViewFetcher(), typeof(IActivationForViewFetcher));
    }

    public class ActivationForViewFetcher : IActivationForViewFetcher
    {
        public int GetAffinityForView(Type view) => typeof(FrameworkElement).IsAssignableFrom(view) ? 10 : 0;

        public IObservable<bool> GetActivationForView(IActivatableView view)
        {
            var element = (FrameworkElement)view;
            return Observable.FromEventPattern(element, nameof(element.Loaded)).Select(_ => true)
                .Merge(Observable.FromEventPattern(element, nameof(element.Unloaded)).Select(_ => false))
                .StartWith(element.IsLoaded)
                .DistinctUntilChanged();
        }
    }
}
