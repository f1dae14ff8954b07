using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FSRadio.Tests
{
    /// <summary>
    /// Every test class is in this collection, so the program starts before any test runs: under Mono, once
    /// System.Web's HttpUtility has been used, the configuration no longer gives the program its BackendUrl.
    /// </summary>
    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture> { }

    /// <summary>
    /// The program as Program.Main runs it, on a first run: the backend stand-in on port 5091 (the tests'
    /// App.config) over a copy of its data, and the main form shown on its own UI thread.
    /// </summary>
    public class ProgramFixture : IDisposable
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
        private readonly Process backend;
        private readonly List<string> backendLog = new List<string>();

        public FSRadioMain Form { get; private set; }

        /// <summary>The backend's data folder; the backend writes what it is sent back to its files.</summary>
        public string DataDir { get; } = Path.Combine(Path.GetTempPath(), "fsradio-backend-" + Guid.NewGuid().ToString("N"));

        public ProgramFixture()
        {
            string home = Environment.GetEnvironmentVariable("HOME");
            if (Directory.Exists(Path.Combine(home, ".mono")))
            {
                Directory.Delete(Path.Combine(home, ".mono"), true);
            }
            Directory.CreateDirectory(DataDir);
            // VLC plays to ALSA's null device, as the README starts the program without a sound device.
            File.WriteAllText(Path.Combine(DataDir, "alsa-null.conf"), "pcm.!default { type null }\n");
            Environment.SetEnvironmentVariable("ALSA_CONFIG_PATH", Path.Combine(DataDir, "alsa-null.conf"));
            foreach (var file in Directory.GetFiles(Path.Combine(Root, "stubs/Backend/data")))
            {
                File.Copy(file, Path.Combine(DataDir, Path.GetFileName(file)));
            }
            backend = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(Root, "stubs/Backend/bin/Debug/net48/Backend.exe")}\" 5091 \"{DataDir}\" {Process.GetCurrentProcess().Id}")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            var listening = new ManualResetEventSlim();
            backend.OutputDataReceived += (s, e) =>
            {
                lock (backendLog) backendLog.Add(e.Data);
                listening.Set();
            };
            backend.BeginOutputReadLine();
            listening.Wait(20000);

            var created = new ManualResetEventSlim();
            Exception error = null;
            var ui = new Thread(() =>
            {
                try
                {
                    Form = new FSRadioMain();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                created.Set();
                if (Form != null) Application.Run(Form);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            if (!created.Wait(60000) || error != null)
            {
                backend.Kill();
                throw new InvalidOperationException("the main form did not start", error);
            }
            // The tests start and stop simulators; the program stays up when one quits.
            Run(() => Form.Settings.ShutDownWithMSFS = false);
            // The panel's server is started, not awaited, in the form's Load; the tests begin once it takes connections.
            // The check stays off the UI thread: the form may re-create its handle while it starts, and Invoke fails then.
            for (var watch = Stopwatch.StartNew(); watch.ElapsedMilliseconds < 20000; Thread.Sleep(100))
            {
                try { using (new System.Net.Sockets.TcpClient("127.0.0.1", FSRadioMain.ServerPort)) break; }
                catch (System.Net.Sockets.SocketException) { }
            }
        }

        /// <summary>Runs the code on the form's UI thread.</summary>
        public T Run<T>(Func<T> code) => (T)Form.Invoke(code);

        public void Run(Action code) => Form.Invoke(code);

        /// <summary>Calls a member of the form, private ones too, on the UI thread.</summary>
        public object Call(string method, params object[] args) => Run(() => Call(Form, method, args));

        /// <summary>Calls a method of any object by name, private ones too.</summary>
        public static object Call(object target, string method, params object[] args)
        {
            var type = target as Type ?? target.GetType();
            var found = type.GetMethods(Members).First(m => m.Name == method && m.GetParameters().Length == args.Length);
            return found.Invoke(target is Type ? null : target, args);
        }

        /// <summary>A field or property of the form, private ones too, read on the UI thread.</summary>
        public T Get<T>(string member) => Run(() => (T)Get(Form, member));

        public static object Get(object target, string member)
        {
            var type = target as Type ?? target.GetType();
            var instance = target is Type ? null : target;
            for (; type != null; type = type.BaseType)
            {
                var field = type.GetField(member, Members);
                if (field != null) return field.GetValue(instance);
                var property = type.GetProperty(member, Members);
                if (property != null) return property.GetValue(instance);
            }
            throw new MissingMemberException(member);
        }

        /// <summary>Waits for the condition, checked on the UI thread, for up to the given time.</summary>
        public bool WaitUntil(Func<bool> condition, int timeoutMs = 20000)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < timeoutMs)
            {
                if (Run(condition)) return true;
                Thread.Sleep(100);
            }
            return false;
        }

        /// <summary>The backend's log so far, a line per call: "route {body} -> {answer}".</summary>
        public string[] BackendCalls(string route)
        {
            lock (backendLog) return backendLog.Where(l => l != null && l.StartsWith(route + " ")).ToArray();
        }

        /// <summary>A data file of the backend as it is now.</summary>
        public JToken Data(string name) => JToken.Parse(File.ReadAllText(Path.Combine(DataDir, name + ".json")));

        public void Dispose()
        {
            try
            {
                Form.Invoke(new Action(Application.ExitThread));
            }
            catch (Exception) { }
            try
            {
                backend.Kill();
            }
            catch (Exception) { }
        }
    }
}
