using System.Collections.Generic;
using BraveRia.Schema.SD;

namespace Zalvazo.ActionBlockEditor
{
    /// <summary>
    /// Makes the artists that show the editor's actions: one template artist per device type is
    /// cloned for each new block of actions. A simple editor gives an action to the last artist
    /// made while that artist takes it (a key combination still open); an advanced editor gives
    /// every action its own artist.
    /// </summary>
    public class ActionArtistFactory
    {
        private Dictionary<Event.EnumDeviceType, IActionArtist> m_templates = new Dictionary<Event.EnumDeviceType, IActionArtist>();
        private IActionArtist m_current;

        public bool ShowAsAdvanced { get; set; }

        /// <summary>
        /// Forgets the last artist made, so the next action starts a new one. The templates stay.
        /// </summary>
        public void Reset()
        {
            m_current = null;
        }

        /// <summary>
        /// Makes the artist the template for the actions of its device type.
        /// </summary>
        public void AddActionArtist(IActionArtist artist)
        {
            m_templates[artist.DeviceType] = artist;
        }

        /// <summary>
        /// Gives the action to an artist. Returns the new artist that now shows it, or null when
        /// the last artist took it or no template serves its device type.
        /// </summary>
        public IActionArtist AddAction(Action action)
        {
            if (!ShowAsAdvanced && m_current != null && m_current.DeviceType == action.DeviceType
                && m_current.AddAction(action))
            {
                return null;
            }

            IActionArtist template;
            if (!m_templates.TryGetValue(action.DeviceType, out template))
            {
                return null;
            }

            IActionArtist artist = template.Clone();
            artist.IsMultiAction = !ShowAsAdvanced;
            if (!artist.AddAction(action))
            {
                return null;
            }

            m_current = artist;
            return artist;
        }
    }
}
