using System.Windows.Forms;

namespace GridPlusView
{
    /// <summary>
    /// The control a view of the editor is: it keeps the id the editor gives it.
    /// </summary>
    public class ViewBase : UserControl
    {
        public string Id { get; private set; }

        protected void SetId(string id)
        {
            Id = id;
        }
    }
}
