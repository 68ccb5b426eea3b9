using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Objects;
using Cyrivik.APICore.Properties;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cyrivik.Tests
{
    /// <summary>
    /// One stand-in service per test run, on a free port that the API core's settings point at.
    /// </summary>
    public static class TestService
    {
        static readonly Lazy<int> Port = new Lazy<int>(() =>
        {
            var Probe = new TcpListener(IPAddress.Loopback, 0);
            Probe.Start();
            int Free = ((IPEndPoint)Probe.LocalEndpoint).Port;
            Probe.Stop();
            new CyrivikService.Service(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json"))).Start(Free);
            Settings.Default["ServiceBaseURL"] = "http://localhost:" + Free + "/api/";
            Settings.Default["S3URL"] = "http://localhost:" + Free;
            return Free;
        });

        public static void Ensure()
        {
            int Started = Port.Value;
        }

        /// <summary>
        /// Starts a call with the completion it is handed and waits for that completion.
        /// </summary>
        public static T Await<T>(Action<Action<T>> Start)
        {
            Ensure();
            var Done = new TaskCompletionSource<T>();
            Start(Done.SetResult);
            Assert.True(Done.Task.Wait(TimeSpan.FromSeconds(30)), "The operation did not complete.");
            return Done.Task.Result;
        }

        /// <summary>
        /// A Cyrivik instance signed in by password, as the dialogs and the example make it.
        /// </summary>
        public static APICore.Cyrivik SignIn(string UserName, string Password, out AuthenticatedUser User, out RemoteOperationEventArg Result)
        {
            APICore.Cyrivik Api = null;
            var Outcome = Await<Tuple<RemoteOperationEventArg, AuthenticatedUser>>(Done => Api = new APICore.Cyrivik(UserName, Password, (r, u) => Done(Tuple.Create(r, u)), null));
            Result = Outcome.Item1;
            User = Outcome.Item2;
            return Api;
        }

        public static string TempFolder()
        {
            string Folder = Path.Combine(Path.GetTempPath(), "cyrivik-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            return Folder;
        }
    }
}
