using System;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;
using Zalvazo;

namespace Zalvazo.Tests.Foundation
{
    using File = System.IO.File;
    public class AnalyticsTests
    {
        /// <summary>
        /// Analytics finds laclient beside the entry executable; a test host has none, so the
        /// events are sent from a domain whose entry is this assembly (see Program.Main).
        /// </summary>
        static void InProgramDomain(CrossAppDomainDelegate action)
        {
            AppDomain domain = AppDomain.CreateDomain("program", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ShadowCopyFiles = "false" });
            domain.ExecuteAssembly(new Uri(typeof(AnalyticsTests).Assembly.CodeBase).LocalPath);
            domain.DoCallBack(action);
            AppDomain.Unload(domain);
        }

        static readonly Guid RudderPedals = new Guid("7df6f720-ce98-436d-a73d-b2777d9b3a82");

        [Fact]
        public void OptInIsStoredPerDeviceAlias() => InProgramDomain(OptIn);

        static void OptIn()
        {
            Guid other = new Guid("c19a7a60-cf1b-4aba-884e-0ce192d4fa73");
            Analytics.Instance.Open("OptInTest", other);
            Analytics.Instance.SetUserOptIn(false);
            Analytics.Instance.Open("OptInTest", RudderPedals);
            Analytics.Instance.SetUserOptIn(true);

            Assert.True(Analytics.IsUserOptIn(RudderPedals));
            Assert.False(Analytics.IsUserOptIn(other));
            Assert.False(Analytics.IsUserOptIn(Guid.Empty));
        }

        [Fact]
        public void NamedEventReachesTheClientAsJson()
        {
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "laclient", "laclient.log");
            File.Delete(log);
            InProgramDomain(SendEvent);
            for (int i = 0; i < 50 && !File.Exists(log); i++)
                Thread.Sleep(100);
            JObject ev = JObject.Parse(File.ReadAllLines(log).Last(l => l.Contains("evdata")));
            Assert.Equal("Analytics test", (string)ev["app"]);
            Assert.Equal("Rudder Pedals", (string)ev["evgroup"]);
            Assert.Equal("extra", (string)ev["evextra"]);
        }

        static void SendEvent()
        {
            Analytics.Instance.Open("Analytics test", RudderPedals);
            Analytics.Instance.SetUserOptIn(true);
            Analytics.Instance.Open("Analytics test", RudderPedals);

            Analytics.Instance.AddEvent(AnalyticsEvent.NamedEvent.ProfilerLoadProfile, "extra");
            Analytics.Instance.Terminate();
        }
    }
}
