/*
 * A Windows Forms control for editing an ordered sequence of commands. The sequence is drawn as a
 * horizontal strip of named items, with a text-style caret in the gaps between them. LoadData
 * copies a CommandCycle into the CycleItem list. Mouse clicks and context-menu actions then select
 * items, insert commands at the caret, or cut, copy, paste and delete, and each change marks the
 * control dirty. SaveData writes the list back. Item rectangles are kept in unscrolled
 * coordinates, and every paint, hit test and invalidation subtracts the attached scrollbar's
 * Value. A worker thread blinks the caret by marshalling onto the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using AldeRiaRes;

using BraveRia;
using BraveRia.Schema.SD;
using AldeRia.Properties;

namespace AldeRia.Impl
{
	internal class CycleCommandControl : UserControl
	{
		public CycleCommandControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			// Set styles
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);

			// m_artist is per instance because OnPaint restarts it with the focus state; the
			// static DrawData uses the shared m_staticartist instead.
			m_artist = new CommandArtist();			
			BuildContextMenu();
		}

		/// <summary>
		/// Key used by copy, paste and the paste-enable check; the data stored under it is a
		/// List&lt;CycleClipboard&gt; of command Guids.
		/// </summary>
		public static string ClipboardDataFormat
		{
			get
			{
				return "AldeRia:CommandCycle:List<CycleClipboard>";
			}
		}

		/// <summary>
		/// Draws a cycle read-only into any rectangle without a control instance, laying items left
		/// to right from rectangle.Left, each measured at the rectangle's height and never shown
		/// selected. For example, widths 40 and 55 with Left=10 give items at 10..50 and 50..105.
		/// </summary>
		public static void DrawData( Graphics graphics, Rectangle rectangle, 
			CommandCycle command, CommandList commands, Brush background, string donothing )
		{
			// Fill in the item background
			graphics.FillRectangle( background, rectangle );

			int xpos = rectangle.Left;
			foreach( Cycle cycle in command )
			{
				string name = CommandArtist.GetCommandName( cycle.Command, commands, donothing );				
				Rectangle itemrect = m_staticartist.MeasureItem( name, rectangle.Height );				
						
				itemrect.Offset( xpos, rectangle.Top );
				xpos += itemrect.Width;
		
				m_staticartist.DrawItem( graphics, name, itemrect, false );
			}
		}

		/// <summary>
		/// Puts the caret after the last item and clears Dirty. Items are built from m_commands and
		/// m_donothing, so set CommandList and DoNothingName before calling this.
		/// </summary>
		public  void LoadData( CommandCycle cmd )
		{
			m_items.Clear();
			foreach( Cycle cycle in cmd )
				m_items.Add( new CycleItem( cycle.Command, m_commands, m_donothing ) );
			
			m_caretindex = m_items.Count;
            m_dirty = false;

            CalculateItemRects();
			Invalidate();
		}

		/// <summary>
		/// Children are gathered into a list first so enumeration of command ends before any Parent
		/// is changed. Items are then added back through CreateCycle in display order. Dirty is not
		/// cleared here.
		/// </summary>
		public void SaveData( CommandCycle command )
		{
			List< Base > remove = new List<Base>();
			foreach( Base bas in command )
				remove.Add( bas );

			foreach( Base bas in remove )
				bas.Parent = null;						

			foreach( CycleItem item in m_items )
				item.CreateCycle( command );
		}

		/// <summary>
		/// The setter neither rebuilds items nor repaints; ShowContextMenu reads this list to offer
		/// one menu entry per CommandAction.
		/// </summary>
		public BraveRia.Schema.SD.CommandList CommandList
		{
			get
			{
				return m_commands;
			}
			set
			{
				m_commands = value;
			}
		}
		public string DoNothingName
		{
			get
			{
				return m_donothing;
			}
			set
			{
				m_donothing = value;
				Invalidate();
			}
		}
        /// <summary>
        /// Set by paste, delete, delete all and every insert; cleared only by LoadData.
        /// </summary>
        public bool Dirty
        {
            get
            {
                return m_dirty;
            }
        }

        /// <summary>
        /// The only source of horizontal scrolling; with no bar attached GetScrollValue returns 0
        /// and SetScrollValue does nothing.
        /// </summary>
        public ScrollBar ScrollBar
		{
			set
			{
				m_scrollbar = value;
				m_scrollbar.ValueChanged += new EventHandler(ScrollbarValueChanged);
			}
		}

		public Brush BackgroundBrush
		{
			get
			{
				return m_background;
			}
			set
			{
				m_background = value;
				Invalidate();
			}
		}

		/// <summary>
		/// The caret thread's loop runs only while Visible and Created are both true.
		/// </summary>
		protected override void OnCreateControl()
		{
			CreateCaretThread();
			base.OnCreateControl();
		}		
		protected override void OnVisibleChanged( EventArgs e )
		{
			base.OnVisibleChanged( e );
			// The blink loop ends while hidden, so it is started again when shown.
			if( Visible && Created && ( m_caretthread == null || !m_caretthread.IsAlive ) )
				CreateCaretThread();
		}
		/// <summary>
		/// Both caret drawing and the artist's RestartDrawing depend on Focused, so focus changes
		/// repaint the whole control.
		/// </summary>
		protected override void OnGotFocus( EventArgs e )
		{
			Invalidate();
			base.OnGotFocus( e );
		}
		protected override void OnLostFocus( EventArgs e )
		{
			Invalidate();
			base.OnLostFocus( e );
		}
		/// <summary>
		/// The caret is drawn only in the blink-on phase, in caret mode (m_inputfocus) and while
		/// focused, inset m_caretwidth pixels from top and bottom.
		/// </summary>
		protected override void OnPaint( PaintEventArgs e )
		{
			Graphics graphics = e.Graphics;
			graphics.FillRectangle( m_background, this.ClientRectangle );

			int scroll = GetScrollValue();

			// Draw the items
			m_artist.RestartDrawing( Focused );
			foreach( CycleItem item in m_items )
			{
				Rectangle itemrect = item.Rectangle;
				itemrect.Offset( -scroll, 0 );

				m_artist.DrawItem( graphics, item.Name, itemrect, item.Selected );
			}

			// Draw the caret
			if( m_caretVisible && m_inputfocus && Focused )
			{
				int caretx = GetCaretX() - scroll;
				graphics.DrawLine( SystemPens.WindowText,
					caretx, m_caretwidth, caretx, ClientRectangle.Bottom - m_caretwidth );				
			}
			
		}
		/// <summary>
		/// Keys only update modifier state for mouse selection; there is no keyboard editing.
		/// </summary>
		protected override void OnKeyDown( KeyEventArgs e )
		{
			m_keystate.OnKeyDown( e );
		}
		protected override void OnKeyUp( KeyEventArgs e )
		{
			m_keystate.OnKeyUp( e );
		}
		/// <summary>
		/// A left click on an item body switches to selection mode and hides the caret, while a
		/// click in a gap clears the selection and moves the caret there. Each changed item and
		/// caret strip is invalidated at its scrolled position.
		/// </summary>
		protected override void OnMouseDown( MouseEventArgs e )
		{
			Focus();

			if( e.Button == MouseButtons.Left )
			{
				bool hititem = false;
				int scroll = GetScrollValue();
				int hittest = HitTest( e.Location, out hititem );
				if( hititem )
				{								
					// Hide old caret
					m_inputfocus = false;
					// A 3-pixel strip from x-1 covers the 1-pixel caret line drawn at x.
					int oldcaretx = GetCaretX() - 1 - scroll;
					this.Invalidate( new Rectangle( oldcaretx, ClientRectangle.Top, 3, ClientRectangle.Height ) );

					// Either control or shift keys must be down, otherwise reset
					if( m_keystate.Control )
					{
						// Select the item
						m_items[ hittest ].Selected = !m_items[ hittest ].Selected;					
	
						// Invalidate that item						
						Rectangle rectangle = m_items[ hittest ].Rectangle;						
						rectangle.Offset( -scroll, 0 );
						this.Invalidate( rectangle );
					}
					else if( m_keystate.Shift )
					{
						int first, last;
						if( GetSelectedItemBounds( out first, out last ) )
						{
							// Widens the existing span to include the click. For example, with
							// 2..3 selected, Shift-clicking 6 selects 2..6 and Shift-clicking 0
							// selects 0..3.
							first = Math.Min( first, hittest );
							last = Math.Max( last, hittest );
							for( int i = first; i <= last; i++ )
							{
								m_items[i].Selected = true;
								Rectangle rectangle = m_items[ i ].Rectangle;						
								rectangle.Offset( -scroll, 0 );
								this.Invalidate( rectangle );
							}
						}
						else
						{							
							m_items[ hittest ].Selected = true;

							Rectangle rectangle = m_items[ hittest ].Rectangle;
							rectangle.Offset( -scroll, 0 );
							this.Invalidate( rectangle );
						}
					}
					else
					{
						foreach( CycleItem item in m_items )
						{
							if( item.Selected )
							{
								Rectangle rectangle = item.Rectangle;
								rectangle.Offset( -scroll, 0 );
								this.Invalidate( rectangle );
							}

							item.Selected = false;
						}

						m_items[ hittest ].Selected = true;

						Rectangle itemrect = m_items[ hittest ].Rectangle;
						itemrect.Offset( -scroll, 0 );
						this.Invalidate( itemrect );												
					}
				}
				else
				{
					foreach( CycleItem item in m_items )
					{
						if( item.Selected )
						{
							Rectangle rectangle = item.Rectangle;
							rectangle.Offset( -scroll, 0 );
							this.Invalidate( rectangle );
						}

						item.Selected = false;
					}

					// Hide old caret
					int oldcaretx = GetCaretX() - 1 - scroll;
					this.Invalidate( new Rectangle( oldcaretx, ClientRectangle.Top, 3, ClientRectangle.Height ) );

					// The caret index changes between the two invalidations so both the old and
					// the new caret positions repaint.
					m_caretindex = hittest;
					m_inputfocus = true;

					Focus();

					int newcaretx = GetCaretX() - 1 - scroll;
					this.Invalidate( new Rectangle( newcaretx, ClientRectangle.Top, 3, ClientRectangle.Height ) );
				}
			}		
			base.OnMouseDown (e);
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Show the context menu
			if( e.Button == MouseButtons.Right )
				ShowContextMenu( e.Location );

			base.OnMouseUp (e);
		}
		/// <summary>
		/// Item heights follow ClientRectangle.Height, so layout is redone. When all content plus
		/// the caret margin fits, the scroll resets to 0.
		/// </summary>
		protected override void OnSizeChanged( EventArgs e )
		{
			base.OnSizeChanged (e);
			int width = CalculateItemRects() + m_caretwidth;

			if( Size.Width > width )
				SetScrollValue( 0 );
		}

		/// <summary>
		/// ShowContextMenu relies on these fixed positions: 0 cut, 1 copy, 2 paste, 4 delete, 5
		/// delete all, 6 select all, 8 no-command, with separators at 3, 7 and 9. Per-command
		/// entries are appended from index 10.
		/// </summary>
		private void BuildContextMenu()
		{
			m_contextmenu.Items.AddRange(
				new ToolStripItem[]
				{
					new ToolStripMenuItem( Resource.Manager.GetString("menu_cut"),
						Icons.Cut.ToBitmap(), new EventHandler( OnMenuCut )),
					new ToolStripMenuItem( Resource.Manager.GetString("menu_copy"),
						Icons.Copy.ToBitmap(), new EventHandler( OnMenuCopy ) ),
					new ToolStripMenuItem( Resource.Manager.GetString("menu_paste"),
						Icons.Paste.ToBitmap(), new EventHandler( OnMenuPaste ) ),					
					new ToolStripSeparator(),
					new ToolStripMenuItem( Resource.Manager.GetString("menu_delete"),
						Icons.Delete.ToBitmap(), new EventHandler( OnMenuDelete ) ),
					new ToolStripMenuItem( Resource.Manager.GetString("menu_deleteall"),
						null, new EventHandler( OnMenuDeleteAll ) ),
					new ToolStripMenuItem( Resource.Manager.GetString("menu_selectall"),
						null, new EventHandler( OnMenuSelectAll ) ),
					new ToolStripSeparator(),
					new ToolStripMenuItem( m_donothing,
						Icons.NoCommand.ToBitmap(), new EventHandler( OnMenuNoCommand )),
					new ToolStripSeparator()
				});
		}
		/// <summary>
		/// Cut, copy and delete need a selection. Paste, no-command and command entries need none,
		/// because they insert at the caret. Command entries from the previous showing are removed
		/// before one entry per CommandAction is added, tagged with its Guid.
		/// </summary>
		private void ShowContextMenu( Point pt )
		{
			bool hitsel = false;
			foreach( CycleItem item in m_items )
			{
				if( item.Selected )
				{
					hitsel = true;
					break;
				}
			}

			bool clipboard =
				Clipboard.ContainsData( ClipboardDataFormat );
						
			m_contextmenu.Items[0].Enabled = hitsel;
			m_contextmenu.Items[1].Enabled = hitsel;
			m_contextmenu.Items[2].Enabled = !hitsel && clipboard;
			m_contextmenu.Items[4].Enabled = hitsel;
			m_contextmenu.Items[5].Enabled = m_items.Count > 0;
			m_contextmenu.Items[6].Enabled = m_items.Count > 0;
			m_contextmenu.Items[8].Enabled = !hitsel;
			m_contextmenu.Items[8].Text = m_donothing;

			while( m_contextmenu.Items.Count > 10 )
				m_contextmenu.Items.RemoveAt( 10 );

			if( m_commands != null )
			{	
				foreach( Base bas in m_commands )
				{
					CommandAction action = bas as CommandAction;
					if( action != null )
					{
						ToolStripMenuItem menuitem =
							new ToolStripMenuItem();
						menuitem.Text = action.Name;
						menuitem.Tag = action.Guid;
						menuitem.Click += new EventHandler( OnMenuCommand );
						menuitem.Enabled = !hitsel;
						m_contextmenu.Items.Add( menuitem );
					}
				}
			}

			m_contextmenu.Show( this, pt, ToolStripDropDownDirection.Default );			
		}

		private void OnMenuCut( object o, EventArgs args )
		{
			OnMenuCopy( o, args );
			OnMenuDelete( o, args );
		}
		/// <summary>
		/// Copies the Guids of selected items in list order; with nothing selected an empty list is
		/// stored.
		/// </summary>
		private void OnMenuCopy( object o, EventArgs args )
		{
			List< CycleClipboard > clipboard = new List<CycleClipboard>();
			foreach( CycleItem item in m_items)
				if( item.Selected )
					clipboard.Add( new CycleClipboard( item.Cycle.Command ) );

			Clipboard.SetData( ClipboardDataFormat, clipboard );
		}
		/// <summary>
		/// Dirty is set even when nothing is pasted. Each insert advances the caret, so order is
		/// kept: caret 1 with [A,B] gives X, A, B and caret 3.
		/// </summary>
		private void OnMenuPaste( object o, EventArgs args )
		{
            m_dirty = true;
            if ( Clipboard.GetDataObject().GetDataPresent(ClipboardDataFormat) )
            {            
                List< CycleClipboard > clipboard =
                    Clipboard.GetDataObject().GetData( ClipboardDataFormat ) as List< CycleClipboard >;

                if( clipboard != null )
				{
					foreach( CycleClipboard item in clipboard )
						InsertCycle( item.Command );

					Invalidate();
				}
            }
		}
		/// <summary>
		/// The caret is only clamped to the new count and not shifted for removed items before it.
		/// For example, 5 items with caret 5, after deleting 2, give caret 3.
		/// </summary>
		private void OnMenuDelete( object o, EventArgs args )
		{
            m_dirty = true;
            List< CycleItem > items = new List<CycleItem>();
			foreach( CycleItem item in m_items )
			{
				if( !item.Selected )
					items.Add( item );
			}
			m_items = items;

			if( m_caretindex > m_items.Count )
				m_caretindex = m_items.Count;

			CalculateItemRects();
			EnsureCaretScrolled();			
			Invalidate();
		}
		private void OnMenuDeleteAll( object o, EventArgs args )
		{
            m_dirty = true;
            m_items = new List<CycleItem>();
			m_caretindex = 0;		

			CalculateItemRects();
			SetScrollValue( 0 );
			Invalidate();
		}
		/// <summary>
		/// Turning off m_inputfocus hides the caret while everything is shown selected.
		/// </summary>
		private void OnMenuSelectAll( object o, EventArgs args )
		{
			foreach( CycleItem item in m_items )
				item.Selected = true;

			m_inputfocus = false;
			Invalidate();
		}
		/// <summary>
		/// Guid.Empty is the entry shown with the DoNothingName text.
		/// </summary>
		private void OnMenuNoCommand( object o, EventArgs args )
		{
            InsertCycle( Guid.Empty );
			Invalidate();
		}
		private void OnMenuCommand( object o, EventArgs args )
		{
			ToolStripMenuItem item = o as ToolStripMenuItem;
			if( item != null )
			{
				// Tag holds the CommandAction Guid stored by ShowContextMenu.
				Guid guid = ( Guid ) item.Tag;
				InsertCycle( guid );		
				Invalidate();
			}
		}

		/// <summary>
		/// The caret ends up right of the new item. The returned rectangle is in unscrolled
		/// coordinates.
		/// </summary>
		private Rectangle InsertCycle( Guid command )
		{
            m_dirty = true;
            CycleItem item = new CycleItem( command, m_commands, m_donothing );
			m_items.Insert( m_caretindex, item );
			m_caretindex ++;

			CalculateItemRects();	
			
			EnsureCaretScrolled();

			return item.Rectangle;
		}
		/// <summary>
		/// Caret within the first client width scrolls to 0. Caret left of the view scrolls to
		/// caret minus m_caretwidth. Caret right of the view leaves it m_caretwidth from the right
		/// edge: width 200 and caret 350 give scroll 154, showing the caret at x 196.
		/// </summary>
		private void EnsureCaretScrolled()
		{
			// Ensure the caret is scrolled into view
			int caret = GetCaretX();
			if( caret < ClientRectangle.Width )
			{
				SetScrollValue( 0 );
				return;
			}

			if( caret < GetScrollValue() )
			{
				SetScrollValue( Math.Max(0,caret - m_caretwidth ) );
				return;
			}

			if( caret > GetScrollValue() + ClientRectangle.Width )
			{
				SetScrollValue( caret - ClientRectangle.Width + m_caretwidth );
			}
		}

		/// <summary>
		/// Lays out items from x 0 at the control's height and returns the total width. The
		/// scrollbar Maximum gets an extra m_caretwidth so the caret after the last item can be
		/// scrolled into view.
		/// </summary>
		private int CalculateItemRects()
		{
			int width = 0;
			foreach( CycleItem item in m_items )
			{
				Rectangle itemrect = m_artist.MeasureItem( item.Name, ClientRectangle.Height );							
				itemrect.Offset( width, 0 );
				item.Rectangle = itemrect;			

				width += itemrect.Width;
			}

			if( m_scrollbar != null )
			{
				m_scrollbar.LargeChange = m_scrollbar.Size.Width;
				m_scrollbar.SmallChange = 1;
				m_scrollbar.Maximum = width + m_caretwidth;
			}

			return width;
		}
		/// <summary>
		/// An m_caretwidth band at each item edge counts as a gap. For example, an item at index 2
		/// spanning 100..160 returns 2 at x 102 (before it), 3 at x 158 (after it), and 2 with
		/// hititem true at x 130. Points beyond all items return Count.
		/// </summary>
		private int HitTest( Point pt, out bool hititem )
		{
			hititem = false;

			int index = 0;
			int scroll = GetScrollValue();
			foreach( CycleItem item in m_items )
			{
				Rectangle rect = item.Rectangle;
				rect.Offset( -scroll, 0 );

				if( rect.Contains( pt ) )
				{
					Rectangle leftrect =
						new Rectangle( rect.Left, rect.Top, m_caretwidth, rect.Height );

					Rectangle rightrect =
						new Rectangle( rect.Right - m_caretwidth, rect.Top, m_caretwidth, rect.Height );

					if( leftrect.Contains( pt ) )
					{							
						hititem = false;
						
						// Insert before this one
						return index; 
					}

					if( rightrect.Contains( pt ) )
					{
						hititem = false;
						// Insert after this one
						return index + 1;
					}

					hititem = true;
					// Hit a command
					return index;
				}

				index ++;
			}

			// At the end
			return index;
		}
		/// <summary>
		/// With nothing selected this returns false and both outputs are 0.
		/// </summary>
		private bool GetSelectedItemBounds( out int first, out int last )
		{
			first = last = 0;
			bool valid = false;

			int index = 0;
			foreach( CycleItem item in m_items )
			{
				if( item.Selected )
				{
					if( !valid )
					{
						valid = true;
						first = index;
					}

					last = index;
				}
				index ++;
			}		

			return valid;
		}

		/// <summary>
		/// Each call starts a new thread; the blink loop ends when the control is hidden, so
		/// OnVisibleChanged calls this again.
		/// </summary>
		private void CreateCaretThread()
		{
			m_caretthread = new Thread( new ThreadStart( CaretThreadProc ) );
			m_caretthread.Start();
		}
		/// <summary>
		/// Every 350 ms in caret mode, this flips m_caretVisible on the UI thread and invalidates
		/// an m_caretwidth strip centred on the caret. An InvalidOperationException from
		/// BeginInvoke ends the loop.
		/// </summary>
		private void CaretThreadProc()
		{
			while( Visible && Created )
			{
				if( m_inputfocus )
				{
					try
					{
						BeginInvoke( (MethodInvoker) delegate
						{
							m_caretVisible = !m_caretVisible;

							int scroll = GetScrollValue();
							int pos = GetCaretX() - scroll;

							Rectangle invalid = new Rectangle( pos - m_caretwidth / 2, 0, 
								m_caretwidth, ClientRectangle.Height );

							Invalidate( invalid );
						} );
					}
					catch( InvalidOperationException )
					{
						break;
					}
				}

				Thread.Sleep( 350 );
			}
		}

		/// <summary>
		/// Sums widths of items before m_caretindex. For example, widths 40, 55 and 30 with caret 2
		/// give 95; caret 3, which equals Count, gives 125.
		/// </summary>
		private int GetCaretX()
		{
			int width = 0;

			int index = 0;
			foreach( CycleItem item in m_items )
			{
				if( index == m_caretindex )
					return width;

				width += item.Rectangle.Width;
				index ++;
			}

			return width;
		}

		public void ScrollbarValueChanged( object o, EventArgs args )
		{
			Invalidate( ClientRectangle );
		}

		private int GetScrollValue()
		{
			if( m_scrollbar == null )
				return 0;

			return m_scrollbar.Value;
		}
		private void SetScrollValue( int val )
		{
			if( m_scrollbar != null )
				m_scrollbar.Value = val;
		}

		/// <summary>
		/// The designer container also owns m_contextmenu, so disposing it disposes the menu.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.m_contextmenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.SuspendLayout();
			// 
			// m_contextmenu
			// 
			this.m_contextmenu.Name = "m_contextmenu";
			this.m_contextmenu.Size = new System.Drawing.Size(153, 26);
			// 
			// CycleCommandControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "CycleCommandControl";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Shared by every DrawData call, across all instances.
		/// </summary>
		private static CommandArtist m_staticartist = new CommandArtist();

		private List< CycleItem > m_items = new List<CycleItem>();
		private BraveRia.Schema.SD.CommandList m_commands = BraveRia.Schema.SD.CommandList.CreateNode( null );
		private CommandArtist m_artist;
		/// <summary>
		/// Label for Guid.Empty entries, used in items and the no-command menu entry.
		/// </summary>
		private string m_donothing = "< Do Nothing >";
		
        private bool m_dirty;

		// Caret variables
		private Thread m_caretthread;
		/// <summary>
		/// Blink phase, flipped by the caret thread.
		/// </summary>
		private bool m_caretVisible = false;		
		/// <summary>
		/// True in caret mode, false while item selection is active.
		/// </summary>
		private bool m_inputfocus = true;
		/// <summary>
		/// Gap index from 0 (before the first item) to Count (after the last).
		/// </summary>
		private int m_caretindex = 0;
		/// <summary>
		/// Pixel width used as the caret inset, the edge band for gap hits, and the scroll margin.
		/// </summary>
		private int m_caretwidth = 4;

		private ScrollBar m_scrollbar;
		/// <summary>
		/// Holds the Control and Shift state from key events, which decides how a click selects.
		/// </summary>
		private ModifierKeyState m_keystate = new ModifierKeyState();		
		private Brush m_background = SystemBrushes.Window;
		
		private System.ComponentModel.IContainer components;
		private ContextMenuStrip m_contextmenu;
	}
}
