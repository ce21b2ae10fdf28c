namespace Zalvazo.ProfileControl
{
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using BraveRia.Schema.SD;

    /// <summary>
    /// The part of a control that a command receiver programs: the control's HID id and, by its
    /// role, the band or the directional axis. It draws the icon of the command assigned there,
    /// lit while active.
    /// </summary>
    public class CommandSection : FrameworkElement
    {
        private BitmapSource m_commandIcon;
        private bool m_active;

        public uint Id { get; set; }

        public uint Band { get; set; }

        public Directional.AxisDirection DirectionalAxis { get; set; }

        public PersistRole.EnumRoleType Role { get; set; }

        public string CommandName { get; set; }

        public BitmapSource CommandIcon
        {
            get { return m_commandIcon; }
            set
            {
                m_commandIcon = value;
                this.InvalidateVisual();
            }
        }

        public bool Active
        {
            get { return m_active; }
            set
            {
                m_active = value;
                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// Makes the section active exactly while the mouse is over it.
        /// </summary>
        public void UpdateActiveState()
        {
            this.Active = this.IsMouseOver;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect area = new Rect(this.RenderSize);
            if (m_commandIcon != null)
            {
                drawingContext.DrawImage(m_commandIcon, area);
            }

            if (m_active)
            {
                drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(0x40, 0xFF, 0xFF, 0xFF)), null, area);
            }
        }
    }
}
