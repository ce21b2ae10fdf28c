/*
 * Contract for one profile view with a name, icon, size, colour, visibility and id, loaded by
 * InitData from a profile and a controller.
 */
using System.Drawing;
using BraveRia.Schema.SD;
using Color = System.Drawing.Color;

namespace Zalvazo.Interfaces
{
    public interface IProfileView
    {
        string ViewName { get; set; }
	    Icon ViewIcon { get; set; }
        Size Size { get; set; }
        Color BackColor { get; set; }
        bool Visible { get; set; }
        string Id { get; }

		void InitData(Profile profile, Controller controller);
        void Invalidate();
        void Close();
    }
}
