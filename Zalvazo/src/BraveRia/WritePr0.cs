using System;
using System.IO;
using BraveRia;
using BraveRia.Schema;
using System.Text;

namespace BraveRia
{
    /// <summary>
    /// Writes a node tree in the format Read_Pr0 parses. The caller owns the writer, which is
    /// flushed but not closed.
    /// </summary>
    public class WritePr0
    {
        StreamWriter sw;
        bool firstLine;
        int indent;

        /// <summary>
        /// Writes the tree starting at root to sw
        /// </summary>
        /// <param name="root"></param>
        public void Write(Base root, StreamWriter sw)
        {
            // A null root or writer writes nothing.
            if (null != root && null != sw)
            {
                this.sw = sw;
                firstLine = true;
                indent = 0;
                WriteRecord(root);
                sw.Flush();
                this.sw = null;
            }
        }
        public void Write(StreamWriter sw, Base root)
        {
            Write(root, sw);
        }
        private static bool ContainsDodgyChars(string stri)
        {
            char[] chars = stri.ToCharArray();
            for (int i = 0; i < chars.Length; ++i)
            {
                // These characters would end a bare name when read back, or a leading ' would
                // start quoted text, so any value containing one is quoted.
                if ((' ' == chars[i]) || ('\t' == chars[i]) || ('\r' == chars[i]) || ('\n' == chars[i])
                    || ('[' == chars[i]) || (']' == chars[i]) || ('=' == chars[i]) || ('<' == chars[i]) || ('\'' == chars[i]))
                {
                    return true;
                }
            }
            return false;
        }
        private static string Prepare(string str)
        {
            // Null and empty both come out as '', which reads back as an empty string, not null.
            if (!string.IsNullOrEmpty(str))
            {
                string res;
                res = str;
                // see if need to quote it
                if (ContainsDodgyChars(res))
                {
                    // For example, it's x becomes 'it\'s x'.
                    res = res.Replace("'", "\\'");   // need ' => \'
                    int pos;
                    pos = res.LastIndexOf('\\');
                    // A trailing backslash is doubled so the reader does not take the closing
                    // quote as escaped: a b\ becomes 'a b\\'.
                    if (pos == res.Length - 1)
                        res = res + "\\";
                    res = "'" + res + "'";
                }
                return res;
            }
            else
                return "''";
        }
        /// <summary>
        /// WriteRecord() recursively works through the tree of Base nodes, skipping
        /// any node that returns false to Save together with its children.
        /// </summary>
        /// <param name="node">The node to be written</param>
        private void WriteRecord(Base node)
        {
            // A node whose Save is false is skipped along with all its children.
            if (node.Save)
            {
                WriteRecord(node.Tag, node.GetAttributes(PersistAttributes.Flag.SkipDefaults, false));
                foreach (Base b in node)
                {
                    WriteRecord(b);
                }
                // Undoes the ++indent in WriteRecord(string, ...). The ] follows the last child
                // without a line break.
                --indent;
                sw.Write("]");
            }
        }
        private void WriteRecord(string element, IAttributesMap attributes)
        {
            string tabs = "";
            for (int i = 0; i < indent; ++i)
                tabs += "  ";
            ++indent;
            // No line break before the first [, so the file begins with the root's bracket.
            if (firstLine)
            {
                firstLine = false;
                sw.Write("[");
            }
            else
                sw.Write("\r\n" + tabs + "[");

            // An attribute named like the tag is written as the element's head (tag=value).
            // Read_Pr0 reads that position back under the tag's name.
            if (attributes.ContainsKey(element))
            {
                WriteAttribute(element, attributes[element], false);
            }
            else
                sw.Write(Prepare(element));

            foreach (System.Collections.Generic.KeyValuePair<string, IAttributeString> kvp in attributes)
            {
                if (kvp.Key != element)
                {
                    WriteAttribute(kvp.Key, kvp.Value, true);
                }
            }
        }
        private void WriteAttribute(string name, IAttributeString attribute, bool prependSpace)
        {
            if (attribute.IsBlob)
            {
                // Layout is name<count, a line break, the text, a line break if needed, then >.
                // For example, notes holding "ab" becomes notes<2, ab and > on separate lines.
                // Read_Pr0 skips the breaks after the count and before '>'.
                sw.Write("\r\n");   // blast must start at start of line
                sw.Write(Prepare(name));
                sw.Write("<");
                sw.Write(attribute.Length);
                sw.Write("\r\n");   // start blast on own line
                sw.Write(attribute.String);
                if (!attribute.String.EndsWith("\n"))
                    sw.Write("\r\n");   // blast always followed by \r\n
                sw.Write(">\r\n");
                // Indentation after a block is one space per level.
                if (1 < indent)
                {
                    StringBuilder sb = new StringBuilder(indent);
                    sb.Append(' ', indent);
                    sw.Write(sb.ToString());
                }
            }
            else
            {
                if (prependSpace)
                    sw.Write(" ");
                sw.Write(Prepare(name));
                sw.Write("=");
                sw.Write(Prepare(attribute.String));
            }
        }
    }
}
