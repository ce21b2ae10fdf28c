namespace Zalvazo.GroupedCommands
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Xml;
	using Zalvazo.Helpers;

	/// <summary>
	/// Contains methods to serialise and de-serialise command data.
	/// </summary>
	public static class XmlSerialization
	{
		#region Fields

		/// <summary>
		/// The XML element name representing the collection of Command groups.
		/// </summary>
		private const string XmlGroupsTag = "Groups";

		/// <summary>
		/// The XML element name representing a Command group.
		/// </summary>
		private const string XmlGroupTag = "Group";

		/// <summary>
		/// The XML element name representing a Command name.
		/// </summary>
		private const string XmlNameTag = "Name";

		/// <summary>
		/// The XML element name representing a command.
		/// </summary>
		private const string XmlCommandTag = "Command";

		/// <summary>
		/// The XML element name representing a command guid.
		/// </summary>
		private const string XmlGuidTag = "Guid";

		/// <summary>
		/// The XML element name containing the command associated image guid.
		/// </summary>
		private const string XmlImageGuidTag = "ImageGuid";

		/// <summary>
		/// The XML element name containing a command associated image.
		/// </summary>
		private const string XmlImageTag = "Image";

		/// <summary>
		/// The XML element name containing a description of the command.
		/// </summary>
		private const string XmlDescriptionTag = "Description";

		/// <summary>
		/// The XML element name representing a string command.
		/// </summary>
		private const string XmlStringCommandTag = "StringCommand";

		/// <summary>
		/// The XML element name representing an action command.
		/// </summary>
		private const string XmlActionCommandTag = "ActionCommand";

		/// <summary>
		/// The XML element name representing an action block.
		/// </summary>
		private const string XmlActionBlockTag = "ActionBlock";

		/// <summary>
		/// The XML element name representing an action.
		/// </summary>
		private const string XmlActionTag = "Action";

		/// <summary>
		/// The XML element name representing a string action.
		/// </summary>
		private const string XmlStringActionTag = "StringAction";

		/// <summary>
		/// The XML element name containing the playback type of the command.
		/// </summary>
		private const string XmlPlaybackTag = "Playback";

		/// <summary>
		/// The XML element name containing the type of a command.
		/// </summary>
		private const string XmlTypeTag = "Type";

		/// <summary>
		/// The XML element name containing the device type of a command.
		/// </summary>
		private const string XmlDeviceTag = "Device";

		/// <summary>
		/// The XML element name containing the event time of an event.
		/// </summary>
		private const string XmlTimeTag = "Time";

		/// <summary>
		/// The XML element name containing the event usage.
		/// </summary>
		private const string XmlUsageTag = "Usage";

		/// <summary>
		/// The XML element name containing the event page.
		/// </summary>
		private const string XmlPageTag = "Page";

		/// <summary>
		/// The XML element name containing the event value.
		/// </summary>
		private const string XmlValueTag = "Value";

		/// <summary>
		/// The XML element name containing the string action data.
		/// </summary>
		private const string XmlDataTag = "Data";

		/// <summary>
		/// The XML element name containing the supported devices.
		/// </summary>
		private const string XmlSupportedDevicesTag = "SupportedDevices";

		/// <summary>
		/// The XML element name containing the alias for supported device.
		/// </summary>
		private const string XmlAliasTag = "Alias";

		#endregion

		#region Public methods

		/// <summary>
		/// Save command data in XML format to the specified filename.
		/// </summary>
		/// <param name="data">The data to save.</param>
		/// <param name="fileName">The filename to save the data to.</param>
		/// <returns>True on success else false.</returns>
		public static bool DataToFile(Dictionary<string, List<CommandData>> data, string fileName)
		{
			// The method returns false without touching the disk when no file name is given.
			bool resul = false;
			if (string.IsNullOrEmpty(fileName))
			{
				return resul;
			}

			try
			{
				// Only ArgumentNullException and XmlException are turned into false. IO errors,
				// such as a missing directory or access denied, propagate to the caller.
				XmlDocument xml = DataToXml(data);
				// The file is written as UTF-16 with indentation. The DataFrom loaders read the
				// encoding from the XML declaration, so they accept it.
				XmlWriter writer = XmlWriter.Create(
					fileName,
					new XmlWriterSettings()
					{
						Encoding = System.Text.UnicodeEncoding.Unicode,
						Indent = true
					});
				xml.Save(writer);
				writer.Flush();
				writer.Close();

				resul = true;
			}
			catch (ArgumentNullException)
			{
			}
			catch (XmlException)
			{
			}

			return resul;
		}

		/// <summary>
		/// Convert Command data to XML.
		/// </summary>
		/// <param name="data">The data to convert.</param>
		/// <returns>Returns the XML data - can be null on error.</returns>
		private static XmlDocument DataToXml(Dictionary<string, List<CommandData>> data)
		{
			// The root is a single Groups element, with one Group child per dictionary entry in
			// enumeration order.
			XmlDocument doc = new XmlDocument();
			XmlNode root = doc.CreateElement(XmlSerialization.XmlGroupsTag);
			doc.AppendChild(root);
			foreach (KeyValuePair<string, List<CommandData>> entry in data)
			{
				root.AppendChild(CreateGroupXmlNode(doc, entry.Key, entry.Value));
			}

			return doc;
		}

		/// <summary>
		/// Create a group XML node.
		/// </summary>
		/// <param name="doc">The document to add it to.</param>
		/// <param name="groupName">The group name.</param>
		/// <param name="commandList">The command data in a group.</param>
		/// <returns>The XML node created.</returns>
		private static XmlNode CreateGroupXmlNode(XmlDocument doc, string groupName, List<CommandData> commandList)
		{
			XmlNode workingNode, tmpNode;
			XmlAttribute attribute;
			XmlNode group;
			// The image element is built before the command element because building it may assign
			// Command.Icon. AddCommonCommandAttributes writes ImageGuid only when Icon is
			// non-empty, so this order has to stay.
			XmlNode imageNode = null;
			group = doc.CreateElement(XmlSerialization.XmlGroupTag);
			attribute = doc.CreateAttribute(XmlSerialization.XmlNameTag);
			attribute.Value = groupName;
			group.Attributes.Append(attribute);
			foreach (CommandData command in commandList)
			{
				imageNode = null;
				if (command.Image != null)
				{
					// Deal with serialisation of image
					imageNode = doc.CreateElement(XmlSerialization.XmlImageTag);
					imageNode.InnerText = ImageHelpers.SerialiseBitmapAsBase64(command.Image);

					// Ensure command is marked correctly as containing an Icon
					if (command.Command.Icon == System.Guid.Empty)
					{
						// The command passed in is changed here. A new Icon id is given once, and
						// later saves keep the same id.
						command.Command.Icon = System.Guid.NewGuid();
					}
				}

				// Create base XML child node for command.
				workingNode = doc.CreateElement(XmlSerialization.XmlCommandTag);
				group.AppendChild(workingNode);

				// Common commands get no SupportedDevices element. On load, such a command ends up
				// with no supported devices added.
				if (command.IsCommonCommand == false)
				{
					// Deal with serialisation of supported devices
					tmpNode = CreateSupportedDevicesXmlNode(doc, command.SupportedDevices);
					workingNode.AppendChild(tmpNode);
				}

				// Deal with serialisation of data
				tmpNode = doc.CreateElement(XmlSerialization.XmlDescriptionTag);
				tmpNode.InnerText = command.Description;
				workingNode.AppendChild(tmpNode);

				// Deal with serialisation of command 
				command.Command.Name = command.Name;
				// This is null for a command type other than CommandAction or CommandString.
				// AppendChild does not accept null.
				tmpNode = CreateProfileCommandXmlNode(doc, command.Command);
				workingNode.AppendChild(tmpNode);

				if (imageNode != null)
				{
					// The image is appended last. The loader matches child elements by name, so
					// their order inside Command does not matter when reading.
					workingNode.AppendChild(imageNode);
				}
			}

			return group;
		}

		/// <summary>
		/// Create the supported devices XML node.
		/// </summary>
		/// <param name="doc">The document to add it to.</param>
		/// <param name="supportedDevices">The supported devices.</param>
		/// <returns>The XML node created.</returns>
		private static XmlNode CreateSupportedDevicesXmlNode(XmlDocument doc, System.Collections.ObjectModel.ReadOnlyCollection<Guid> supportedDevices)
		{
			XmlNode supportedNode = doc.CreateElement(XmlSerialization.XmlSupportedDevicesTag);
			XmlNode tmpNode;
			foreach (Guid supportedDevice in supportedDevices)
			{
				tmpNode = doc.CreateElement(XmlSerialization.XmlAliasTag);
				tmpNode.InnerText = supportedDevice.ToString();
				supportedNode.AppendChild(tmpNode);
			}

			return supportedNode;
		}

		/// <summary>
		/// Create the profile command XML node.
		/// </summary>
		/// <param name="doc">The document to add it to.</param>
		/// <param name="command">The command to serialise.</param>
		/// <returns>The XML node created.</returns>
		private static XmlNode CreateProfileCommandXmlNode(XmlDocument doc, BraveRia.Schema.SD.Command command)
		{
			XmlNode resul = null;
			// CommandAction is tested first. Each subtype gets its own element name, and the
			// loader uses that name to pick the restore method.
			if (command is BraveRia.Schema.SD.CommandAction)
			{
				resul = CreateProfileCommandActionXmlNode(doc, command);
			}
			else if (command is BraveRia.Schema.SD.CommandString)
			{
				resul = CreateProfileCommandStringXmlNode(doc, command);
			}

			return resul;
		}

		/// <summary>
		/// Create the profile command action XML node.
		/// </summary>
		/// <param name="doc">The document to add it to.</param>
		/// <param name="command">The command to serialise.</param>
		/// <returns>The XML node created.</returns>
		private static XmlNode CreateProfileCommandActionXmlNode(XmlDocument doc, BraveRia.Schema.SD.Command command)
		{
			XmlNode cmdAction = doc.CreateElement(XmlSerialization.XmlActionCommandTag);
			AddCommonCommandAttributes(ref cmdAction, doc, command);
			XmlNode tmpNode;
			XmlAttribute attribute;
			foreach (BraveRia.Schema.SD.ActionBlock actionBlock in command)
			{
				// Null blocks and null events are skipped rather than written as empty elements.
				if (actionBlock != null)
				{
					tmpNode = doc.CreateElement(XmlSerialization.XmlActionBlockTag);
					cmdAction.AppendChild(tmpNode);
					attribute = doc.CreateAttribute(XmlSerialization.XmlPlaybackTag);
					attribute.Value = actionBlock.PlaybackType.ToString();
					tmpNode.Attributes.Append(attribute);

					attribute = doc.CreateAttribute(XmlSerialization.XmlTypeTag);
					attribute.Value = actionBlock.BlockType.ToString();
					tmpNode.Attributes.Append(attribute);
					XmlNode actionNode;
					foreach (BraveRia.Schema.SD.Event evt in actionBlock)
					{
						if (evt != null)
						{
							if (evt is BraveRia.Schema.SD.Action)
							{
								BraveRia.Schema.SD.Action action = evt as BraveRia.Schema.SD.Action;
								actionNode = doc.CreateElement(XmlSerialization.XmlActionTag);
								tmpNode.AppendChild(actionNode);
								attribute = doc.CreateAttribute(XmlSerialization.XmlDeviceTag);
								attribute.Value = action.DeviceType.ToString();
								actionNode.Attributes.Append(attribute);
								attribute = doc.CreateAttribute(XmlSerialization.XmlTimeTag);
								// Time is written as invariant decimal text, and the loader reads
								// it back with uint.Parse.
								attribute.Value = action.Time.ToString(System.Globalization.CultureInfo.InvariantCulture);
								actionNode.Attributes.Append(attribute);
								attribute = doc.CreateAttribute(XmlSerialization.XmlUsageTag);
								// Usage, Page and Value are written as "0x" plus lowercase hex.
								// For example, 26 becomes "0x1a". ConvertToInt reads the prefix
								// back.
								attribute.Value = "0x" + action.Usage.ToString("x", System.Globalization.CultureInfo.InvariantCulture);
								actionNode.Attributes.Append(attribute);
								attribute = doc.CreateAttribute(XmlSerialization.XmlPageTag);
								attribute.Value = "0x" + action.Page.ToString("x", System.Globalization.CultureInfo.InvariantCulture);
								actionNode.Attributes.Append(attribute);
								attribute = doc.CreateAttribute(XmlSerialization.XmlValueTag);
								attribute.Value = "0x" + action.Value.ToString("x", System.Globalization.CultureInfo.InvariantCulture);
								actionNode.Attributes.Append(attribute);
							}
							else if (evt is BraveRia.Schema.SD.StringAction)
							{
								BraveRia.Schema.SD.StringAction action = evt as BraveRia.Schema.SD.StringAction;
								actionNode = doc.CreateElement(XmlSerialization.XmlStringActionTag);
								tmpNode.AppendChild(actionNode);

								attribute = doc.CreateAttribute(XmlSerialization.XmlTimeTag);
								attribute.Value = action.Time.ToString(System.Globalization.CultureInfo.InvariantCulture);
								actionNode.Attributes.Append(attribute);
								attribute = doc.CreateAttribute(XmlSerialization.XmlTypeTag);
								attribute.Value = action.Type.ToString();
								actionNode.Attributes.Append(attribute);
								attribute = doc.CreateAttribute(XmlSerialization.XmlDataTag);
								attribute.Value = action.Data;
								actionNode.Attributes.Append(attribute);
							}
						}
					}
				}
			}

			return cmdAction;
		}

		/// <summary>
		/// Create the profile command string XML node.
		/// </summary>
		/// <param name="doc">The document to add it to.</param>
		/// <param name="command">The command to serialise.</param>
		/// <returns>The XML node created.</returns>
		private static XmlNode CreateProfileCommandStringXmlNode(XmlDocument doc, BraveRia.Schema.SD.Command command)
		{
			XmlNode cmdString = doc.CreateElement(XmlSerialization.XmlStringCommandTag);
			XmlAttribute attribute;
			BraveRia.Schema.SD.CommandString stringCommand = command as BraveRia.Schema.SD.CommandString;
			AddCommonCommandAttributes(ref cmdString, doc, command);

			attribute = doc.CreateAttribute(XmlSerialization.XmlTypeTag);
			attribute.Value = stringCommand.Type.ToString();
			cmdString.Attributes.Append(attribute);
			attribute = doc.CreateAttribute(XmlSerialization.XmlDataTag);
			attribute.Value = stringCommand.Data;
			cmdString.Attributes.Append(attribute);

			return cmdString;
		}

		/// <summary>
		/// Add common command attributes to an XML node.
		/// </summary>
		/// <param name="workingNode">The node where attributes are to be added.</param>
		/// <param name="doc">The document owning the node.</param>
		/// <param name="command">The command object to get the data from for attributes.</param>
		private static void AddCommonCommandAttributes(ref XmlNode workingNode, XmlDocument doc, BraveRia.Schema.SD.Command command)
		{
			XmlAttribute attribute;
			attribute = doc.CreateAttribute(XmlSerialization.XmlNameTag);
			attribute.Value = command.Name;
			workingNode.Attributes.Append(attribute);
			if (command.Guid == Guid.Empty)
			{
				// A command without an id gets a new one, and it is stored on the command. Saving
				// the same object again writes the same Guid.
				command.Guid = Guid.NewGuid();
			}

			attribute = doc.CreateAttribute(XmlSerialization.XmlGuidTag);
			attribute.Value = command.Guid.ToString();
			workingNode.Attributes.Append(attribute);
			// ImageGuid is written only when an icon id exists. On load, Icon stays unset when the
			// attribute is absent.
			if (command.Icon != System.Guid.Empty)
			{
				attribute = doc.CreateAttribute(XmlSerialization.XmlImageGuidTag);
				attribute.Value = command.Icon.ToString();
				workingNode.Attributes.Append(attribute);
			}
		}

		/// <summary>
		/// Convert an Xml document into grouped command data.
		/// </summary>
		/// <param name="doc">The XML document to convert.</param>
		/// <returns>The Dictionary of groups list of command data.</returns>
		public static Dictionary<string, List<CommandData>> DataFrom(XmlDocument doc)
		{
			Dictionary<string, List<CommandData>> resul = new Dictionary<string, List<CommandData>>();
			XmlAttribute attribute;
			string groupName;
			List<CommandData> commandList;
			// GetElementsByTagName matches Group elements at any depth, not only direct children
			// of Groups.
			foreach (XmlNode grp in doc.GetElementsByTagName(XmlGroupTag))
			{
				attribute = grp.Attributes[XmlNameTag];
				// A Group without a Name attribute is skipped.
				if (attribute != null)
				{
					groupName = attribute.Value;
					commandList = RestoreCommandListFromXml(grp);
					if (commandList != null)
					{
						// Add throws on a repeated group name. The string overload turns that into
						// null, but the Stream overload lets it propagate because it catches only
						// XmlException.
						resul.Add(groupName, commandList);
					}
				}
			}

			return resul;
		}

		/// <summary>
		/// Convert XML from a string or a filename to a data file.
		/// </summary>
		/// <param name="input">The XML data as a string or a filename.</param>
		/// <param name="type">The type being input (file or data).</param>
		/// <returns>The Dictionary of groups list of command data - could be NULL on error.</returns>
		public static Dictionary<string, List<CommandData>> DataFrom(string input, XmlSerialization.ReadType type)
		{
			XmlDocument doc = new XmlDocument();
			// With no resolver, external DTDs and entities are not fetched while the document
			// loads.
			doc.XmlResolver = null;
			Dictionary<string, List<CommandData>> resul = null;
			try
			{
				switch (type)
				{
					case XmlSerialization.ReadType.FileName:
						doc.Load(input);
						break;
					case XmlSerialization.ReadType.XmlString:
						doc.LoadXml(input);
						break;
				}

				// Any failure, including a malformed GUID, a missing attribute or a bad enum name,
				// makes the whole load return null. No partial data is returned.
				resul = XmlSerialization.DataFrom(doc);
			}
			catch (Exception)
			{
				resul = null;
			}

			return resul;
		}

		/// <summary>
		/// Convert XML stream to a data file.
		/// </summary>
		/// <param name="stream">The XML data as a stream.</param>
		/// <returns>The Dictionary of groups list of command data - could be NULL on error.</returns>
		public static Dictionary<string, List<CommandData>> DataFrom(Stream stream)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			Dictionary<string, List<CommandData>> resul = null;
			try
			{
				// Only XmlException is caught here. Errors while restoring commands, such as
				// FormatException or NullReferenceException, reach the caller.
				doc.Load(stream);
				resul = XmlSerialization.DataFrom(doc);
			}
			catch (XmlException)
			{
				resul = null;
			}

			return resul;
		}

		/// <summary>
		/// Convert XML data into a list of command data.
		/// </summary>
		/// <param name="groupXml">The xml to convert - it should be a group in the file.</param>
		/// <returns>The Created list of command data.</returns>
		private static List<CommandData> RestoreCommandListFromXml(XmlNode groupXml)
		{
			List<CommandData> resul = new List<CommandData>();
			CommandData data;
			// Every child node of the group yields one CommandData, whatever its name.
			// Unrecognised child elements of a command are ignored, and data keeps its defaults
			// for them.
			foreach (XmlNode commandNode in groupXml)
			{
				data = new CommandData();
				foreach (XmlNode node in commandNode)
				{
					switch (node.Name)
					{
						case XmlSerialization.XmlImageTag:
							data.Image = ImageHelpers.DeserialiseBitmapFromBase64(node.InnerText);
							break;
						case XmlSerialization.XmlDescriptionTag:
							data.Description = node.InnerText;
							break;
						case XmlSerialization.XmlActionCommandTag:
							data.Command = RestoreProfileCommandActionFromXml(node);
							data.Name = data.Command.Name;
							break;
						case XmlSerialization.XmlStringCommandTag:
							data.Command = RestoreProfileCommandStringFromXml(node);
							data.Name = data.Command.Name;
							break;
						case XmlSerialization.XmlSupportedDevicesTag:
							foreach (XmlNode supportedDevice in node)
							{
								switch (supportedDevice.Name)
								{
									case XmlSerialization.XmlAliasTag:
										// A malformed GUID in an Alias element throws
										// FormatException, which aborts the load.
										data.AddSupportedDevice(new Guid(supportedDevice.InnerText));
										break;
								}
							}

							break;
					}
				}

				resul.Add(data);
			}

			return resul;
		}

		/// <summary>
		/// Convert a profile command action from XML.
		/// </summary>
		/// <param name="commandXml">The XML data.</param>
		/// <returns>The created command.</returns>
		private static BraveRia.Schema.SD.Command RestoreProfileCommandActionFromXml(XmlNode commandXml)
		{
			XmlAttribute val;
			// The command is created with a null argument. Blocks are then built with the command
			// passed to their constructor.
			BraveRia.Schema.SD.CommandAction resul = new BraveRia.Schema.SD.CommandAction(null);
			BraveRia.Schema.SD.Command cmd = resul;
			RestoreCommonCommandAttributes(ref cmd, commandXml);
			foreach (XmlNode actionBlock in commandXml)
			{
				BraveRia.Schema.SD.ActionBlock block = new BraveRia.Schema.SD.ActionBlock(resul);

				// Playback Type
				val = actionBlock.Attributes[XmlSerialization.XmlPlaybackTag];
				// Playback and Type are required on every block. If either attribute is missing,
				// val is null and the load fails. Enum.Parse is case-sensitive, so the value must
				// be the exact text written by ToString.
				block.PlaybackType = (BraveRia.Schema.SD.ActionBlock.EnumPlaybackType)Enum.Parse(typeof(BraveRia.Schema.SD.ActionBlock.EnumPlaybackType), val.Value);

				// Block Type
				val = actionBlock.Attributes[XmlSerialization.XmlTypeTag];
				block.BlockType = (BraveRia.Schema.SD.ActionBlock.EnumBlockType)Enum.Parse(typeof(BraveRia.Schema.SD.ActionBlock.EnumBlockType), val.Value);
				foreach (XmlNode actionNode in actionBlock)
				{
					switch (actionNode.Name)
					{
						case XmlSerialization.XmlActionTag:
							BraveRia.Schema.SD.Action action = new BraveRia.Schema.SD.Action(block);
							val = actionNode.Attributes[XmlSerialization.XmlDeviceTag];
							action.DeviceType = (BraveRia.Schema.SD.Event.EnumDeviceType)Enum.Parse(typeof(BraveRia.Schema.SD.Event.EnumDeviceType), val.Value);
							val = actionNode.Attributes[XmlSerialization.XmlTimeTag];
							// Time is optional and stays at its default when absent.
							if (val != null)
							{
								action.Time = uint.Parse(val.Value, System.Globalization.CultureInfo.InvariantCulture);
							}

							val = actionNode.Attributes[XmlSerialization.XmlUsageTag];
							// The int round trip keeps all 32 bits. For example, "0xffffffff"
							// parses as -1 with HexNumber and casts back to 0xffffffff. Text that
							// does not parse becomes 0 and raises no error, but a missing
							// attribute throws.
							action.Usage = (uint)XmlSerialization.ConvertToInt(val.Value);
							val = actionNode.Attributes[XmlSerialization.XmlPageTag];
							action.Page = (uint)XmlSerialization.ConvertToInt(val.Value);
							val = actionNode.Attributes[XmlSerialization.XmlValueTag];
							action.Value = (uint)XmlSerialization.ConvertToInt(val.Value);
							// Save is set on every restored action, block and command before the
							// result is returned.
							action.Save = true;
							break;
						case XmlSerialization.XmlStringActionTag:
							BraveRia.Schema.SD.StringAction action2 = new BraveRia.Schema.SD.StringAction(block);
							val = actionNode.Attributes[XmlSerialization.XmlTimeTag];
							if (val != null)
							{
								action2.Time = uint.Parse(val.Value, System.Globalization.CultureInfo.InvariantCulture);
							}

							val = actionNode.Attributes[XmlSerialization.XmlTypeTag];
							if (val != null)
							{
								action2.Type = new Guid(val.Value);
							}

							val = actionNode.Attributes[XmlSerialization.XmlDataTag];
							// Data is required on StringAction. Type is optional.
							action2.Data = val.Value;
							action2.Save = true;
							break;
					}
				}

				block.Save = true;
			}

			resul.Save = true;
			return resul;
		}

		/// <summary>
		/// Convert a profile command string from XML.
		/// </summary>
		/// <param name="commandXml">The XML data.</param>
		/// <returns>The created command.</returns>
		private static BraveRia.Schema.SD.Command RestoreProfileCommandStringFromXml(XmlNode commandXml)
		{
			XmlAttribute val;
			BraveRia.Schema.SD.CommandString resul = new BraveRia.Schema.SD.CommandString(null);
			BraveRia.Schema.SD.Command cmd = resul;
			RestoreCommonCommandAttributes(ref cmd, commandXml);
			val = commandXml.Attributes[XmlSerialization.XmlTypeTag];
			if (val != null)
			{
				resul.Type = new Guid(val.Value);
			}

			val = commandXml.Attributes[XmlSerialization.XmlDataTag];
			// The Data attribute is required on StringCommand. If it is missing, the load fails.
			resul.Data = val.Value;
			return resul;
		}

		/// <summary>
		/// Convert an XML data to a common command.
		/// </summary>
		/// <param name="command">The object to housekeep.</param>
		/// <param name="commandXml">The XML data.</param>
		private static void RestoreCommonCommandAttributes(ref BraveRia.Schema.SD.Command command, XmlNode commandXml)
		{
			// Name is required, and the Guid is optional. A command without a Guid gets a new one,
			// so reloading such a file gives a different id each time.
			XmlAttribute val = commandXml.Attributes[XmlSerialization.XmlNameTag];
			command.Name = val.Value;
			val = commandXml.Attributes[XmlSerialization.XmlGuidTag];
			if (val == null)
			{
				command.Guid = Guid.NewGuid();
			}
			else
			{
				command.Guid = new Guid(val.Value);
			}

			val = commandXml.Attributes[XmlSerialization.XmlImageGuidTag];
			if (val != null)
			{
				command.Icon = new Guid(val.Value);
			}
		}

		/// <summary>
		/// Convert a string to an integer - knows about hex.
		/// </summary>
		/// <param name="number">The string to convert.</param>
		/// <returns>The integer or zero on error.</returns>
		private static int ConvertToInt(string number)
		{
			int resul = 0;
			// The "0x" prefix is matched in any case. Text without it is parsed as signed decimal.
			// When TryParse fails, resul is set to 0.
			if (number.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
			{
				int.TryParse(number.Substring(2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out resul);
			}
			else
			{
				int.TryParse(number, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out resul);
			}

			return resul;
		}

		#endregion

		/// <summary>
		/// The read type.
		/// </summary>
		public enum ReadType
		{
			/// <summary>
			/// Reading from a filename.
			/// </summary>
			FileName,
			/// <summary>
			/// Reading from an XML string.
			/// </summary>
			XmlString
		}
	}
}
