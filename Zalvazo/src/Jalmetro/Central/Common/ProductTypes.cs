using System.Xml;
using System.Xml.Serialization;

namespace Jalmetro.Central.Common
{
	/// <summary>
	/// Represents the various product types offered by Jalmetro.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public enum ProductTypes
	{
		/// <summary>
		/// Represents a Deluxe Edition of a program.
		/// </summary>
        Deluxe=5,
		/// <summary>
		/// Represents an Enhanced Edition which is an increment between Freeware and Deluxe.
		/// </summary>
        Enhanced=40,
		/// <summary>
		/// Represents a Lite Edition which offers more than a Freeware version but not quite.
		/// as much as Enhanced.
		/// </summary>
        Lite=50,
		/// <summary>
		/// Represents a Professional version of an application or content offering.
		/// </summary>
        Pro=10,
		/// <summary>
		/// Represents a program with additional functionality that is always free.
		/// </summary>
        Freeware=170,
		/// <summary>
		/// Represents a limited edition of a program.
		/// </summary>
        Limited=180,
		/// <summary>
		/// Represents a program that is given away for free.
		/// </summary>
        Giveaway=200,
        /// <summary>
        /// Prototype
        /// </summary>
        Prototype=201,
		/// <summary>
		/// Represents a test application for live server testing.
		/// </summary>
        Test=210,
        /// <summary>
        /// Represents a GameGuard Edition of a program which enables
        /// operation of the GameGuard when it's off
        /// </summary>
        Gameguard = 220,
        /// <summary>
        /// Represents a program that's designed for Windows Mobile
        /// </summary>
        MobileEnhanced=230,
    }
}
