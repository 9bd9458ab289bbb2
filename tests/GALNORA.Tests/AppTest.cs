using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GALNORA;
using GALNORA.Interfaces;
using GALNORA.Objects;
using SeedServer;
using Xamarin.Forms;
using Xunit;

// The app keeps one Application.Current and one settings file: its tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GALNORA.Tests
{
    /// <summary>
    /// Runs the app on the console platform as Program does, with its settings file in a folder of its own
    /// </summary>
    public abstract class AppTest : IDisposable
    {
        /// <summary>
        /// Base32 secret from which the token tests expect 755 224 at counter 0 and 287 082 at
        /// counter 1.
        /// </summary>
        protected const string RfcSecret = "GEZDGNBVGY3TQOJQGEZDGNBVGY3TQOJQ";

        /// <summary>
        /// Each test instance gets its own folder, so no settings file carries over from another
        /// test. Dispose deletes it.
        /// </summary>
        private readonly string _dataFolder = Directory.CreateTempSubdirectory("galnora-").FullName;
        private readonly StringWriter _output = new StringWriter();
        protected readonly ConsolePlatform Platform;

        protected AppTest()
        {
            // Set before the platform and app are created, so the settings file lands in this
            // test's folder. The variable is process-wide, which is why tests run one at a time.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _dataFolder);
            // With no input, the console only acts on commands given through Execute. Everything
            // it prints goes to _output.
            Platform = new ConsolePlatform(TextReader.Null, _output);
        }

        protected static Page MainPage
        {
            get { return Application.Current.MainPage; }
        }

        protected static ISettingsFileProvider Settings
        {
            get { return DependencyService.Get<ISettingsFileProvider>(); }
        }

        protected void StartApp()
        {
            Platform.Start(new App());
        }

        protected static void SaveToken(string secretKey)
        {
            // Counter -1 means no code has been generated yet: the first GENERATE uses counter 0.
            Settings.Save(new Token { SecretKey = secretKey, Counter = -1 });
        }

        /// <summary>
        /// Gives the console the command for the control shown as e.g. "Button REGISTER"; returns what it printed
        /// </summary>
        protected string Do(string control, string value = "")
        {
            // The control name is escaped, so the dot in "cog.png" matches only itself. The first
            // control shown under that name is the one used.
            Match shown = Regex.Match(Platform.Render(), @"\[(\d+)\] " + Regex.Escape(control));
            Assert.True(shown.Success, control + " is not shown:\n" + Platform.Render());
            // The length before the command is taken so that only what this command printed is
            // returned.
            int printed = _output.GetStringBuilder().Length;
            Platform.Execute(shown.Groups[1].Value + " " + value);
            return _output.ToString().Substring(printed);
        }

        public void Dispose()
        {
            Directory.Delete(_dataFolder, true);
        }
    }

    /// <summary>
    /// The SeedServer stand-in on a free loopback port, with its sample registrations; the app pointed at it by its setting
    /// </summary>
    public class SeedServerFixture : IDisposable
    {
        private readonly Server _server;

        public SeedServerFixture()
        {
            string address = LoopbackAddress("/seed/");
            // Started once per test class. The server runs in the background and is not awaited;
            // Dispose stops it.
            _server = new Server(Path.Combine(AppContext.BaseDirectory, "registrations.json"), address);
            Task.Run(_server.Serve);
            // The app finds the server through this process-wide variable. RegistrationTests swaps
            // it for one test and restores it afterwards.
            Environment.SetEnvironmentVariable("GALNORA_SEED_ADDRESS", address);
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        /// <summary>
        /// An address on a free loopback port
        /// </summary>
        public static string LoopbackAddress(string path)
        {
            // Port 0 lets the system choose a free port. The probe is stopped so that the caller
            // can listen on that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string address = "http://localhost:" + ((IPEndPoint)probe.LocalEndpoint).Port + path;
            probe.Stop();
            return address;
        }
    }
}
