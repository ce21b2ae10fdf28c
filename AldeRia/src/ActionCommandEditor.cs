namespace AldeRia
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;

  using Pr0fileEditorForms;
  using Zalvazo.ProfileControl;
  using AldeRia.Impl;
  using AldeRia.Utils;
  using BraveRia.Schema.SD;
  using BraveRia;

  /// <summary>
  /// A complete macro/command editor.
  /// </summary>
  public partial class ActionCommandEditor : UserControl
  {
    /// <summary>
    /// Construct.
    /// </summary>
    public ActionCommandEditor()
    {
      this.InitializeComponent();
      
      m_block.CellHeight = m_cellHeight;
      m_block.ScrollBar = m_scroll;
      m_block.RecordMouse = false;

      m_ok.Image = AldeRia.Properties.Icons.Ok.ToBitmap();
      m_cancel.Image = AldeRia.Properties.Icons.Cancel.ToBitmap();
      m_record.Image = AldeRia.Properties.Icons.Record.ToBitmap();

      // The designer height of the name box is used until NameHeight is set.
      m_name_height = m_name.Height;

      new ToolTip().SetToolTip(m_ok, Localize.OK);
      new ToolTip().SetToolTip(m_record, Localize.MouseRecord);
      new ToolTip().SetToolTip(m_cancel, Localize.Cancel);
    }

    /// <summary>
    /// Called when the editor is to be closed.
    /// </summary>
    public event EventHandler<InplaceEditFinishedEventArgs> InplaceFinished;

    /// <summary>
    /// Editor rectangle (location and size).
    /// </summary>
    public Rectangle EditRectangle
    {
      get
      {
        // An unset or empty rectangle falls back to the control's current bounds.
        return m_editRect == Rectangle.Empty ?
          new Rectangle(this.Location, this.Size) : m_editRect;
      }
      set
      {
        m_editRect = value;
      }
    }

    /// <summary>
    /// Command currently being edited.
    /// </summary>
    public CommandAction Command
    {
      get
      {
        // Reading the command writes the current edits back into it first, so every get replaces
        // the command's children with the edited block and renames it.
        this.SaveCommand();

        return m_cmd; 
      }
      set
      {
        m_cmd = value;

        this.LoadCommand();
      }
    }

    /// <summary>
    /// Returns true if the command/macro has been modified.
    /// </summary>
    public bool Dirty
    {
      // Name edits and block edits count separately, so either one marks the command as modified.
      get { return m_dirty || m_block.Dirty; }
    }

    /// <summary>
    /// True to show the name label.
    /// </summary>
    public bool ShowName
    {
      get { return m_name_visible; }
      set
      {
        m_name_visible = value;

        this.ResizeChildControls();
      }
    }

    /// <summary>
    /// Height of the name editor item.
    /// </summary>
    public int NameHeight
    {
      get { return m_name_height; }
      set
      {
        m_name_height = value;

        this.ResizeChildControls();
      }
    }

    /// <summary>
    /// True to set the keyboard focus on the name editor.
    /// </summary>
    public bool NameFocus
    {
      get { return m_name.Focused; }
      set
      {
        if (value)
        {
          m_name.Focus();
        }
        else
        {
          // Clearing name focus moves the focus to the block editor instead.
          m_block.Focus();
        }
      }
    }

    /// <summary>
    /// Gets/sets the name padding, i.e. the amount of space reserved around the
    /// name's edit control.
    /// </summary>
    public Padding NamePadding
    {
      get { return m_name_padding; }
      set
      {
        m_name_padding = value;

        this.ResizeChildControls();
      }
    }

    /// <summary>
    /// True to show OK/Cancel/Record buttons.
    /// </summary>
    public bool ShowButtons
    {
      get { return m_btns_visible; }
      // This does not lay out again. The change shows only on the next resize, parent change, or
      // name or padding change.
      set { m_btns_visible = value; }
    }

    /// <summary>
    /// Background brush for the command action.
    /// </summary>
    public Brush BackgroundBrush
    {
      get { return m_block.BackgroundBrush; }
      set { m_block.BackgroundBrush = value; }
    }

    /// <summary>
    /// The height of each cell.
    /// </summary>
    public int CellHeight
    {
      get { return m_cellHeight; }
      set 
      {
        m_cellHeight = value;

        // m_block is null only until InitializeComponent has run.
        if (m_block != null)
        {
          m_block.CellHeight = value;
        }
      }
    }

    /// <summary>
    /// Retrieve the data block being edited.
    /// </summary>
    internal ActionBlock Block
    {
      get { return m_block.Block; }
      set { m_block.Block = value; }
    }

    /// <summary>
    /// True for macro mode.
    /// </summary>
    internal bool MacroMode
    {
      set { m_block.MacroMode = value; }
    }

    /// <summary>
    /// True to enabled "record mouse" mode.
    /// </summary>
    internal bool RecordMouse
    {
      set { m_block.RecordMouse = value; }
    }

    /// <summary>
    /// True to show time units.
    /// </summary>
    internal bool ShowTime
    {
      set { m_block.ShowTime = value; }
    }

    /// <summary>
    /// Draw the content of the specified command onto a drawing context.
    /// </summary>
    /// <param name="graphics">Drawing context.</param>
    /// <param name="rectangle">Drawing rectangle.</param>
    /// <param name="cellHeight">Height of each cell (0 for autodetection).</param>
    /// <param name="command">Command.</param>
    /// <param name="background">Background brush.</param>
    public static void DrawData(
      Graphics graphics, Rectangle rectangle, int cellHeight, Base command, 
      Brush background)
    {
      if (graphics == null)
      {
        throw new ArgumentNullException("graphics");
      }

      if (command == null)
      {
        throw new ArgumentNullException("command");
      }

      // A missing brush falls back to the window colour instead of failing.
      if (background == null)
      {
        background = SystemBrushes.Window;
      }

      // Null checks come first, so a null command gets ArgumentNullException and any other
      // non-CommandAction command gets ArgumentException.
      if (!(command is CommandAction))
      {
        throw new ArgumentException(null, "command");
      }

      // Only the first Action block is drawn. A command without one draws nothing.
      foreach (Base child in command)
      {
        ActionBlock blk = child as ActionBlock;

        if (blk != null && blk.BlockType == ActionBlock.EnumBlockType.BlockMake)
        {
          ActionBlockControl.DrawData(
            graphics, rectangle, cellHeight, blk, background, 
            CommandOperations.IsSimpleCommand(command as CommandAction));

          return;
        }
      }
    }

    /// <summary>
    /// Requests the initial selection in the block editor.
    /// </summary>
    public void SetInitialSelection()
    {
      m_block.InitialSelection = true;
    }

    /// <summary>
    /// Retrieves the prefered size of the complete command/macro editor.
    /// </summary>
    /// <param name="proposedSize">
    /// Total size available, passed on to the block editor.
    /// </param>
    /// <returns>Size necessary to display the edit control.</returns>
    public override Size GetPreferredSize(Size proposedSize)
    {
      Size s = m_block.GetPreferredSize(proposedSize);

      if (m_name_visible)
      {
        // Only the name height and scroll bar height are added. The button column's width is not
        // included.
        return new Size(s.Width, s.Height + m_name_height + m_scroll.Height);
      }

      return new Size(s.Width, s.Height + m_scroll.Height);
    }

    /// <summary>
    /// Resize the child controls.
    /// </summary>
    /// <param name="e">Event arguments.</param>
    protected override void OnParentChanged(EventArgs e)
    {
      base.OnParentChanged(e);

      this.ResizeChildControls();
    }

    /// <summary>
    /// Resize the child controls.
    /// </summary>
    /// <param name="e">Event arguments.</param>
    protected override void OnSizeChanged(EventArgs e)
    {
      // Layout runs before the base call, which raises SizeChanged, so handlers see the children
      // already in place.
      this.ResizeChildControls();
      base.OnSizeChanged(e);
    }

    /// <summary>
    /// Handle OK button click event.
    /// </summary>
    /// <param name="sender">Event source.</param>
    /// <param name="e">Event arguments.</param>
    private void OnOkClicked(object sender, EventArgs e)
    {
      if (InplaceFinished != null)
      {
        // True reports OK. The Cancel handler passes false.
        InplaceFinished(this, new InplaceEditFinishedEventArgs(true));
      }
    }

    /// <summary>
    /// Handle Cancel button click event.
    /// </summary>
    /// <param name="sender">Event source.</param>
    /// <param name="e">Event arguments.</param>
    private void OnCancelClicked(object sender, EventArgs e)
    {
      if (InplaceFinished != null)
      {
        InplaceFinished(this, new InplaceEditFinishedEventArgs(false));
      }
    }

    /// <summary>
    /// Handle Record button check change.
    /// </summary>
    /// <param name="sender">Event source.</param>
    /// <param name="e">Event arguments.</param>
    private void OnRecordChanged(object sender, EventArgs e)
    {
      m_block.RecordMouse = m_record.Checked;
    }

    /// <summary>
    /// Handle name change.
    /// </summary>
    /// <param name="sender">Event source.</param>
    /// <param name="e">Event arguments.</param>
    private void OnNameChanged(object sender, EventArgs e)
    {
      m_dirty = true;
    }

    /// <summary>
    /// Resize child control window and positions.
    /// </summary>
    private void ResizeChildControls()
    {
      m_name.Visible = m_name_visible;
      m_ok.Visible = m_btns_visible;
      m_cancel.Visible = m_btns_visible;
      m_record.Visible = m_btns_visible;

      int bottom = 0;

      // A zero cell height puts the block at the top, below the name when it shows. Otherwise the
      // block starts one cell above the bottom of the client area.
      if (this.CellHeight != 0)
      {
        bottom = this.ClientRectangle.Bottom - this.CellHeight;
      }
      else if (m_name_visible)
      {
        bottom += m_name_height;
      }

      // Three square buttons share the height below the block top. With height 107, cell height 0
      // and a visible 20-pixel name, the top is 20, each button is (107 - 20) / 3 = 29 pixels, and
      // the block is 471 - 29 = 442 wide. Integer division drops any leftover pixels.
      int btnSize = (this.Size.Height - bottom) / 3;

      int width = this.Size.Width;

      if (m_btns_visible)
      {
        width -= btnSize;
      }

      // The name keeps its current Top. Padding sets only its left offset and shrinks its size,
      // and it spans the full width, not the reduced width.
      m_name.Location = new Point(m_name_padding.Left, m_name.Top);
      m_name.Size = new Size(this.Size.Width - m_name_padding.Horizontal, m_name_height - m_name_padding.Vertical);

      m_block.Location = new Point(0, bottom);
      // The scroll bar's height is taken off the bottom of the block. For the example above this
      // gives 107 - 20 - 17 = 70.
      m_block.Size = new Size(width, this.Size.Height - bottom - m_scroll.Size.Height);

      m_ok.Location = new Point(width, bottom);
      m_ok.Size = new Size(btnSize, btnSize);

      m_cancel.Location = new Point(width, bottom + btnSize);
      m_cancel.Size = new Size(btnSize, btnSize);

      m_record.Location = new Point(width, bottom + btnSize + btnSize);
      m_record.Size = new Size(btnSize, btnSize);

      m_scroll.Location = new Point(0, this.Size.Height - m_scroll.Size.Height);
      m_scroll.Size = new Size(width, m_scroll.Size.Height);
    }

    /// <summary>
    /// Load the current command.
    /// </summary>
    private void LoadCommand()
    {
      // Only the first child block of type Action is loaded. If there is none, the block editor
      // keeps the block it had before.
      m_name.Text = m_cmd.Name;
      m_dirty = false;

      m_block.SimpleMode = true;

      foreach (Base child in m_cmd)
      {
        ActionBlock blk = child as ActionBlock;

        if (blk != null && blk.BlockType == ActionBlock.EnumBlockType.BlockMake)
        {
          m_block.InitialSelection = true;
          m_block.Block = blk;
          return;
        }
      }
    }

    /// <summary>
    /// Save the current command.
    /// </summary>
    private void SaveCommand()
    {
      // The children are copied out before being detached, so that clearing Parent, which can
      // change the command's own child list, never happens while that list is being enumerated.
      List<Base> children = new List<Base>();

      foreach (Base child in m_cmd)
      {
        children.Add(child);
      }

      foreach (Base child in children)
      {
        // Every child is detached, whatever its block type; only the edited block is attached
        // again below, so it is the only child left.
        child.Parent = null;
      }

      m_cmd.Name = m_name.Text;
      m_block.Block.Parent = m_cmd;

      CommandOperations.SimplifyBlock(m_cmd);

      m_cmd.DownSaveFlag(true);
    }

    /// <summary>Clean up any resources being used.</summary>
    /// <param name="disposing">
    ///   true if managed resources should be disposed; otherwise, false.
    /// </param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region variables

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Dirty flag.
    /// </summary>
    private bool m_dirty;

    /// <summary>
    /// Command to be edited.
    /// </summary>
    private CommandAction m_cmd = CommandAction.CreateNode(null);

    /// <summary>
    /// Name padding.
    /// </summary>
    private Padding m_name_padding;

    /// <summary>
    /// Name height.
    /// </summary>
    private int m_name_height;

    /// <summary>
    /// Name visibility.
    /// </summary>
    private bool m_name_visible;

    /// <summary>
    /// Button visibility.
    /// </summary>
    private bool m_btns_visible = true;

    /// <summary>
    /// Cell height.
    /// </summary>
    private int m_cellHeight;

    /// <summary>
    /// Editor rectangle.
    /// </summary>
    private Rectangle m_editRect = Rectangle.Empty;

    #endregion
  }
}
