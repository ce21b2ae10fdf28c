/*
 * Extends the application view with product images, a title, a name control and a settings page.
 */
using System.Windows.Controls;

namespace Zalvazo.Interfaces
{
    public interface IBrand : IApplicationView
    {
        Image ProductImage1 { get; set; }
        Image ProductImage2 { get; set; }
        Label ProductTitle { get; set; }
        IWPFSettingsPage SettingsPage { get; set; }
        UserControl ProductName { get; set; }

        /// <summary>
        /// These redeclarations hide the read-only base members, so a brand can also set the window
        /// size and resizing.
        /// </summary>
        new bool WindowResizeable { get; set; }
        new int WindowWidth { get; set; }
        new int WindowHeight { get; set; }
    }
}
