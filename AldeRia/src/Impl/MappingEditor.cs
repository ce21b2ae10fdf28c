/*
 * Holds editable mapping entries, a command cycle, a timed command or a device action, each as a
 * schema node built by CreateNode with null and paired with the screen rectangle and selection
 * flag used to draw and pick it. The values given to a constructor are stored on that node. Later,
 * a Create method builds a new node from the parent argument it is given and copies those values
 * onto it. The display name is worked out once, in the constructor, from the command list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BraveRia;
using BraveRia.Schema.SD;

namespace AldeRia.Impl {
    internal class CycleItem {
        private Cycle m_cycle;
        private string m_name;
        private bool m_selected;
        private Rectangle m_rect;
        /// <summary>
        /// The name is resolved only here, so if a caller later changes Cycle.Command through the
        /// exposed node, Name still shows the old command.
        /// </summary>
        public CycleItem(Guid command, CommandList commands, string donothing) {
            m_cycle = Cycle.CreateNode(null);
            m_cycle.Command = command;
            m_name = CommandArtist.GetCommandName(command, commands, donothing);
        }
        /// <summary>
        /// Each call makes a fresh node from cmd and copies only Command onto it. m_cycle is left
        /// as it is, so one item can be written out more than once. The new node is not returned.
        /// </summary>
        public void CreateCycle(CommandCycle cmd) {
            Cycle c = Cycle.CreateNode(cmd);
            c.Command = m_cycle.Command;
        }
        public Rectangle Rectangle {
            get {
                return m_rect;
            }
            set {
                m_rect = value;
            }
        }
        public bool Selected {
            get {
                return m_selected;
            }
            set {
                m_selected = value;
            }
        }
        public Cycle Cycle {
            get {
                return m_cycle;
            }
        }
        public string Name {
            get {
                return m_name;
            }
        }
    }

    internal class TemporalItem {
        private Temporal m_temporal;
        private bool m_selected;
        private Rectangle m_itemrect;
        private Rectangle m_timerect;
        private string m_name;
        public TemporalItem(Guid command, uint time, CommandList commands, string donothing) {
            m_temporal = Temporal.CreateNode(null);
            m_temporal.Command = command;
            m_temporal.Time = time;
            m_name = CommandArtist.GetCommandName(command, commands, donothing);
        }
        /// <summary>
        /// Copies both Command and Time onto a new node made from cmd. The item's own node stays
        /// unchanged.
        /// </summary>
        public void CreateTemporal(CommandTemporal cmd) {
            Temporal t = Temporal.CreateNode(cmd);
            t.Command = m_temporal.Command;
            t.Time = m_temporal.Time;
        }
        /// <summary>
        /// Takes left, top and height from the item rectangle and only the width from the time
        /// rectangle. For example, item (10,20,100,16) with a time width of 40 gives
        /// (10,20,140,16).
        /// </summary>
        public Rectangle Rectangle {
            get {
                return new Rectangle(m_itemrect.Left, m_itemrect.Top, m_itemrect.Width + m_timerect.Width, m_itemrect.Height);
            }
        }
        public Rectangle ItemRectangle {
            get {
                return m_itemrect;
            }
            set {
                m_itemrect = value;
            }
        }
        public Rectangle TimeRectangle {
            get {
                return m_timerect;
            }
            set {
                m_timerect = value;
            }
        }
        public bool Selected {
            get {
                return m_selected;
            }
            set {
                m_selected = value;
            }
        }
        public Temporal Temporal {
            get {
                return m_temporal;
            }
        }
        public string Name {
            get {
                return m_name;
            }
        }
    }

    internal class ActionItem {
        private BraveRia.Schema.SD.Action m_action;
        private bool m_selected;
        private Rectangle m_rect;
        /// <summary>
        /// In this signature usage comes before page, so callers must pass them in that order.
        /// </summary>
        public ActionItem(Event.EnumDeviceType device, uint usage, uint page, uint value, uint time) {
            m_action = BraveRia.Schema.SD.Action.CreateNode(null);
            m_action.DeviceType = device;
            m_action.Page = page;
            m_action.Time = time;
            m_action.Usage = usage;
            m_action.Value = value;
        }
        /// <summary>
        /// Copies all five stored values onto a new node made from block. The item's own node is
        /// not changed.
        /// </summary>
        public void CreateAction(ActionBlock block) {
            BraveRia.Schema.SD.Action a = BraveRia.Schema.SD.Action.CreateNode(block);
            a.DeviceType = m_action.DeviceType;
            a.Page = m_action.Page;
            a.Time = m_action.Time;
            a.Usage = m_action.Usage;
            a.Value = m_action.Value;
        }
        public Rectangle Rectangle {
            get {
                return m_rect;
            }
            set {
                m_rect = value;
            }
        }
        public bool Selected {
            get {
                return m_selected;
            }
            set {
                m_selected = value;
            }
        }
        public BraveRia.Schema.SD.Action Action {
            get {
                return m_action;
            }
        }
    }
}
