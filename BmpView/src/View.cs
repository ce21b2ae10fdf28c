using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BraveRia;
using BraveRia.Schema;
using BraveRia.Schema.SD;
using Zalvazo.CustomArgs;
using Zalvazo.Devices;
using Zalvazo.Exceptions;
using Zalvazo.Interfaces;
using Zalvazo.ProfileEvents;

namespace BmpView
{
    /// <summary>
    /// The bitmap view: the controller's picture with its active controls highlighted, the
    /// commands of the displayed shift state beside it, and the buttons that change the view.
    /// The view definition (Definition) and the images it names come through IGetStreamData.
    /// </summary>
    public class View : UserControl, IDeviceView
    {
        /// <summary>
        /// Resource name of the view definition. Initialize opens it through IGetStreamData, like
        /// the images it names.
        /// </summary>
        public const string Definition = "BmpView.pr0";

        private readonly DoubleBufferedPanel m_picture = new DoubleBufferedPanel();
        private readonly Panel m_dataPanel = new Panel();
        private readonly DataView m_dataView = new DataView();
        private readonly List<ActiveHighlight> m_highlights = new List<ActiveHighlight>();
        private Image m_staticImage;
        private Image m_activeImage;

        public View()
        {
            ViewName = Pr0fileEditorForms.Localize.BmpView;
            m_picture.Dock = DockStyle.Left;
            m_picture.Paint += Picture_Paint;
            m_dataPanel.Dock = DockStyle.Fill;
            // DataView sizes its column to its parent, so it sits in a panel of its own.
            m_dataPanel.Controls.Add(m_dataView);
            m_dataPanel.Resize += (sender, e) => m_dataView.ResizeTo(m_dataPanel.ClientSize);
            // Order matters: docking lays out the last-added control first. So the picture takes
            // its left strip before the data panel fills the rest; reversed, the filled panel
            // would take the whole area.
            Controls.Add(m_dataPanel);
            Controls.Add(m_picture);

            // Both handlers stay registered until Close. A view dropped without Close keeps
            // receiving these events.
            EventsInstance.Events.ShiftStateSelectionChange.Register(ShiftStateSelectionChange);
            EventsInstance.Events.ControlValueChanged.Register(ControlValueChanged);
        }

        public string ViewName { get; set; }
        public Icon ViewIcon { get; set; }
        public string Id { get; private set; }

        public DataView DataView
        {
            get { return m_dataView; }
        }

        public void SetId(string id)
        {
            Id = id;
        }

        /// <summary>
        /// Reads the view definition; a definition or image that is missing or does not read
        /// throws ViewFailedException, which leaves the view out.
        /// </summary>
        public void Initialize(IGetStreamData resources)
        {
            GenericSchemaReader reader = new GenericSchemaReader(BmpViewSchema.Instance);
            // Root is used only after the stream is closed, so Open must take in everything the
            // definition holds.
            using (Stream stream = resources.OpenStream(Definition))
            {
                if (stream == null || !reader.Open(stream))
                    throw new ViewFailedException(Definition + " does not read");
            }
            Base definition = reader.Root;

            // Images and its StaticImage must be present. ActiveImage may be left out, and then no
            // highlight is ever drawn.
            Base images = definition.FindChild(Images.StaticTag);
            m_staticImage = LoadImage(resources, ((StaticImage)images.FindChild(StaticImage.StaticTag)).Value);
            ActiveImage active = images.FindChild(ActiveImage.StaticTag) as ActiveImage;
            m_activeImage = active == null ? null : LoadImage(resources, active.Value);
            // The picture keeps the static image's pixel size, so the highlight rectangles and
            // button corners are in image pixels.
            m_picture.Size = m_staticImage.Size;
            // Room for the picture and a column of commands beside it, however small the view's host.
            MinimumSize = new Size(m_picture.Width + Zalvazo.ViewData.Grid.InitialColumnWidth, m_picture.Height);

            // Qualified because inside this class Controls, Id and Anchor name the inherited
            // properties, not the schema types.
            Base controls = definition.FindChild(BmpView.Controls.StaticTag);
            if (controls != null)
            {
                // Every child must be a HidAxis, HidButton or HidGroupedControl; anything else
                // fails the cast in AddHighlight.
                foreach (Base control in controls)
                    AddHighlight(control);
            }
            Base changeView = definition.FindChild(ChangeView.StaticTag);
            if (changeView != null)
            {
                foreach (Base button in changeView)
                    AddViewButton(resources, button);
            }
        }

        public void InitData(Profile profile, BraveRia.Schema.SD.Controller controller)
        {
            m_dataView.InitData(profile, controller);
        }

        public void Close()
        {
            EventsInstance.Events.ShiftStateSelectionChange.Unregister(ShiftStateSelectionChange);
            EventsInstance.Events.ControlValueChanged.Unregister(ControlValueChanged);
            m_dataView.Close();
        }

        private static Image LoadImage(IGetStreamData resources, string name)
        {
            using (Stream stream = resources.OpenStream(name))
            {
                if (stream == null)
                    throw new ViewFailedException(name + " not found");
                // A copy, since an image read from a stream needs the stream for its lifetime.
                using (Image image = Image.FromStream(stream))
                    return new Bitmap(image);
            }
        }

