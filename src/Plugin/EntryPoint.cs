/*
 * Host-facing plugin class. Its constructor builds the Autofac container through SDK extension
 * calls, hands it to the WPF locator and starts FrontPlugin; Dispose tears everything down. A
 * shared CompositeDisposable collects the subscriptions created during setup, so Dispose can
 * release them after the container.
 */
using System;
using System.Reactive.Disposables;
using System.Reflection;
using Autofac;
using Autofac.Builder;
using Plugin.App.Services;
using Plugin.Sdk.Extensions.Builder;
using Plugin.Sdk.Extensions.Container;
using Plugin.Sdk.Wpf;
using Plugin.Sdk.Wpf.Extensions;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Serilog;
using IFrontPlugin = Resto.Front.Api.IFrontPlugin;
using PluginContext = Resto.Front.Api.PluginContext;

namespace Plugin
{
    /// <summary>
    /// The license module id comes from GeneralConstantsService.PluginLicense, so both places read
    /// one constant.
    /// </summary>
    [PluginLicenseModuleId(GeneralConstantsService.PluginLicense)]
    public class EntryPoint : IFrontPlugin
    {
        private readonly IContainer _container;
        private readonly Sdk.Interfaces.IFrontPlugin _frontPlugin;
        private readonly CompositeDisposable _subscription;

        /// <summary>
        /// Entry point
        /// </summary>
        /// <remarks>Creates composite disposables, adds plugin to Ioc and runs it</remarks>
        public EntryPoint()
        {
            try
            {
                var assembly = Assembly.GetExecutingAssembly();
                
                // Created before the container chain because several steps in the chain receive it
                // and add their subscriptions to it.
                _subscription = new CompositeDisposable();
                _frontPlugin = new FrontPlugin();
                
                // Order matters. Registrations come first, then Build. After that the container is
                // set into the locator, the precreated services are made and the plugin is run.
                _container = new ContainerBuilder()
                    .AddIiko()
                    .AddLogger(() => new LoggerConfiguration(), _frontPlugin.GetTags)
                    .AddAndRegisterHandlers(assembly, _subscription)
                    .AddPluginConfigurations(_frontPlugin)
                    .AddGeneralConstantsService<GeneralConstantsService>()
                    .AddAndRegisterPluginStateHandler(_subscription)
                    .RegisterScreens(assembly)
                    .RegisterServices(assembly)
                    .Build(ContainerBuildOptions.None)
                    .SetContainerToLocator(Sdk.Wpf.PluginContext.SetContainer)
                    .SetReactiveLifetimeScope()
                    .CreateAllWithPrecreationAttribute()
                    .RunPlugin(_frontPlugin, _subscription)
                    ;
            }
            catch (Exception e)
            {
                // The exception is logged and not rethrown, so the host still gets the instance.
                PluginContext.Log.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Dispose unmanaged resources and call stop method 
        /// </summary>
        public void Dispose()
        {
            // Each teardown step has its own try, so a failure in one does not skip the rest.
            // InvalidComObjectException is logged as a warning, anything else as an error.
            try
            {
                // Stop runs first, while the container it receives is still alive.
                _frontPlugin.Stop(_container);
            }
            catch (System.Runtime.InteropServices.InvalidComObjectException ex)
            {
                PluginContext.Log.Warn(ex.Message);
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            try
            {
                _container.Dispose();
            }
            catch (System.Runtime.InteropServices.InvalidComObjectException ex)
            {
                PluginContext.Log.Warn(ex.Message);
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            try
            {
                _subscription.Dispose();
            }
            catch (System.Runtime.InteropServices.InvalidComObjectException ex)
            {
                PluginContext.Log.Warn(ex.Message);
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Flushes the static Serilog logger after all teardown steps have had a chance to log.
            Log.CloseAndFlush();
            
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
