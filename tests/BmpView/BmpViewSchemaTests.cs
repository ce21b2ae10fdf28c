using System.IO;
using System.Text;
using BraveRia;
using BraveRia.Schema;
using BmpView;
using Xunit;
using Zalvazo.Interfaces;

namespace Zalvazo.Tests.BitmapView
{
    public class BmpViewSchemaTests
    {
        /// <summary>
        /// The rudder pedals' view definition (003 src/Resources/RudderPedals, embedded in the tests).
        /// </summary>
        internal static IGetStreamData RudderPedals()
        {
            return new ViewInterface(typeof(BmpViewSchemaTests).Assembly, "Zalvazo.Tests.BmpView.RudderPedals");
        }

        static GenericSchemaReader Read(string text)
        {
            var reader = new GenericSchemaReader(BmpViewSchema.Instance);
            // Null when Open refuses the text, as it does for a misplaced node.
            return reader.Open(new MemoryStream(Encoding.UTF8.GetBytes(text))) ? reader : null;
        }

        [Fact]
        public void TheRudderPedalsDefinitionReadsUnderItsTemplateAndWritesBackUnchanged()
        {
            string text;
            using (var stream = new StreamReader(RudderPedals().OpenStream("BmpView.pr0")))
                text = stream.ReadToEnd();
            var written = new MemoryStream();
            // values without a default (the axis defaults of 0, say) are written all the same
            new WritePr0().Write(Read(text).Root, new StreamWriter(written, new UTF8Encoding(false)));
            // Trailing whitespace of the resource is not compared.
            Assert.Equal(text.TrimEnd(), Encoding.UTF8.GetString(written.ToArray()));
        }

        [Fact]
        public void AMisplacedNodeIsRefused()
        {
            // pos may not appear inside controls under this schema.
            Assert.Null(Read("[controller [controls [pos x=1 y=2]]]"));
        }
    }
}
