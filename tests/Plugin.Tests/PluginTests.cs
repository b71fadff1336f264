/*
 * Runs the plug-in inside the Host stub, with a fresh Host and EntryPoint for each test, and
 * inspects it through the container in Sdk.Wpf.PluginContext. The tests cover the menu button and
 * stopping, where settings come from, registration against the ReissServer stub, and when the
 * dialog's save command is enabled.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reactive.Linq;
using Autofac;
using Autofac.Core;
using Clients.Reiss.Interfaces;
using Clients.Reiss.Models;
using LazyCache;
using Plugin.App.Services;
using Plugin.App.Wpf.ViewModels;
using Plugin.Sdk.Services;
using ReactiveUI;
using Resto.Front.Api;
using Xunit;

namespace Plugin.Tests
{
    public class PluginTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor, so the Host fills the API's PluginContext
        /// before EntryPoint starts. Each test gets a new temporary configs directory.
        /// </summary>
        private readonly Host _host = new Host(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()), Guid.NewGuid());
        private readonly EntryPoint _plugin;

        public PluginTests() => _plugin = new EntryPoint();

        public void Dispose() => _plugin.Dispose();

        private static T Resolve<T>(params Parameter[] parameters) => Sdk.Wpf.PluginContext.Container.Resolve<T>(parameters);

        private static BaseConfigurationService<ReissConfiguration> Settings => Resolve<BaseConfigurationService<ReissConfiguration>>();

        [Fact]
        public void Plugin_starts_with_its_button_and_stops()
        {
            Assert.IsType<ReissConfigurationService>(Settings);
            Assert.NotNull(Resolve<IReissClient>());
            Assert.Equal(new[] { "Настройки Reiss" }, _host.Buttons.Keys);

            _plugin.Dispose();

            Assert.Empty(_host.Buttons);
            Assert.Equal("INFO  Plugin stopped.", _host.Lines.Last());
            Assert.DoesNotContain(_host.Lines, line => line.StartsWith("ERROR"));
        }

        [Fact]
        public void Settings_come_from_the_saved_file_else_the_base_file_else_defaults()
        {
            var defaults = Settings.Load();
            // No file exists yet, so Load returns defaults. The Host reports the machine name as
            // the terminal name and the test's Guid as the department id.
            Assert.Equal(("http://localhost:8008", "", Environment.MachineName, _host.DepartmentId.ToString()),
                (defaults.Server, defaults.Token, defaults.Name, defaults.OfficeId));

            File.WriteAllText(Path.Combine(_host.GetConfigsDirectoryPath(), "base.reiss_config.xml"),
                "<ReissConfiguration><Server>http://base</Server><Token>b</Token></ReissConfiguration>");
            Assert.Equal("b", Settings.Load().Token);
            // The cache key contains this test's unique path and Get has not run yet, so it misses
            // and loads the base file.
            Assert.Equal("b", Settings.Get().Token);

            Settings.Save(new ReissConfiguration { Server = "http://saved", Token = "s" });
            Assert.Equal("s", Settings.Get().Token);
            // A new CachingService starts empty, so this Load reads the disk, where the saved file
            // now wins over the base file.
            Assert.Equal("s", new ReissConfigurationService(_host, new CachingService(), null, _host).Load().Token);
        }

        [Fact]
        public void Registration_registers_the_terminal_with_the_right_token_only()
        {
            // Port 0 lets the OS choose a free port. The listener is stopped so that HttpListener
            // can bind the port, and the URL ends in a slash as HttpListener prefixes need.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = $"http://localhost:{((IPEndPoint)listener.LocalEndpoint).Port}/";
            listener.Stop();
            var server = new ReissServer.Server("token", url);
            server.Start();
            Settings.Save(new ReissConfiguration { Server = url, Token = "token", Name = "Касса 1", OfficeId = "office" });
            var client = Resolve<IReissClient>();
            // Replaces the constructor argument named configuration, so this client differs from
            // client only in its token.
            var wrongToken = Resolve<IReissClient>(new NamedParameter("configuration",
                new ReissConfiguration { Server = url, Token = "wrong", Name = "Касса 1", OfficeId = "office" }));

            // The wrong token gets 401 and registers nothing, so the following GET still gets 404.
            Assert.False(wrongToken.Registration());
            Assert.False(client.IsRegistration());
            Assert.True(client.Registration());
            Assert.True(client.IsRegistration());
            // The terminal is registered by now, yet the wrong token still gets 401.
            Assert.False(wrongToken.IsRegistration());
            server.Stop();
        }

        [Fact]
        public void Dialog_starts_from_the_saved_settings_and_saves_only_with_both_fields()
        {
            Settings.Save(new ReissConfiguration { Server = "http://saved", Token = "" });
            var viewModel = Resolve<ConfigurationViewModel>(new NamedParameter("viewManager", _host), new TypedParameter(typeof(IScreen), new Screen()));

            Assert.Equal("http://saved", viewModel.ServerUrl);
            // With Token empty, the first CanExecute value is false even though the server URL is
            // set.
            Assert.False(viewModel.SaveConfigurationCommand.CanExecute.FirstAsync().Wait());
            viewModel.Token = "token";
            Assert.True(viewModel.SaveConfigurationCommand.CanExecute.FirstAsync().Wait());
        }

        private class Screen : IScreen
        {
            public RoutingState Router { get; } = new RoutingState();
        }
    }
}
