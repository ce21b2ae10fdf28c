using System.Windows.Forms;

namespace Zalvazo.MessageBox
{
    /// <summary>
    /// MessageBox.Show that adds the right-to-left options when the owner (or, without one, the
    /// current culture) reads right to left.
    /// </summary>
    public static class RtlAwareMessageBox
    {
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons,
            MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, MessageBoxOptions options)
        {
            Control control = owner as Control;
            bool rtl = control != null ? control.RightToLeft == RightToLeft.Yes
                : System.Globalization.CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft;
            if (rtl)
                options |= MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign;
            return System.Windows.Forms.MessageBox.Show(owner, text, caption, buttons, icon, defaultButton, options);
        }
    }
}
