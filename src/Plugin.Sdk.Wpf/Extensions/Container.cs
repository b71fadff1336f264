/*
 * Extension methods run on the built container, each returning it so calls chain. They hand the
 * container to a setter, mirror its typed services into Splat's Locator for ReactiveUI, eagerly
 * resolve types marked with PrecreationAttribute, and run the plug-in.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reflection;
using Autofac;
using Autofac.Core;
using Plugin.Sdk.Attributes;
using Splat;
using IFrontPlugin = Plugin.Sdk.Interfaces.IFrontPlugin;

namespace Plugin.Sdk.Extensions.Container
{
    public static class ContainerExtensions
    {
        public static IContainer SetContainerToLocator(this IContainer container, Action<IContainer> setContainer)
        {
            setContainer(container);
            return container;
        }

        public static IContainer SetReactiveLifetimeScope(this IContainer container)
        {
            foreach (var service in container.ComponentRegistry.Registrations.SelectMany(r => r.Services).OfType<TypedService>())
                Locator.CurrentMutable.Register(() => container.Resolve(service.ServiceType), service.ServiceType);
            return container;
        }

        public static IContainer CreateAllWithPrecreationAttribute(this IContainer container)
        {
            foreach (var registration in container.ComponentRegistry.Registrations.Where(r => r.Activator.LimitType.IsDefined(typeof(PrecreationAttribute))))
                container.Resolve(registration.Services.OfType<TypedService>().First().ServiceType);
            return container;
        }

        public static IContainer RunPlugin(this IContainer container, IFrontPlugin plugin, CompositeDisposable subscription)
        {
            plugin.Run(container, subscription);
            return container;
        }
    }
}
