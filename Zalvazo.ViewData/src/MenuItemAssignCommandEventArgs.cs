/*
 * Carries the command chosen from a menu together with the one target it should be assigned to: a
 * band, a button, one direction of a directional, or a fallback band within its Bands. Each
 * constructor sets only its own target fields and the command action. Every other property stays
 * null, so handlers tell the cases apart by which one is set.
 */
using System;
using BraveRia.Schema.SD;

namespace Zalvazo.ViewData
{
    public class MenuItemAssignCommandEventArgs : EventArgs
    {
        public MenuItemAssignCommandEventArgs(Band band, CommandAction commandAction) 
        {
            m_band = band;
            m_commandAction = commandAction;
        }

        public MenuItemAssignCommandEventArgs(ControlButton control, CommandAction commandAction) 
        {
            m_control = control;
            m_commandAction = commandAction;
        }

        /// <summary>
        /// The direction decides whether the directional is exposed as DirectionalUp or
        /// DirectionalDown; the other stays null.
        /// </summary>
        public MenuItemAssignCommandEventArgs(Directional directional, Direction direction, CommandAction commandAction)
        {
            m_commandAction = commandAction;
            switch (direction)
            {
                case Direction.Up:
                    m_directionalUp = directional;
                    break;
                case Direction.Down:
                    m_directionalDown = directional;
                    break;
            }
        }

        /// <summary>
        /// The fallback case keeps the owning Bands next to the band.
        /// </summary>
        public MenuItemAssignCommandEventArgs(Bands bands, Band band, CommandAction commandAction) 
        {
            m_fallbackBands = bands;
            m_fallbackBand = band;
            m_commandAction = commandAction;
        }

        public Band BandData { get { return m_band; } }
        public ControlButton CellControl { get { return m_control; } }
        public CommandAction CommandAction { get { return m_commandAction; } }

        public Directional DirectionalUp { get { return m_directionalUp; } }
        public Directional DirectionalDown { get { return m_directionalDown; } }

        public Bands FallbackBands { get { return m_fallbackBands; } }
        public Band FallbackBand { get { return m_fallbackBand; } }

        private Band m_band;
        private ControlButton m_control;
        private CommandAction m_commandAction;

        private Directional m_directionalUp;
        private Directional m_directionalDown;

        private Bands m_fallbackBands;
        private Band m_fallbackBand;
    }
}
