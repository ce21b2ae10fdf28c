/*
 * Describes the target a menu was opened for, plus the rectangle it was opened from: a band, a
 * button, one direction of a directional, or a fallback band with its Bands. Each constructor
 * fills only its own target and the rectangle, and every other target property stays null.
 */
using System;
using BraveRia.Schema.SD;
using System.Drawing;

namespace Zalvazo.ViewData
{
    public class MenuItemEventArgs : EventArgs
    {
        public MenuItemEventArgs(Band band, Rectangle rect) 
        {
            m_band = band;
            m_rect = rect;
        }

        public MenuItemEventArgs(ControlButton control, Rectangle rect) 
        {
            m_control = control;
            m_rect = rect;
        }

        /// <summary>
        /// Only the field matching the direction is set; the other directional property stays null.
        /// </summary>
        public MenuItemEventArgs(Directional directional, Direction direction, Rectangle rect)
        {
            switch (direction)
            {
                case Direction.Up:
                    m_directionalUp = directional;
                    break;
                case Direction.Down:
                    m_directionalDown = directional;
                    break;
            }

            m_rect = rect;
        }

        public MenuItemEventArgs(Bands bands, Band band, Rectangle rect) 
        {
            m_fallbackBands = bands;
            m_fallbackBand = band;
            m_rect = rect;
        }

        public Band Band { get { return m_band; } }
        public ControlButton Control { get { return m_control; } }
        /// <summary>
        /// Every constructor sets this rectangle, whichever target it takes.
        /// </summary>
        public Rectangle WorkingRectangle { get { return m_rect; } }

        public Directional DirectionalUp { get { return m_directionalUp; } }
        public Directional DirectionalDown { get { return m_directionalDown; } }

        public Bands FallbackBands { get { return m_fallbackBands; } }
        public Band FallbackBand { get { return m_fallbackBand; } }

        private Band m_band;
        private ControlButton m_control;
        private Rectangle m_rect;

        private Directional m_directionalUp;
        private Directional m_directionalDown;

        private Bands m_fallbackBands;
        private Band m_fallbackBand;
    }
}
