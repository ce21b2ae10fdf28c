using System.Windows.Forms;

namespace Zalvazo.CustomButton
{
    /// <summary>
    /// A flat button drawn in the grid's colours.
    /// </summary>
    public class CustomButton : Button
    {
        public CustomButton()
        {
            FlatStyle = FlatStyle.Flat;
            BackColor = BrilaDex.UIColors.ButtonLight;
            FlatAppearance.BorderColor = BrilaDex.UIColors.ButtonDark;
        }
    }
}
