using System.IO;
using System.Text;
using System.Windows.Forms;
using BraveRia;
using BraveRia.StrictTreebuilder;
using BraveRia.Schema.SD;

namespace RalroRo
{
	/// <summary>
	/// Profile document stored as text through the node reader and writer, validated against the
	/// schema.
	/// </summary>
	public class Pr0file : IFile
	{
		//
		// Encoding choice...
		//
		// There is no definitive standard, suggested encodings: 
		//		UTF-8 (actual standard default)
		//		UTF-16 (legacy standard default BOM required to be interoperable)
		//
		// http://en.wikipedia.org/wiki/XML
		//	"UTF-8 is the only mandatory character encoding for XML 1.0 processors and its use is recommended for 
		//	maximal interoperability..."
		//
		// Since .NET desktop is a Little Endian environment, UTF-16, or the bastard son, Unicode, use BOM detect
		// to determine Endianness.  The BOM maps to a character (U+FEFF) that is technically supposed to be removed
		// but isn't.  ugh.  Problem is, one byte character sets are not unique and aren't required to have a BOM.  Ugh.
		// So proper implentations need to use an explicit BOM.
		//
		private System.Text.Encoding m_encoding = Encoding.Unicode;

		private BraveRia.Base m_root = null;

		public BraveRia.Base Root
		{
			get
			{
				return m_root;
			}
			set
			{
				m_root = value;
			}
		}

		public bool New()
		{
			m_root = null;
			return true;
		}

		public bool Open(string path)
		{
			bool retVal = false;

			try
			{
				using (FileStream stream = System.IO.File.Open(path,
				FileMode.Open,
				FileAccess.Read))
				{
					retVal = Open(stream);
				}
			}
			catch (FileNotFoundException)
			{
				//File not found, no big deal
			}

			// A missing file yields false; other IO errors such as access denied propagate to the
			// caller.
			return retVal;
		}

		public bool Open(Stream input)
		{
			bool retVal = false;

			BraveRia.Read_Pr0 reader = new BraveRia.Read_Pr0();

			// BOM detection lets UTF-8 and both UTF-16 byte orders load; text without a BOM is
			// read as UTF-8.
			StreamReader sr = new StreamReader(input, true);

			StrictTreebuilder builder = new StrictTreebuilder();
			builder.LoadSchemaProperties(BraveRia.Schema.SD.Schema.Instance);

			try
			{
				retVal = reader.Read(sr, builder);
			}
			catch (InvalidNodeException)
			{
				retVal = false;
			}
			catch (UnknownNodeException)
			{
				retVal = false;
			}

			// The previous root is replaced only on a successful parse, so a rejected file leaves
			// the loaded document intact.
			if (retVal)
			{
				m_root = builder.Root;
			}

			return retVal;
		}

		public bool Save(string path)
		{
			// FileMode.Create truncates an existing file before writing, so a failure part way
			// through loses the old contents. Errors propagate as exceptions rather than as a
			// false return.
			using (FileStream file = File.Open(path, FileMode.Create))
			{
				StreamWriter out_stream = new StreamWriter(file, m_encoding);
				BraveRia.WritePr0 printer = new BraveRia.WritePr0();
				printer.Write(m_root, out_stream);
			}
			return true;
		}

		public virtual void Print(Control control)
		{
		}

		public void Close()
		{
			m_root = null;
		}

	}
}
