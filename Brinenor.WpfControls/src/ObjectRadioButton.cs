using System.Windows.Controls;

namespace Zalvazo.WPF_ControlLib
{
    /// <summary>
    /// A radio button whose content is any object (003's ProgressRadioButtton puts a Label in it).
    /// </summary>
    public class ObjectRadioButton : RadioButton
    {
    }
}
