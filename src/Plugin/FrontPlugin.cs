/*
 * Supplies the plugin's own registrations and start-up work to the SDK. These are a shared cache,
 * the view service, the Reiss configuration, the client module, and a plugins-menu button that
 * opens the settings dialog.
 */
using System.Collections.Generic;
using System.Reactive.Disposables;
using Autofac;
using LazyCache;
using Clients.Reiss;
using Clients.Reiss.Models;
using Plugin.App.Interfaces;
using Plugin.App.Services;
using Plugin.Sdk.Services;
using IFrontPlugin = Plugin.Sdk.Interfaces.IFrontPlugin;

namespace Plugin
{
    public class FrontPlugin : IFrontPlugin
    {
        public void Configuration(ContainerBuilder builder)
        {
            builder.Register(_ => new CachingService()).As<IAppCache>().SingleInstance();

            builder.RegisterType<ViewService>().As<IViewService>();

            // No lifetime is set, so each resolve calls the configuration service's Get afresh.
            builder.Register(ctx => ctx.Resolve<BaseConfigurationService<ReissConfiguration>>()?.Get()).AsSelf();   
            builder.RegisterModule<ReissClientModule>();
        }

        public void Run(IContainer container, CompositeDisposable subscription)
        {
            // The returned disposable joins the shared subscription, so it is disposed together
            // with the plugin's other subscriptions.
            subscription.Add(Resto.Front.Api.PluginContext.Operations.AddButtonToPluginsMenu("Настройки Reiss",
                x => container.Resolve<IViewService>().ShowReissConfiguration(x.vm)));
        }

        public void Stop(IContainer container)
        {
        }

        public Dictionary<string, string> GetTags(IComponentContext context)
        {
            return new Dictionary<string, string>();
        }
    }
}
