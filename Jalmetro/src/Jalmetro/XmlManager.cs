#pragma warning disable 1591

namespace Jalmetro
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Threading;
    using System.Xml;
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;

    /// <summary>
    /// Used to manage interacting with Xml.
    /// </summary>
    public sealed class XmlManager : IDisposable
    {
        /// <summary>
        /// Enum XML_TYPE
        /// </summary>
        public enum XML_TYPE
        {
            /// <summary>
            /// The filename
            /// </summary>
            Filename,
            /// <summary>
            /// The raw XML
            /// </summary>
            RawXml
        }

        public XmlDocument XmlDoc;

        private XmlNodeList _NodeList;

        private XmlNode _Node;

        private bool _XMLDocOpen;

        private string _XmlFile;

        /// <summary>
        /// XML Error.
        /// </summary>
        private string _XmlErrorDetail;

        /// <summary>
        /// XML Error occurred
        /// </summary>
        private bool _XmlError;

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlManager"/> class.
        /// </summary>
        /// <param name="Xml">The XML.</param>
        public XmlManager(string Xml)
        {
            // The document must exist before Load runs, because Load sets options on it and parses
            // into it.
            XmlDoc = new XmlDocument();
            _XMLDocOpen = false;
            // This overload treats the string as a file path; use the two-argument constructor for
            // raw XML text.
            Load(Xml);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlManager"/> class.
        /// </summary>
        /// <param name="Xml">The XML.</param>
        /// <param name="Type">The type.</param>
        public XmlManager(string Xml, XML_TYPE Type)
        {
            XmlDoc = new XmlDocument();
            _XMLDocOpen = false;
            Load(Xml, Type);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlManager"/> class.
        /// </summary>
        /// <param name="Url">The URL.</param>
        public XmlManager(Uri Url)
        {
            XmlDoc = new XmlDocument();
            _XMLDocOpen = false;

            System.IO.Stream stream;
            WebClient client;

            client = new WebClient();
            stream = null;

            try
            {
                // If the download fails, the WebException is swallowed here and stream stays null.
                stream = client.OpenRead(Url.AbsoluteUri);
            }
            catch (WebException ex)
            {
                ProjectData.SetProjectError(ex);
                WebException e = ex;
                ProjectData.ClearProjectError();
            }

            // A null stream from a failed download makes the StreamReader throw, so a failed
            // download ends up as a recorded error in this block rather than escaping the
            // constructor.
            try
            {
                client.Dispose();
                client = null;
                System.IO.StreamReader readStream = new System.IO.StreamReader(stream);
                string x = readStream.ReadToEnd();
                readStream.Close();
                stream.Close();
                Load(x, XML_TYPE.RawXml);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception e = ex;
                _XmlError = true;
                // The detail holds the full exception text, including the stack trace, followed by
                // the message again.
                _XmlErrorDetail = e + " " + e.Message;
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="System.String" /> with the specified Path.
        /// </summary>
        /// <value>The <see cref="System.String"/>.</value>>
        /// <param name="Path">The Path.</param>
        /// <param name="Attrib">The Attributes.</param>
        /// <param name="Cdata">if set to <c>true</c> the value is written as CDATA.</param>
        public string this[string Path, string Attrib = "", bool Cdata = false]
        {
            // Returns an empty string, never null, when the node or the attribute is missing or an
            // XML error occurs.
            get
            {
                string szRet = string.Empty;
                XmlNode _Attrib;

                try
                {
                    // Only the first node matching Path is used, even if the path selects several.
                    _Node = SelectNode(Path);

                    if (_Node == null)
                    {
                        return string.Empty;
                    }

                    // An empty Attrib means the node's own text is read rather than an attribute.
                    if (Attrib.Equals(string.Empty))
                    {
                        szRet = _Node.InnerText;
                    }
                    else
                    {
                        _Attrib = _Node.Attributes.GetNamedItem(Attrib);

                        if (_Attrib != null)
                        {
                            szRet = _Attrib.Value;
                            _Attrib = null;
                        }
                    }
                    _Node = null;
                }
                catch (XmlException ex)
                {
                    ProjectData.SetProjectError(ex);
                    XmlException e = ex;
                    _XmlError = true;
                    _XmlErrorDetail = e + " " + e.Message;
                    szRet = string.Empty;
                    ProjectData.ClearProjectError();
                }

                // Keeps the promise that the getter never returns null.
                if (((szRet != null)))
                {
                }
                else
                {
                    szRet = string.Empty;
                }

                return szRet;
            }
            // If no node matches Path, the value is silently dropped and nothing is created; use
            // CreateNode or NodeExists with Create first.
            set
            {
                try
                {
                    // Setting a value only changes the in-memory document; call Save or
                    // SaveSettings to write it to disk.
                    _Node = SelectNode(Path);
                    if (_Node != null)
                    {
                        if (Operators.CompareString(Attrib, string.Empty, false) == 0)
                        {
                            if (Cdata)
                                _Node.InnerXml = "<![CDATA[" + value + "]]>";
                            else
                            {
                                // Setting InnerText replaces all child nodes of the element with a
                                // single text node.
                                _Node.InnerText = value;
                            }
                        }
                        else
                        {
                            // The attribute must already exist on the node; only XmlException is
                            // caught here, so other exceptions from this line reach the caller.
                            _Node.Attributes.GetNamedItem(Attrib).Value = value;
                        }
                    }
                    _Node = null;
                }
                catch (XmlException ex)
                {
                    ProjectData.SetProjectError(ex);
                    XmlException e = ex;
                    _XmlError = true;
                    _XmlErrorDetail = e + " " + e.Message;
                    ProjectData.ClearProjectError();
                }
            }
        }

        /// <summary>
        /// Gets the inner text of every node with the specified Path.
        /// </summary>
        /// <param name="Path">The Path.</param>
        public List<string> get_ListValues(string Path)
        {
            XmlNodeList _Nl;
            List<string> _Items = new List<string>();

            // An invalid path or a missing document makes GetNodeList return null, which gives an
            // empty list here.
            _Nl = GetNodeList(Path);
            if ((_Nl == null))
            {
                return _Items;
            }

            // The loop runs from zero to Count - 1, so an empty node list adds nothing.
            checked
            {
                int lItem = 0;
                int a0 = _Nl.Count - 1;
                for (lItem = lItem; lItem <= a0; lItem++)
                {
                    _Items.Add(_Nl[lItem].InnerText);
                }
            }
            return _Items;
        }

        /// <summary>
        /// Gets the <see cref="List{XmlNode}" /> with the specified Path.
        /// </summary>
        /// <value>The <see cref="List"/>.</value>>
        /// <param name="Path">The path.</param>

        public List<XmlNode> get_List(string Path)
        {
            XmlNodeList _Nl;
            List<XmlNode> _Items = new List<XmlNode>();
            _Nl = GetNodeList(Path);

            if ((_Nl == null))
            {
                return _Items;
            }

            checked
            {
                int lItem = 0;
                int a0 = _Nl.Count - 1;
                for (lItem = lItem; lItem <= a0; lItem++)
                {
                    _Items.Add(_Nl[lItem]);
                }
            }
            return _Items;
        }

        /// <summary>
        /// Gets the <see cref="XmlNode"/> with the specified Path.
        /// </summary>
        /// <value>The <see cref="XmlNode"/>.</value>>
        /// <param name="Path">The Path.</param>
        public XmlNode get_Node(string Path) => SelectNode(Path);

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        void IDisposable.Dispose()
        {
            // Releasing drops the document, so any member used after disposal that touches XmlDoc
            // will fail.
            GC.SuppressFinalize(this);
            CloseXMLDoc();
            _NodeList = null;
            _Node = null;
        }

        /// <summary>
        /// Loads the specified xml path.
        /// </summary>
        /// <param name="sPath">The s path.</param>
        /// <param name="Type">The type.</param>
        /// <returns><c>true</c> if success, <c>false</c> otherwise.</returns>
        protected bool Load(string sPath, XML_TYPE Type = XML_TYPE.Filename)
        {
            bool Success = default;
            bool CreateNewFile = default;

            try
            {
                // Whitespace between elements is dropped on load, which lets Save re-indent the
                // output cleanly.
                XmlDoc.PreserveWhitespace = false;
                // With no resolver, external DTDs and entities referenced by the document are not
                // fetched.
                XmlDoc.XmlResolver = null;
                try
                {
                    switch (Type)
                    {
                        case XML_TYPE.Filename:
                            {
                                FileInfo _File = new FileInfo(sPath);

                                // A missing file is reported through XmlError and XmlErrorDetail
                                // instead of an exception, and no file is created.
                                if (!_File.Exists)
                                {
                                    Success = false;
                                    _XMLDocOpen = false;
                                    _XmlError = true;
                                    _XmlErrorDetail = "The Xml Document Does Not Exist.";
                                    return Success;
                                }


                                // A file under 10 bytes is treated as damaged and the ".backup"
                                // copy written by Save is loaded instead; for example "app.config"
                                // of 3 bytes loads "app.config.backup".
                                if (_File.Length < 10L)
                                {
                                    sPath += ".backup";
                                    CreateNewFile = true;
                                }

                                _File = null;
                                XmlDoc.Load(sPath);
                                // Maps the backup path back to the real file, so
                                // "app.config.backup" is saved as "app.config"; only names ending
                                // in "config" are mapped back this way.
                                _XmlFile = sPath.Replace("config.backup", "config");
                                // Rewrites the damaged main file from the backup content that was
                                // just loaded.
                                if (CreateNewFile)
                                    Save();

                                break;
                            }

                        case XML_TYPE.RawXml:
                            {
                                // Raw XML leaves _XmlFile unset, so Save does nothing for
                                // documents loaded from text or a web address.
                                XmlDoc.LoadXml(sPath);
                                break;
                            }
                    }
                    // Reached only when the load above did not throw, so XmlOpen is true only
                    // after a successful parse.
                    _XMLDocOpen = true;
                    Success = true;
                }
                catch (System.IO.FileNotFoundException ex)
                {
                    // This SetProjectError and ClearProjectError pair updates the Visual Basic Err
                    // object and then resets it, so no error is left pending.
                    ProjectData.SetProjectError(ex);
                    ProjectData.ClearProjectError();
                }
            }
            catch (XmlException ex)
            {
                ProjectData.SetProjectError(ex);
                XmlException e = ex;
                Success = false;
                _XMLDocOpen = false;
                _XmlError = true;
                _XmlErrorDetail = e + " " + e.Message;
                ProjectData.ClearProjectError();
            }

            return Success;
        }

        /// <summary>
        /// Gets the XML as a string.
        /// </summary>
        /// <value>The XML string.</value>
        public string Xml => XmlDoc.OuterXml;

        /// <summary>
        /// Gets a value indicating whether the file is open.
        /// </summary>
        /// <value><c>true</c> if open; otherwise, <c>false</c>.</value>
        public bool XmlOpen => _XMLDocOpen;

        /// <summary>
        /// Gets a value indicating whether an error occurred.
        /// </summary>
        /// <value><c>true</c> if an error Otherwise, <c>false</c>.</value>
        public bool XmlError => _XmlError;

        /// <summary>
        /// Gets the error detail.
        /// </summary>
        /// <value>The error detail.</value>
        public string XmlErrorDetail => _XmlErrorDetail;

        /// <summary>
        /// Closes the xml doc.
        /// </summary>
        public void CloseXMLDoc()
        {
            // After this call, every member that reads XmlDoc fails until a new instance is
            // created.
            XmlDoc = null;
            _XMLDocOpen = false;
        }

        /// <summary>
        /// Selects the node from list.
        /// </summary>
        /// <param name="Path">The Path.</param>
        /// <param name="AttributeName">Name of the attribute.</param>
        /// <param name="AttributeValue">The attribute value.</param>
        /// <returns>XmlNode.</returns>
        protected XmlNode SelectNodeFromList(string Path, string AttributeName, string AttributeValue)
        {
            XmlNodeList _NL = XmlDoc.SelectNodes(Path);
            if (_NL == null)
            {
                return null;
            }

            if (_NL.Count <= 0)
            {
                return null;
            }

            foreach (XmlNode n in _NL)
            {
                // Whitespace nodes have no attributes, so they are skipped before the attribute
                // loop.
                if (!(n.NodeType == XmlNodeType.Whitespace))
                {
                    foreach (XmlAttribute _Attrib in n.Attributes)
                    {
                        // The comparison is ordinal and case-sensitive for both the name and the
                        // value; the first node that matches is returned.
                        if (Operators.CompareString(_Attrib.Name, AttributeName, false) == 0 &
                            Operators.CompareString(_Attrib.Value, AttributeValue, false) == 0)
                            return n;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Selects the node from list.
        /// </summary>
        /// <param name="ParentNode">The parent node.</param>
        /// <param name="Path">The Path.</param>
        /// <param name="AttributeName">Name of the attribute.</param>
        /// <param name="AttributeValue">The attribute value.</param>
        /// <returns>XmlNode.</returns>
        protected XmlNode SelectNodeFromList(XmlNode ParentNode, string Path, string AttributeName, string AttributeValue)
        {
            XmlNodeList _NL = ParentNode.SelectNodes(Path);
            if (_NL == null)
            {
                return null;
            }

            if (_NL.Count <= 0)
            {
                return null;
            }

            foreach (XmlNode _Node in _NL)
            {
                if (!(_Node.NodeType == XmlNodeType.Whitespace))
                {
                    foreach (XmlAttribute _Attrib in _Node.Attributes)
                    {
                        if (Operators.CompareString(_Attrib.Name, AttributeName, false) == 0
                            & Operators.CompareString(_Attrib.Value, AttributeValue, false) == 0)
                            return _Node;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the node list.
        /// </summary>
        /// <param name="_Node">The node.</param>
        /// <param name="szPath">The sz path.</param>
        /// <param name="bChildren">if set to <c>true</c> [b children].</param>
        /// <returns>XmlNodeList.</returns>
        protected XmlNodeList GetNodeList(XmlNode _Node, string szPath, bool bChildren = false)
        {
            XmlNodeList _NL;

            try
            {
                if (!bChildren)
                {
                    _NL = _Node.SelectNodes(szPath);
                }
                else
                {
                    // In children mode, a path that matches nothing gives a null node, and the
                    // next line's failure is recorded as an XML error and returns null.
                    _Node = _Node.SelectSingleNode(szPath);
                    _NL = _Node.ChildNodes;
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception e = ex;
                _XmlError = true;
                _XmlErrorDetail = e + " " + e.Message;
                _NL = null;
                ProjectData.ClearProjectError();
            }

            return _NL;
        }

        /// <summary>
        /// Selects the node.
        /// </summary>
        /// <param name="szPath">The sz path.</param>
        /// <returns>XmlNode.</returns>
        public XmlNode SelectNode(string szPath)
        {
            XmlNode _ReturnNode;

            try
            {
                // Only the first match is kept, even if the path selects several nodes.
                _NodeList = XmlDoc.SelectNodes(szPath);

                _ReturnNode = _NodeList.Item(0);

                // The shared fields are cleared so that no node list stays referenced between
                // calls.
                _Node = null;
                _NodeList = null;
            }
            catch (XmlException ex)
            {
                ProjectData.SetProjectError(ex);
                XmlException e = ex;
                _ReturnNode = null;
                _Node = null;
                _NodeList = null;
                _XmlError = true;
                _XmlErrorDetail = e + " " + e.Message;
                ProjectData.ClearProjectError();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception e = ex;
                _ReturnNode = null;
                _Node = null;
                _NodeList = null;
                ProjectData.ClearProjectError();
            }

            return _ReturnNode;
        }

        /// <summary>
        /// Gets the SettingXPath node.
        /// </summary>
        /// <param name="_Node">The node.</param>
        /// <returns>System.String.</returns>
        protected string GetSettingNode(XmlNode _Node)
        {
            string szReturn;

            try
            {
                if (_Node == null)
                {
                    szReturn = string.Empty;
                }
                else
                {
                    szReturn = _Node.InnerText;
                }

                _Node = null;
            }
            catch (XmlException ex)
            {
                ProjectData.SetProjectError(ex);
                XmlException e = ex;
                _XmlError = true;
                _XmlErrorDetail = e + " " + e.Message;
                szReturn = string.Empty;
                ProjectData.ClearProjectError();
            }

            return szReturn;
        }

        /// <summary>
        /// Saves the XML Document to its file.
        /// </summary>
        /// <param name="Backup">if set to <c>true</c> save a backup.</param>
        public void Save(bool Backup = true)
        {
            StringBuilder _Sb;
            FileInfo _File;
            string szXmlOut;
            StreamWriter _Writer;
            System.IO.StringWriter _Str;
            XmlTextWriter _XmlWriter;

            // Documents loaded from raw text or a URL have no file, so saving them is a no-op.
            if (_XmlFile is null) return;
            if (_XmlFile.Equals(string.Empty)) return;

            try
            {
                try
                {
                    //Create the file if it does not exist.
                    _File = new FileInfo(_XmlFile);
                    // The file is created first so that the backup copy after the write always has
                    // a source.
                    if (!_File.Exists)
                        _File.Create().Dispose();
                    _File = null;
                    _Sb = new StringBuilder();
                    _Str = new StringWriter(_Sb);
                    _XmlWriter = new XmlTextWriter(_Str);
                    // The output is indented; together with PreserveWhitespace being false on
                    // load, the layout stays stable across repeated loads and saves.
                    _XmlWriter.Formatting = Formatting.Indented;
                    XmlDoc.WriteTo(_XmlWriter);
                    szXmlOut = _Sb.ToString();
                    _XmlWriter.Close();
                    _XmlWriter = null;
                    _Str.Close();
                    _Str.Dispose();
                    _Str = null;
                    _Sb = null;

                    // The file is overwritten, not appended to, and the text is written as UTF-8
                    // by the StreamWriter default.
                    _Writer = new StreamWriter(_XmlFile, false);
                    _Writer.Write(szXmlOut);
                    _Writer.Close();
                    _Writer.Dispose();
                    _Writer = null;

                    // The backup is copied only after the main file has been written, so it always
                    // mirrors the latest save and overwrites any older backup.
                    if (Backup)
                    {
                        _File = new FileInfo(_XmlFile);
                        _File.CopyTo(_File.FullName + ".backup", true);
                        _File = null;
                    }
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    Exception e = ex;
                    // A short pause before one retry lets a brief lock on the file clear, for
                    // example while another process is reading it.
                    Thread.Sleep(100);
                    // Create the file if it does not exist.
                    _File = new FileInfo(_XmlFile);
                    if (!_File.Exists)
                        _File.Create().Dispose();
                    _File = null;

                    _Sb = new StringBuilder();
                    _Str = new StringWriter(_Sb);
                    _XmlWriter = new XmlTextWriter(_Str);
                    _XmlWriter.Formatting = Formatting.Indented;
                    XmlDoc.WriteTo(_XmlWriter);
                    szXmlOut = _Sb.ToString();
                    _XmlWriter.Close();
                    _XmlWriter = null;
                    _Str.Close();
                    _Str.Dispose();
                    _Str = null;
                    _Sb = null;

                    // A second failure here is not an XmlException, so it propagates to the
                    // caller.
                    _Writer = new StreamWriter(_XmlFile, false);
                    _Writer.Write(szXmlOut);
                    _Writer.Close();
                    _Writer.Dispose();
                    _Writer = null;

                    if (Backup)
                    {
                        _File = new FileInfo(_XmlFile);
                        _File.CopyTo(_File.FullName + ".backup", true);
                        _File = null;
                    }

                    ProjectData.ClearProjectError();
                }
            }
            catch (XmlException ex)
            {
                ProjectData.SetProjectError(ex);
                XmlException e = ex;
                _XmlError = true;
                _XmlErrorDetail = e + " " + e.Message;
                ProjectData.ClearProjectError();
            }

        }

        /// <summary>
        /// Creates the node.
        /// </summary>
        /// <param name="szName">Name of the sz.</param>
        /// <param name="szParentPath">The sz parent path.</param>
        /// <param name="szVal">The sz val.</param>
        /// <returns>XmlNode.</returns>
        public XmlNode CreateReturnNode(string szName, string szParentPath, string szVal = "")
        {
            XmlNode _ReturnNode;


            try
            {
                // The new element has no namespace, and the name must be a valid XML name or
                // CreateNode throws.
                XmlNode _X = XmlDoc.CreateNode(XmlNodeType.Element, szName, string.Empty);
                _X.InnerText = szVal;
                // The parent must already exist; a null parent makes AppendChild throw a
                // NullReferenceException, which is not caught here.
                _Node = SelectNode(szParentPath);
                _ReturnNode = _Node.AppendChild(_X);
                // Each created node is saved to disk at once, with a backup copy.
                Save();
                _X = null;
                _Node = null;
            }
            catch (XmlException ex)
            {
                ProjectData.SetProjectError(ex);
                XmlException e = ex;
                _XmlError = true;
                _XmlErrorDetail = e + " " + e.Message;
                _ReturnNode = null;
                ProjectData.ClearProjectError();
            }

            return _ReturnNode;
        }


        /// <summary>
        /// Nodes the exists.
        /// </summary>
        /// <param name="Path">The path.</param>
        /// <returns><c>true</c> if the node exists, <c>false</c> otherwise</returns>
        public bool NodeExists(string Path)
        {
            bool Success;

            try
            {
                _Node = SelectNode(Path);

                Success = _Node != null;
                _Node = null;
            }
            catch (XmlException ex)
            {
                ProjectData.SetProjectError(ex);
                XmlException e = ex;
                _XmlError = true;
                _XmlErrorDetail = e + " " + e.Message;
                Success = false;
                ProjectData.ClearProjectError();
            }

            return Success;
        }

        /// <summary>
        /// XML encode a string.
        /// </summary>
        /// <param name="strText">The string to encode.</param>
        /// <returns>System.String.</returns>
        public static string XmlEncode(string strText)
        {
            int[] intA;
            string[] strB;
            int I;
            intA =
                new[]
                    {
                        Strings.Asc("&"),
                        Strings.Asc("<"),
                        Strings.Asc("\"")
                    };
            strB =
                new[]
                    {
                        "&",
                        "<",
                        "\""
                    };
            checked
            {
                int lB = 0;
                int ubB = unchecked(intA.Length) - 1;
                for (I = lB; I <= ubB; I++)
                {
                    // Each entry of intA is turned back into a character and replaced with the
                    // string at the same index of strB, so the two arrays must stay the same
                    // length and in the same order.
                    strText = strText.Replace(Conversions.ToString(Strings.Chr(intA[I])), strB[I]);
                }

                return strText;
            }
        }

        /// <summary>
        /// Gets the setting SettingXPath node.
        /// </summary>
        /// <param name="NodePath">The node path [blah/blah/blah].</param>
        /// <returns>The node value.</returns>
        public string GetSettingNode(string NodePath) => this[NodePath];

        /// <summary>
        /// Sets the node value.
        /// </summary>
        /// <param name="NodePath">The SettingXPath node.</param>
        /// <param name="NodeValue">The node value.</param>
        public void SetNodeValue(string NodePath, string NodeValue)
        {
            // A path that matches no node is ignored; see the indexer setter.
            this[NodePath] = NodeValue;
        }

        /// <summary>
        /// Saves the settings.
        /// </summary>
        public void SaveSettings()
        {
            Save();
        }

        /// <summary>
        /// Sets the value of an attribute by path and attribute name.
        /// </summary>
        /// <param name="szPath"> The node path</param>
        /// <param name="szAttrib"> The Attribute Name.</param>
        /// <param name="szVal">The new value.</param>
        public void SetAttributeValue(string szPath, string szAttrib, string szVal)
        {
            // The attribute must already exist on the node; see the indexer setter.
            this[szPath, szAttrib] = szVal;
        }

        /// <summary>
        /// Gets the attribute value for the szAttrib name.
        /// </summary>
        /// <param name="szPath">The node path</param>
        /// <param name="szAttrib">The Attribute.</param>
        /// <returns>System.String.</returns>
        public string GetSettingAttribute(string szPath, string szAttrib)
        {
            return this[szPath, szAttrib];
        }

        /// <summary>
        /// Gets an XmlNodeList for the specified path.
        /// </summary>
        /// <param name="Path">The Path.</param>
        /// <param name="Children">if set to <c>true</c> return the children nodes.</param>
        /// <returns>XmlNodeList.</returns>
        public XmlNodeList GetNodeList(string Path, bool Children = false)
        {
            XmlNodeList _ReturnNode;

            try
            {
                // Children mode returns the direct child nodes of the first match, including text
                // and whitespace nodes.
                if (Children)
                {
                    var _N = XmlDoc.SelectSingleNode(Path);
                    _ReturnNode = _N.ChildNodes;
                }
                else
                {
                    _ReturnNode = XmlDoc.SelectNodes(Path);
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception e = ex;
                _ReturnNode = null;
                ProjectData.ClearProjectError();
            }

            return _ReturnNode;
        }

        /// <summary>
        /// Creates the XML node.
        /// </summary>
        /// <param name="szName">The name of the new node.</param>
        /// <param name="szParentPath">The parent of the new node.</param>
        /// <param name="szVal">The value of the new node.</param>
        /// <returns>True if no exception.</returns>
        public bool CreateNode(string szName, string szParentPath, string szVal = "")
        {
            bool Success;

            try
            {
                XmlNode _X = XmlDoc.CreateNode(XmlNodeType.Element, szName, "");
                _X.InnerText = szVal;
                // The parent path must match an existing node; the first match receives the child.
                _Node = SelectNode(szParentPath);
                _Node.AppendChild(_X);

                // The change is saved to disk immediately with a backup copy.
                Save();
                _X = null;
                _Node = null;

                Success = true;
            }
            catch (XmlException ex)
            {
                ProjectData.SetProjectError(ex);
                XmlException e = ex;
                Success = false;
                ProjectData.ClearProjectError();
            }

            return Success;
        }

        /// <summary>
        /// Creates an Xml Attribute for the parent node.
        /// </summary>
        /// <param name="szName">The attribute name.</param>
        /// <param name="szParentPath">The parent node.</param>
        /// <param name="szVal">The node value.</param>
        /// <returns>True if no exception occurs.</returns>
        public bool CreateAttribute(string szName, string szParentPath, string szVal = "")
        {
            bool Success;
            XmlAttribute atb;
            try
            {
                // If an attribute with the same name already exists, Append replaces it rather
                // than adding a second one.
                atb = XmlDoc.CreateAttribute(szName);
                atb.Value = szVal;
                _Node = SelectNode(szParentPath);
                // A missing parent causes a NullReferenceException, which is not caught here
                // because only XmlException is handled.
                _Node.Attributes.Append(atb);
                Save();
                atb = null;
                _Node = null;
                Success = true;
                Save();
                Success = true;
            }
            catch (XmlException ex)
            {
                ProjectData.SetProjectError(ex);
                XmlException e = ex;
                Success = false;
                ProjectData.ClearProjectError();
            }

            return Success;
        }

        /// <summary>
        /// Creates an Xml Attribute for the parent node.
        /// </summary>
        /// <param name="szName">The attribute name.</param>
        /// <param name="mNode">The parent node to attach the attribute to.</param>
        /// <param name="szVal">The node value.</param>
        /// <returns>True if no exception occurs.</returns>
        public bool CreateAttributeOnNode(string szName, ref XmlNode mNode, string szVal = "")
        {
            bool Success;
            XmlAttribute atb;

            try
            {
                atb = XmlDoc.CreateAttribute(szName);
                atb.Value = szVal;
                _Node = mNode;
                _Node.Attributes.Append(atb);

                Save();
                atb = null;
                Success = true;
                Save();
                Success = true;
            }
            catch (XmlException ex)
            {
                ProjectData.SetProjectError(ex);
                XmlException e = ex;
                Success = false;
                ProjectData.ClearProjectError();
            }

            return Success;
        }

        /// <summary>
        /// Nodes the exists.
        /// </summary>
        /// <param name="szPath">The sz path.</param>
        /// <param name="Create">if set to <c>true</c> [create].</param>
        /// <param name="Value">The value.</param>
        /// <returns><c>true</c> if the node exists, <c>false</c> otherwise</returns>
        public bool NodeExists(string szPath, bool Create, string Value = "")
        {
            bool Success;
            StringBuilder sb;
            try
            {
                _Node = SelectNode(szPath);

                // The return value reflects whether the node existed before this call, so it is
                // false even when the node is created here.
                Success = _Node != null;
                if (_Node == null && Create)
                {
                    // The last path segment becomes the new element name; for example "/a/b/c"
                    // creates "c" under "/a/b".
                    var a = szPath.Split('/');
                    string szBaseName = a[checked(unchecked(a.Length) - 1)];

                    sb = new StringBuilder();
                    sb.Append("/");
                    sb.Append(szBaseName);
                    // Every occurrence of "/" followed by the base name is removed from the path,
                    // not just the final one.
                    szPath = szPath.Replace(sb.ToString(), string.Empty);
                    sb = null;
                    // Only the last level is created, so the parent path must already exist.
                    CreateNode(szBaseName, szPath, Value);
                }

                _Node = null;
            }
            catch (XmlException ex)
            {
                ProjectData.SetProjectError(ex);
                XmlException e = ex;
                Success = false;
                ProjectData.ClearProjectError();
            }

            return Success;
        }

        /// <summary>
        /// Deletes a node from the XML doc.
        /// </summary>
        /// <param name="szPath">The node to be deleted.</param>
        /// <returns>True if no exception is encountered.</returns>
        public bool DeleteNode(string szPath)
        {
            bool Success = false;
            XmlNode _PNode;

            try
            {
                // A path with no match, or the document root, leaves a null node or parent, and
                // the resulting exception is not caught here.
                _Node = SelectNode(szPath);
                _PNode = _Node.ParentNode;
                _PNode.RemoveChild(_Node);
                // The removal is only made in memory; call Save to persist it.
                Success = true;
            }
            catch (XmlException ex)
            {
                ProjectData.SetProjectError(ex);
                XmlException e = ex;
                Success = false;
                ProjectData.ClearProjectError();
            }

            return Success;
        }
    }
}
