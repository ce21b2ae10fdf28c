using Xunit;
using Zalvazo.Alias;

namespace Zalvazo.Tests.AppCore
{
    public class AliasesTests
    {
        [Fact]
        public void ResolveSkinIdPicksTheSupportedSkin()
        {
            string[] supported = { Aliases.ProFlightCombatRudderPedals, Aliases.ProFlightCessnaRudderPedals };
            // The upper-cased id must still match, and it comes back in the case it was given.
            string combat = Aliases.ProFlightCombatRudderPedals.ToUpperInvariant();

            Assert.Equal(combat, Aliases.ResolveSkinId(combat, Aliases.ProFlightRudderPedals, supported));
            // An id outside the supported list gives the default.
            Assert.Equal(Aliases.ProFlightRudderPedals, Aliases.ResolveSkinId(Aliases.ProFlightX52Pro, Aliases.ProFlightRudderPedals, supported));
        }
    }
}
