/*
 * Parses the bracketed .pr0 text format from a StreamReader and reports it as events to an
 * IElementHandler: Starting, then StartElement and EndElement for each nested element in document
 * order, then Finished. A one-character lookahead in ch, with the two characters before it kept
 * for escape handling, feeds NextToken. Recursive descent in Element, ElementAttributes and
 * ElementAttribute consumes the tokens. Counted blob values bypass the tokenizer and are read
 * straight from the stream by length. The first error is recorded in ErrorString and forces end of
 * input, so parsing unwinds without further events and Read returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Globalization;

using RalroRo;
using BraveRia.Schema;

namespace BraveRia
{
    public class Read_Pr0 : IReader
    {
        string m_errorString;

        /// <summary>
        /// Each call starts a fresh parse, and Start clears any earlier error, so one reader
        /// instance can be used again.
        /// </summary>
        public bool Read(StreamReader input, IElementHandler elementHandler)
        {
            this.elementHandler = elementHandler;
            this.input = input;
            return Start();
        }
        public string ErrorString { get { return m_errorString; } }

        /// <summary>
        /// Setting ch to '\0' stops NextChar from reading, and setting token to EOI lets the
        /// pending Match calls unwind; only the first message is kept.
        /// </summary>
        private void Error(string errorString)
        {
            ch = '\0';
            token = EnumTokens.EOI;
            if (null == m_errorString)
                m_errorString = errorString;
        }
        /// <summary>
        /// A '\0' in ch means input ended or an error stopped parsing, so nothing more is read.
        /// prech and preprech only shift when a character is actually read, which gives NextToken
        /// the two characters before ch for spotting backslash escapes.
        /// </summary>
        private void NextChar()
        {
            if ('\0' != ch)
            {
                char c = ch;
                ch = '\0';
                int read = input.Read();
                if (-1 != read)
                {
                    preprech = prech; prech = c;
                    ch = (char)read;
                }
            }
        }
        private bool IsSpace()
        {
            return (' ' == ch || '\t' == ch || '\n' == ch || '\r' == ch);
        }
        /// <summary>
        /// Bare names run until whitespace, end of input or one of [ = ] &lt;; a ' only counts as a
        /// name character after the first one, and &gt; is always a name character.
        /// </summary>
        private bool IsName()
        {
            return (!IsSpace() && '\0' != ch && '[' != ch && '=' != ch && ']' != ch && '<' != ch);
        }
        private void EatWhitespace()
        {
            while (IsSpace())
                NextChar();
        }
        private void NextToken()
        {
            // After an error token stays EOI, so every later Match either succeeds on EOI or fails
            // without reading further.
            if (null != m_errorString) return;
            if ('\0' != ch)
                EatWhitespace();
            switch (ch)
            {
                case '\0':
                    token = EnumTokens.EOI;
                    return;
                case '[':
                    token = EnumTokens.LB;
                    NextChar();
                    return;
                case '=':
                    token = EnumTokens.EQ;
                    NextChar();
                    return;
                case ']':
                    token = EnumTokens.RB;
                    NextChar();
                    return;
                case '<':
                    token = EnumTokens.LT;
                    NextChar();
                    return;
                // In quoted text a backslash directly before ' makes that quote literal, and a
                // doubled backslash before it yields one backslash and ends the text; e.g. 'a\'b'
                // gives a'b and 'a\\' gives a\.
                case '\'':
                    // from the last ' to the end is text.
                    NextChar();   // skip '
                    tokenText = "";
                    while (('\0' != ch) && (('\'' != ch) || ('\\' == prech)))
                    {   // view \\' as a ' and not as an end delimiter
                        if ('\'' == ch)
                        {
                            // The backslash already appended is dropped; if a second backslash
                            // came before it, that one stays as the literal character and the
                            // quote closes the text.
                            tokenText = tokenText.Remove(tokenText.Length - 1);
                            if ('\\' == preprech)
                                break;
                            else
                                tokenText += ch;
                        }
                        else
                            tokenText += ch;
                        NextChar();
                    }
                    if ('\'' == ch)
                    {
                        token = EnumTokens.NAME;
                        NextChar();
                    }
                    else
                    {
                        Error("Invalid syntax - Missing ' from end of string");
                    }
                    return;
                // Every character that is not a name character is handled by an earlier case, so
                // this loop always takes at least one character.
                default:
                    tokenText = "";
                    while (IsName())
                    {
                        tokenText += ch;
                        NextChar();
                    }
                    token = EnumTokens.NAME;
                    return;
            }
        }
        /// <summary>
        /// On a mismatch the error is recorded but NextToken is still called; it returns at once
        /// because of the error, and token stays EOI.
        /// </summary>
        private void Match(EnumTokens required)
        {
            if (token != required)
            {
                Error("Invalid syntax - Match failed");
            }
            NextToken();
        }
        private bool Start()
        {
            m_errorString = null;
            if (null != elementHandler)
                elementHandler.Starting();
            // Starting with a space rather than '\0' lets NextChar read, and NextToken eats the
            // space as whitespace.
            this.preprech = this.prech = this.ch = (char)' ';
            NextToken();
            // A document of only whitespace is accepted with no events between Starting and
            // Finished; anything else before the first '[', or a second top-level element, fails
            // the Match(EOI) below.
            if (EnumTokens.LB == token)
            {
                Element();
            }
            Match(EnumTokens.EOI);
            if (null != elementHandler)
                elementHandler.Finished();
            return null == m_errorString;
        }
        /// <summary>
        /// The grammar is '[' tag attributes child-elements ']'. StartElement fires before the
        /// children are parsed and EndElement after the closing ']', so handlers see a depth-first
        /// walk, and no handler events follow once an error is recorded.
        /// </summary>
        private void Element()
        {
            Match(EnumTokens.LB);
            string tag = tokenText;
            Match(EnumTokens.NAME);
            ElementAttributes();

            if ((null == m_errorString) && (null != elementHandler))
                elementHandler.StartElement(tag, attributes);

            Elements();
            Match(EnumTokens.RB);
            if ((null == m_errorString) && (null != elementHandler))
                elementHandler.EndElement();
        }
        private void Elements()
        {
            while ((null == m_errorString) && (EnumTokens.LB == token))
                Element();
        }
        /// <summary>
        /// The single attributes map is cleared and refilled for every element, so a handler that
        /// keeps the map passed to StartElement sees it change with the next element.
        /// </summary>
        private void ElementAttributes()
        {
            attributes.Clear();
            // The tag itself may carry the first value, as in [tag=value, or a blob as in [tag<n.
            // tokenText still holds the tag because EQ and LT tokens leave it unchanged, so the
            // tag becomes the key.
            if (EnumTokens.EQ == token)
            {
                string key, value;
                key = tokenText; Match(EnumTokens.EQ); value = tokenText; Match(EnumTokens.NAME);
                attributes.AddAttribute(key, value, false);
            }
            else
                // allow just a blob and no key at all
                if (EnumTokens.LT == token)
                {
                    string key = tokenText;
                    string value;
                    CountedValue(out value);
                    attributes.AddAttribute(key, value, true);
                    // CountedValue leaves ch on the character after '>' and its whitespace, so
                    // NextToken is needed to load the next token.
                    NextToken();
                }
            while ((null == m_errorString) && (EnumTokens.NAME == token))
                ElementAttribute();
            // Attributes must be followed by a child element or the closing bracket; end of input
            // here means the element was never closed.
            if ((EnumTokens.LB != token) && (EnumTokens.RB != token))
            {
                Error("Syntax error - attributes should end with '[' or ']'");
            }
        }
        /// <summary>
        /// Each further attribute is either name=value or a name&lt;n counted blob; a name on its
        /// own is an error.
        /// </summary>
        private void ElementAttribute()
        {
            string key = tokenText;
            Match(EnumTokens.NAME);
            if (EnumTokens.EQ == token)
            {
                Match(EnumTokens.EQ);
                string value = tokenText;
                Match(EnumTokens.NAME);
                attributes.AddAttribute(key, value, false);
            }
            else
                if (EnumTokens.LT == token)
                {
                    string value;
                    CountedValue(out value);
                    attributes.AddAttribute(key, value, true);
                    NextToken();
                }
                else
                {
                    Error("Expected '<' or '=' after attribute name");
                }
        }
        private void CountedValue(out string value)
        {   // [ type = <n>
            //   ...blast...
            // ] 
            Match(EnumTokens.LT);   // '<'
            // Decimal counted field - a length to speed things along
            int len;
            // The count is the token right after '<'. It is read as a bare name, so it ends at the
            // first whitespace and must parse as a decimal integer.
            if ((EnumTokens.NAME != token) || !int.TryParse(this.tokenText, NumberStyles.Integer, CultureInfo.InvariantCulture, out len))
            {
                value = "";
                Error("Invalid syntax - Expected a count after '<'");
                return;
            }
            // The count is in characters as returned by the StreamReader. A count of zero or less
            // skips the content and ends in the read-failure error below.
            if (0 < len)
            {
                // One line break or whitespace character after the count is skipped, so the
                // counted characters start right after it.
                if ('\r' == ch)
                {
                    NextChar();    // need to eat carriage return after '<n>'
                    if ('\n' == ch)
                        NextChar();
                }
                else if (IsSpace())
                    NextChar();
                // The first counted character is already in ch, so it is appended first, and only
                // len - 1 more are read straight from the stream, bypassing NextChar and the prech
                // history. E.g. <5\r\nhello\r\n> skips \r\n, takes h from ch and reads ello.
                StringBuilder sb = new StringBuilder();
                sb.Append(ch);
                bool readOk = true;
                int remaining = len - 1;
                // Reads in chunks of at most 4096 characters; a read that returns 0 means input
                // ended before the count was reached.
                char[] buffer = new char[Math.Min(remaining, 4096)];
                while (0 < remaining)
                {
                    int count = input.Read(buffer, 0, Math.Min(remaining, buffer.Length));
                    if (0 >= count)
                    {
                        readOk = false;
                        break;
                    }
                    sb.Append(buffer, 0, count);
                    remaining -= count;
                }
                if (readOk)
                {
                    value = sb.ToString();
                    // The content bypassed ch, so the next character is fetched by hand to restart
                    // the lookahead, and whitespace such as the line break WritePr0 puts before
                    // '>' is skipped.
                    int read = input.Read();
                    if (-1 == read)
                    {
                        Error("input.Read() failed whilst processing the '>' after a blast");
                        return;
                    }
                    ch = (char)read;
                    EatWhitespace();
                    if ('>' != ch)
                    {
                        Error("Expected > after blast");
                    }
                    else
                    {
                        NextChar();
                    }
                    EatWhitespace();
                    return;
                }
            }
            value = "";
            Error("input.Read() failed whilst processing a blast");
        }
        /// <summary>
        /// EOI is end of input, LB is '[', RB is ']', EQ is '=', LT is '&lt;', and NAME is a bare
        /// or quoted word held in tokenText.
        /// </summary>
        enum EnumTokens { EOI, LB, NAME, EQ, RB, LT };
        private StreamReader input;
        EnumTokens token;
        string tokenText;
        /// <summary>
        /// The current lookahead character; '\0' means no more input will be read.
        /// </summary>
        char ch;
        char prech;
        char preprech;    // Used to spot  \\' also to spot dodgy  \\ style newlines!!!
        AttributesMap attributes = new AttributesMap();
        IElementHandler elementHandler;
        /// <summary>
        /// A case-sensitive, culture-sensitive equality comparer for strings; hashing uses the
        /// string's own GetHashCode.
        /// </summary>
        private class Compo : IEqualityComparer<string>
        {
            public bool Equals(string x, string y)
            {
                return 0 == String.Compare(x, y, false);
            }
            public int GetHashCode(string obj)
            {
                return obj.GetHashCode();
            }
        }
    }
}