        /// <summary>
        /// A button and a grouped control are active when not 0, an axis outside its deadzone.
        /// </summary>
        private void AddHighlight(Base control)
        {
            ActiveHighlight highlight = new ActiveHighlight { Type = control.Tag };
            HidAxis axis = control as HidAxis;
            if (axis != null)
            {
                highlight.Hid = axis.Hid;
                highlight.Default = axis.Default;
                highlight.Deadzone = axis.DeadZone;
            }
            else if (control is HidButton)
                highlight.Hid = ((HidButton)control).Hid;
            else
                highlight.Hid = ((HidGroupedControl)control).Hid;
            // Starts from the control's default until the first ControlValueChanged for its Hid
            // arrives.
            highlight.Value = (int)highlight.Default;

            Base graphics = control.FindChild(ActiveGraphics.StaticTag);
            if (graphics != null)
            {
                ActivePos pos = (ActivePos)graphics.FindChild(ActivePos.StaticTag);
                ActiveSize size = (ActiveSize)graphics.FindChild(ActiveSize.StaticTag);
                ActiveFromPos from = (ActiveFromPos)graphics.FindChild(ActiveFromPos.StaticTag);
                // Both rectangles share ActiveSize, so the area cut from the active image at
                // FromPosition is drawn unscaled at UpdatePosition.
                highlight.UpdatePosition = new Rectangle(pos.PosX, pos.PosY, size.Width, size.Height);
                highlight.FromPosition = new Rectangle(from.PosX, from.PosY, size.Width, size.Height);
            }
            m_highlights.Add(highlight);
        }

        /// <summary>
        /// The anchor ("Bottom, Left" and the like) names the corner of the picture it sits in.
        /// </summary>
        private void AddViewButton(IGetStreamData resources, Base node)
        {
            string id = ((Id)node.FindChild(BmpView.Id.StaticTag)).Value;
            Image normal = LoadImage(resources, ((Default)node.FindChild(Default.StaticTag)).Value);
            Over over = node.FindChild(Over.StaticTag) as Over;
            // Without Over or Pressed, the normal image serves for that state.
            Image hover = over == null ? normal : LoadImage(resources, over.Value);
            Pressed pressed = node.FindChild(Pressed.StaticTag) as Pressed;
            Image down = pressed == null ? normal : LoadImage(resources, pressed.Value);
            Anchor anchor = node.FindChild(BmpView.Anchor.StaticTag) as Anchor;

            ChangeViewButton button = new ChangeViewButton();
            button.Image = normal;
            button.Size = normal.Size;
            button.Anchor = anchor == null ? AnchorStyles.Top | AnchorStyles.Left
                : (AnchorStyles)Enum.Parse(typeof(AnchorStyles), anchor.Value, true);
            // Right or Bottom puts the button against that edge of the picture; otherwise it sits
            // at 0. A 32-wide button on a 400-wide picture gets Left 368.
            button.Left = (button.Anchor & AnchorStyles.Right) != 0 ? m_picture.Width - button.Width : 0;
            button.Top = (button.Anchor & AnchorStyles.Bottom) != 0 ? m_picture.Height - button.Height : 0;
            button.MouseEnter += (sender, e) => button.Image = hover;
            button.MouseLeave += (sender, e) => button.Image = normal;
            button.MouseDown += (sender, e) => button.Image = down;
            // Releasing returns to the hover image, since the pointer is still over the button.
            button.MouseUp += (sender, e) => button.Image = hover;
            // id is captured per button, and the editor selects the view whose Id matches.
            button.Click += (sender, e) => EventsInstance.Events.SetViewById.Broadcast(new SetViewByIdArgs(id));
            m_picture.Controls.Add(button);
        }

        private void Picture_Paint(object sender, PaintEventArgs e)
        {
            if (m_staticImage == null)
                return;
            // Drawn at its own size from the top-left, matching the picture size set in
            // Initialize.
            e.Graphics.DrawImage(m_staticImage, new Rectangle(Point.Empty, m_staticImage.Size));
            if (m_activeImage == null)
                return;
            foreach (ActiveHighlight highlight in m_highlights)
            {
                if (highlight.Active)
                    e.Graphics.DrawImage(m_activeImage, highlight.UpdatePosition, highlight.FromPosition, GraphicsUnit.Pixel);
            }
        }

        private void ShiftStateSelectionChange(ShiftStateSelectionChangeArgs args)
        {
            m_dataView.CurrentDisplayedShift = args.ShiftState;
        }

        /// <summary>
        /// Repaints a control's highlight when the new value turns it on or off.
        /// </summary>
        private void ControlValueChanged(HidControlEventArgs args)
        {
            foreach (ActiveHighlight highlight in m_highlights)
            {
                // No break: several highlights may watch the same Hid, and each is updated.
                if (highlight.Hid != args.Id)
                    continue;
                bool wasActive = highlight.Active;
                highlight.Value = args.Value;
                if (highlight.Active != wasActive)
                    m_picture.Invalidate(highlight.UpdatePosition);
            }
        }
    }
}
