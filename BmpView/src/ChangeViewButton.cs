/*
 * A custom button that, on each mouse press, runs the base handling and then closes any in-place
 * edit.
 */
using Zalvazo.CustomButton;
using System.Windows.Forms;

namespace BmpView
{
    class ChangeViewButton : CustomButton
    {
        public ChangeViewButton() : base ()
        {
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            NorvaDor.InplaceEditManager.Instance.Close(true);
        }

    }
}
