/*
 * Extension methods that fill an Autofac ContainerBuilder for a Front plug-in, each returning the
 * builder so calls chain. They register host services taken from the Front API's static
 * PluginContext, a Serilog logger that writes to the host log, and types picked from an assembly
 * by the name suffixes Handler and Service. Handlers and the stop log line are tied to a
 * caller-owned CompositeDisposable. AddAndRegisterPluginStateHandler needs what AddLogger and
 * AddGeneralConstantsService register.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reflection;
using Autofac;
using Plugin.Sdk.Interfaces;
using Resto.Front.Api;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using IFrontPlugin = Plugin.Sdk.Interfaces.IFrontPlugin;

namespace Plugin.Sdk.Extensions.Builder
{
    public static class BuilderExtensions
    {
        public static ContainerBuilder AddIiko(this ContainerBuilder builder)
        {
            // The delegates read the static properties on each resolve, so the host must have set
            // them first. They register as IOperationService and IPluginIntegrationService.
            builder.Register(_ => PluginContext.Operations);
            builder.Register(_ => PluginContext.Integration);
            return builder;
        }

        public static ContainerBuilder AddLogger(this ContainerBuilder builder,
            Func<LoggerConfiguration> configuration,
            Func<IComponentContext, Dictionary<string, string>> tags)
        {
            builder.Register(context =>
                {
                    // Because the registration is SingleInstance, configuration is called once,
                    // and the front sink is added to whatever sinks it already has.
                    var loggerConfiguration = configuration().WriteTo.Sink(new FrontLogSink());
                    foreach (var tag in tags(context))
                        loggerConfiguration.Enrich.WithProperty(tag.Key, tag.Value);
                    // The logger also becomes Serilog's global Log.Logger, and it is registered as
                    // ILogger, the type of this assignment. ExternallyOwned stops disposal of the
                    // container from disposing it.
                    return Log.Logger = loggerConfiguration.CreateLogger();
                })
                .SingleInstance()
                .ExternallyOwned();
            return builder;
        }

        public static ContainerBuilder AddAndRegisterHandlers(this ContainerBuilder builder, Assembly assembly, CompositeDisposable subscription)
        {
            // Each loadable type whose name ends in Handler is built once when the container is
            // built. The container never disposes these objects; each one that is IDisposable is
            // added to subscription instead.
            builder.RegisterTypes(assembly.GetLoadableTypes())
                .Where(t => t.Name.EndsWith("Handler"))
                .AsSelf()
                .SingleInstance()
                .AutoActivate()
                .ExternallyOwned()
                .OnActivated(e => (e.Instance as IDisposable)?.DisposeWith(subscription));
            return builder;
        }

        public static ContainerBuilder AddPluginConfigurations(this ContainerBuilder builder, IFrontPlugin plugin)
        {
            plugin.Configuration(builder);
            return builder;
        }

        public static ContainerBuilder AddGeneralConstantsService<T>(this ContainerBuilder builder) where T : IGeneralConstantsService
        {
            builder.RegisterType<T>().As<IGeneralConstantsService>().SingleInstance();
            return builder;
        }

        public static ContainerBuilder AddAndRegisterPluginStateHandler(this ContainerBuilder builder, CompositeDisposable subscription)
        {
            // Runs once after Build; resolving ILogger here creates the logger.
            builder.RegisterBuildCallback(scope =>
            {
                var logger = scope.Resolve<ILogger>();
                var constants = scope.Resolve<IGeneralConstantsService>();
                // For example, "Demo" and "1.0" log "Demo 1.0 started"; :l renders the string
                // without quotes.
                var plugin = $"{constants.ProjectName} {constants.ReleaseVersion}";
                logger.Information("{Plugin:l} started", plugin);
                Disposable.Create(() => logger.Information("{Plugin:l} stopped", plugin)).DisposeWith(subscription);
            });
            return builder;
        }

        public static ContainerBuilder RegisterServices(this ContainerBuilder builder, Assembly assembly)
        {
            builder.RegisterTypes(assembly.GetLoadableTypes())
                .Where(t => t.Name.EndsWith("Service"))
                .As(t => t.BaseType.IsAbstract ? new[] { t, t.BaseType } : new[] { t })
                .AsImplementedInterfaces()
                .SingleInstance();
            return builder;
        }

        internal static Type[] GetLoadableTypes(this Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Types that failed to load appear as null entries, which are dropped so the rest
                // can still be registered.
                return e.Types.Where(t => t != null).ToArray();
            }
        }

        private class FrontLogSink : ILogEventSink
        {
            public void Emit(LogEvent logEvent)
            {
                var message = logEvent.RenderMessage();
                // Error and Fatal go to the host's Error with the exception, Warning to Warn, and
                // lower levels to Info.
                if (logEvent.Level >= LogEventLevel.Error)
                    PluginContext.Log.Error(message, logEvent.Exception);
                else if (logEvent.Level == LogEventLevel.Warning)
                    PluginContext.Log.Warn(message);
                else
                    PluginContext.Log.Info(message);
            }
        }
    }
}
