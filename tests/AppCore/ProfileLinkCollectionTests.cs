using System.IO;
using Xunit;
using Zalvazo.ProfileLinking;

namespace Zalvazo.Tests.AppCore
{
    public class ProfileLinkCollectionTests
    {
        [Fact]
        public void LoadsALinksFileAndFindsTheProfileForAProgram()
        {
            string links = Path.GetTempFileName();
            System.IO.File.WriteAllText(links, "<ArrayOfProfileLink>" +
                "<ProfileLink><Profile>/p/Other.pr0</Profile><Program>/games/other.exe</Program></ProfileLink>" +
                "<ProfileLink><Profile>/p/Flight.pr0</Profile><Program>/games/Sim.exe</Program></ProfileLink>" +
                "<ProfileLink><Profile>/p/Readme.pr0</Profile><Program>/games/readme.txt</Program></ProfileLink>" +
                "</ArrayOfProfileLink>");
            ProfileLinkCollection collection = new ProfileLinkCollection();
            collection.Filename = links;

            collection.Load(collection.Filename);
            System.IO.File.Delete(links);

            Assert.Equal("/p/Flight.pr0", collection.FindProgram("/GAMES/sim.exe").Profile);
            Assert.Null(collection.FindProgram("/games/readme.txt"));
            Assert.Null(collection.FindProgram(null));

            collection.Load(links);
            Assert.Null(collection.FindProgram("/games/Sim.exe"));
        }
    }
}
