using System;
using Xunit;
using Zalvazo;

namespace Zalvazo.Tests.Foundation
{
    public class AnalyticsTests
    {
        /// <summary>
        /// Analytics finds laclient beside the entry executable; a test host has none, so it
        /// runs in a domain whose entry is this assembly (see Program.Main).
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
    }
}
