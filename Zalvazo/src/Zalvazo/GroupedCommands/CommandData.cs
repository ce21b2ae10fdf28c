/*
 * Holds the editable data for one grouped command: its name, description, icon bitmap, a cloned
 * Command and the device GUIDs it is limited to. Each property setter raises DataChanged.
 * Assigning a Command also fills in a missing name and image from that command. The instance owns
 * its bitmap and disposes it when it is replaced, when Dispose is called and from the finalizer.
 * Clone builds a copy through the same setters and AddSupportedDevice.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using Zalvazo.ProfileControl;
using BraveRia.Schema.SD;

namespace Zalvazo.GroupedCommands {
    public class CommandData : IDisposable {
        /// <summary>
        /// This is a live read-only view over the device list, so it shows later adds and removals
        /// without being rebuilt.
        /// </summary>
        public ReadOnlyCollection<Guid> SupportedDevices {
            get { return m_readOnlySupportedDevices; }
        }

        // If there are no supported devices then the command is available on all devices 
        // and therefore common.
        public bool IsCommonCommand {
            get { return m_supportedDevices.Count == 0; }
        }

        public String Name {
            get { return m_name; }
            set {
                m_name = value;
                Send_DataChanged(m_name);
            }
        }

        public String Description {
            get { return m_description; }
            set {
                m_description = value;
                Send_DataChanged(m_description);
            }
        }

        public Bitmap Image {
            get { return m_image; }
            set {
                // The previous bitmap is disposed before it is replaced, so callers must not keep
                // using an image after assigning a new one here.
                if (m_image != null) {
                    m_image.Dispose();
                }

                m_image = value;
                Send_DataChanged(m_image);
            }
        }

        public Command Command {
            get { return m_command; }
            set {
                // The incoming command is cloned, so later edits to the caller's object do not
                // reach this one.
                m_command = (value != null) ? (Command) value.Clone(null) : null;

                if (m_command != null) {
                    // Name and image are written to the fields directly, so only one DataChanged
                    // is raised, carrying the command, and an existing name or image is kept.
                    if (String.IsNullOrEmpty(m_name)) {
                        m_name = m_command.Name;
                    }

                    if ((m_command.Icon != Guid.Empty) && (m_image == null)) {
                        m_image = ProfileOperations.GetBitmapFromBlast(m_command.Icon);
                    }
                }

                Send_DataChanged(m_command);

                GC.Collect();
            }
        }

        public event EventHandler DataChanged;

        public CommandData() {
            m_readOnlySupportedDevices = new ReadOnlyCollection<Guid>(m_supportedDevices);
        }

        ~CommandData() {
            Dispose();
        }

        private void Send_DataChanged(Object changedObject) {
            if (DataChanged != null) {
                // Handlers receive the changed value as sender, not this CommandData, and null
                // event args.
                DataChanged(changedObject, null);
            }
        }

        public void Dispose() {
            if (m_image != null) {
                m_image.Dispose();
                m_image = null;
            }
        }

        public CommandData Clone() {
            CommandData clone = new CommandData();

            clone.Description = Description;

            clone.Name = Name;

            if (Image != null) {
                clone.Image = ((Bitmap) Image.Clone());
            }

            if (Command != null) {
                clone.Command = (Command) Command.Clone(null);
            }

            foreach (Guid supported in m_supportedDevices) {
                clone.AddSupportedDevice(supported);
            }

            return clone;
        }

        public void AddSupportedDevice(Guid deviceAlias) {
            if (deviceAlias == Guid.Empty) {
                return;
            }

            // Duplicates are not filtered: adding one GUID twice and removing it once leaves it
            // listed, so IsCommonCommand stays false.
            m_supportedDevices.Add(deviceAlias);
        }

        public void RemoveSupportedDevice(Guid deviceAlias) {
            if (deviceAlias == Guid.Empty) {
                return;
            }

            m_supportedDevices.Remove(deviceAlias);
        }

        public void ClearSupportedDevices() {
            m_supportedDevices.Clear();
        }

        private readonly List<Guid> m_supportedDevices = new List<Guid>();
        private ReadOnlyCollection<Guid> m_readOnlySupportedDevices;
        private String m_name;
        private String m_description;
        private Bitmap m_image;
        private Command m_command;
    }
}
