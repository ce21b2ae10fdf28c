/*
 * Draws the button combos of a selection set as rows of raised labels, and pops a check menu that
 * edits which buttons a combo holds. DrawData and ShowMenu check their arguments, then pick the
 * target combo by counting only the ButtonCombo children of the selection. Drawing turns each
 * ButtonHid value into a name by searching the control list tree depth first. The menu lists every
 * ControlButton in that tree and toggles hids in the combo. It then re-sorts the combo into
 * control list order, raises save flags and calls the callback. Margin and Paints are static, so
 * changing them affects every later drawing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Zalvazo.Menu;

using BraveRia;
using BraveRia.Schema.SD;
using BrilaDex;
using AldeRia.Utils;


namespace AldeRia
{
    /// <summary>
    /// Static class used to draw and pop menu for SelectionList hardware controls
    /// </summary>
	public static class SelectionSetEditor
	{
        /// <summary>
        /// Pixel inset used for each bevel layer and for the bevel depth of a drawn button.
        /// </summary>
        static int m_margin = 4;

        static StringFormat m_fmt = new StringFormat();

        /// <summary>
        /// Shared colours for all drawing. Assigning Paints changes how every later DrawData call
        /// looks.
        /// </summary>
        static PaintBox m_paints = new PaintBox(Color.Blue, Color.LightBlue, Color.DarkBlue, Color.White);

		public static int Margin
		{
			get { return m_margin; }
			set { m_margin = value; }
		}

        public static PaintBox Paints
        {
            get { return m_paints; }
            set { m_paints = value; }
        }

		/// <summary>
		/// The same StringFormat instance is returned every time, so centred alignment is set again
		/// on each read in case a caller changed it.
		/// </summary>
		public static StringFormat Format
		{
			get
			{
				m_fmt.Alignment = StringAlignment.Center;
				m_fmt.LineAlignment = StringAlignment.Center;
				return m_fmt;
			}
		}


        /// <summary>
        /// Paints a SelectionSet object using the current Paints
        /// </summary>
        /// <param name="graphics">Graphics in UI context</param>
        /// <param name="rectangle">Paint area</param>
        /// <param name="selection">SelectionSet to paint</param>
        /// <param name="controls">Controls collection to find human readable name</param>
        /// <param name="background">Background brush (If null then SystemBrushes.Window will be used)</param>
        public static void DrawData(Graphics graphics, Rectangle rectangle, BraveRia.Base selection, BraveRia.Base controls, Brush background)
		{
            if (graphics == null)
            {
                throw new ArgumentNullException("graphics");
            }
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }
            if (controls == null)
            {
                throw new ArgumentNullException("controls");
            }
            if ((selection is SelectionSet) == false)
            {
                throw new ArgumentException(null, "selection");
            }
            if ((controls is ControlList) == false)
            {
                throw new ArgumentException(null, "controls");
            }
            // The short overload always draws the first combo, index 0.
            DrawData(graphics, rectangle, selection, controls, background, 0);
        }

		public static void DrawData(Graphics graphics, Rectangle rectangle, BraveRia.Base selection, BraveRia.Base controls, Brush background, int combonumber)
		{
            if (graphics == null)
            {
                throw new ArgumentNullException("graphics");
            }
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }
            if (controls == null)
            {
                throw new ArgumentNullException("controls");
            }
            if ((selection is SelectionSet) == false)
            {
                throw new ArgumentException(null, "selection");
            }
            if ((controls is ControlList) == false)
            {
                throw new ArgumentException(null, "controls");
            }

            if(background == null)
            {
                background = SystemBrushes.Window;
            }

            // The caller's clip is saved so that drawing stays inside the rectangle and the
            // original clip can be restored at the end.
            Region r = graphics.Clip;
	        graphics.SetClip( rectangle );
			graphics.FillRectangle(background, rectangle);
            // Only ButtonCombo children count toward combonumber, and other node types are skipped
            // without decrementing it. For example, combonumber 1 passes over the first combo and
            // draws the second. If there are too few combos, only the background is filled.
            foreach (BraveRia.Base sscript in selection)
            {
                BraveRia.Schema.SD.ButtonCombo combo = sscript as BraveRia.Schema.SD.ButtonCombo;
                if (combo != null)
                {
                    if (combonumber == 0)
                    {
                        // Holds the x offset of the next button relative to the rectangle's left
                        // edge. Each DrawButton call returns the advanced offset.
                        int left = 0;
                        foreach (BraveRia.Base button in combo)
                        {
                            BraveRia.Schema.SD.ButtonHid bhid = button as BraveRia.Schema.SD.ButtonHid;
                            if (bhid != null)
                            {
                                String name = GetButtonName(controls, bhid.Value);
                                left = DrawButton(graphics, rectangle, left, name);
                            }
                        }
                        // Only the selected combo is drawn, so the loop stops once it is done.
                        break;
                    }
                    else
                    {
                        combonumber--;
                    }
                }
            }
	        graphics.SetClip( r, CombineMode.Replace);
        }
        

        /// <summary>
        /// Pops a list of all possible buttons which may be added to the first button combo of a selection set
        /// </summary>
        /// <param name="location">Screen location of pop menu</param>
        /// <param name="selection">SelectionSet whose button combo is edited (cannot be null)</param>
        /// <param name="controls">Control list containing all buttons for this product</param>
        /// <param name="callback">Called when the button combo has changed (cannot be null)</param>
        public static void ShowMenu(Point location, BraveRia.Base selection, BraveRia.Base controls, EventHandler callback)
        {
            if(selection == null)
            {
                throw new ArgumentNullException("selection");
            }
            if (controls == null)
            {
                throw new ArgumentNullException("controls");
            }
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }
            if ((selection is SelectionSet) == false)
            {
                throw new ArgumentException(null, "selection");
            }
            if ((controls is ControlList) == false)
            {
                throw new ArgumentException(null, "controls");
            }
            ShowMenu(location, selection, controls, callback, 0);
        }
        public static void ShowMenu(Point location, BraveRia.Base selection, BraveRia.Base controls, EventHandler callback, int combonumber)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }
            if (controls == null)
            {
                throw new ArgumentNullException("controls");
            }
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }
            if ((selection is SelectionSet) == false)
            {
                throw new ArgumentException(null, "selection");
            }
            if ((controls is ControlList) == false)
            {
                throw new ArgumentException(null, "controls");
            }
            // If no combo exists at the requested index, a new one is created under the selection
            // and edited instead. For example, asking for index 2 when there is one combo creates
            // one new combo, not three.
            bool found = false;
            foreach (BraveRia.Base sscript in selection)
            {
                BraveRia.Schema.SD.ButtonCombo combo = sscript as BraveRia.Schema.SD.ButtonCombo;
                if (combo != null)
                {
                    if (combonumber == 0)
                    {
                        ButtonComboMenu menu = new ButtonComboMenu(callback, combo, controls);
                        menu.Show(location);
                        found = true;
                        break;
                    }
                    else
                    {
                        combonumber--;
                    }
                }
            }
            if (found == false)
            {
                BraveRia.Schema.SD.ButtonCombo combo = BraveRia.Schema.SD.ButtonCombo.CreateNode(selection);
                ButtonComboMenu menu = new ButtonComboMenu(callback, combo, controls);
                menu.Show(location);
            }
	    }

        /// <summary>
        /// Searches depth first: any node that is not a ControlButton is searched recursively. The
        /// first button whose Hid matches gives the name, and null is returned when nothing
        /// matches.
        /// </summary>
        private static String GetButtonName(BraveRia.Base node, uint hid)
	    {
            foreach ( BraveRia.Base n in node )
            {
                BraveRia.Schema.SD.ControlButton button = n as BraveRia.Schema.SD.ControlButton;
                if (button == null)
                {
                    String name = GetButtonName(n, hid);
                    if(name != null)
                    {
                        return name;
                    }
                }
                else
                {
                    if(button.Hid == hid)
                    {
                        return button.Name;
                    }
                }
            }
            return null;
		}

		/// <summary>
		/// Each button takes the measured text width plus 8 × Margin. For example, 40 px of text
		/// with Margin 4 gives a 72 px slot. Successive insets of Margin give a 64 px bevel, a 56
		/// px face and a 48 px text box. The returned left + width places the next button straight
		/// after this slot.
		/// </summary>
		private static int DrawButton( Graphics graphics, Rectangle rectangle, int left, String name )
		{
			Size size = TextRenderer.MeasureText( name, SystemFonts.DefaultFont );

			int width = size.Width + (8 * Margin);
			int height = rectangle.Height;

			Rectangle actual = new Rectangle( rectangle.Left + left, rectangle.Top, width, height ); 
			actual.Inflate( -Margin, -Margin );
			actual.Height--;	//deal with catching the top and left,rather than the bottom and right

			// The highlight polygon covers the top and left bevel strip between the outer
			// rectangle and the rectangle inset by Margin. The shadow polygon below covers the
			// bottom and right strip, which gives a raised look.
			Point [] highlight = new Point [] {
				new Point( actual.Left, actual.Top ),
				new Point( actual.Right, actual.Top),
				new Point( actual.Right - Margin, actual.Top + Margin ),
				new Point( actual.Left + Margin, actual.Top + Margin ),
				new Point( actual.Left + Margin, actual.Bottom - Margin ),
				new Point( actual.Left, actual.Bottom )
			};
   
      
			Point [] shadow = new Point [] {
				new Point( actual.Left, actual.Bottom ),
				new Point( actual.Left + Margin, actual.Bottom - Margin ),
				new Point( actual.Right - Margin, actual.Bottom - Margin ),
				new Point( actual.Right - Margin, actual.Top + Margin ),
				new Point( actual.Right, actual.Top ),
				new Point( actual.Right, actual.Bottom )
			};

			graphics.FillPolygon( Paints.Highlight.Brush, highlight ); 
			graphics.FillPolygon( Paints.Shadow.Brush, shadow ); 
			graphics.DrawRectangle( Paints.Shadow.Pen, actual ); 

			actual.Inflate( -Margin, -Margin );
			graphics.FillRectangle( Paints.Normal.Brush, actual );
			graphics.DrawRectangle(Paints.Shadow.Pen, actual );

			actual.Inflate( -Margin, -Margin );
			graphics.DrawString( name, SystemFonts.DefaultFont, Paints.Text.Brush, actual, Format);

			return left + width;
		}


        /// <summary>
        /// Check menu for one combo. Each item's Tag carries a button hid, and a click toggles that
        /// hid in the combo.
        /// </summary>
        private class ButtonComboMenu : ColouredMenuStrip
        {
            EventHandler m_callback;
            BraveRia.Base m_combo;
            BraveRia.Base m_controls;

            public ButtonComboMenu(EventHandler callback, BraveRia.Base combo, BraveRia.Base controls) : base()
            {
                m_callback = callback;
                m_combo = combo;
                m_controls = controls;

				// The "no buttons" item is checked when the combo holds no ButtonHid, and clicking
				// it clears the combo.
				ToolStripMenuItem noMenu = new ToolStripMenuItem();
                noMenu.Text = AldeRiaRes.Resource.Manager.GetString("menu_nobuttons");
                noMenu.Click += new EventHandler(OnNoButtons);
				noMenu.Checked = EmptySelection();
				this.Items.Add(noMenu);

				ToolStripSeparator temp = new ToolStripSeparator();
				this.Items.Add(temp);

                // Top-level buttons are passed false, so they are always enabled. Buttons nested
                // inside groups are checked for exclusivity.
                AddChildButtons(controls, false);
            }
            private void OnNoButtons(object sender, EventArgs args)
            {
                List<BraveRia.Base> purge = new List<BraveRia.Base>();
                
                // First we need to remove any ButtonHids already attached to the ButtonCombo.
                // Since the node enumerator doesn't work if we remove nodes while we enumerate them
                // we have to do it this way
                foreach (BraveRia.Base node in m_combo)
                {
                    purge.Add(node);
                }
                foreach (BraveRia.Base node in purge)
                {
                    // Nodes are detached by clearing their Parent, the same way OnButton removes a
                    // single hid.
                    node.Parent = null;
                }

                // Then we notify waiting systems that something has changed.                
                m_combo.Save = true;
                // The combo's parent is flagged too, so the selection set that owns the combo is
                // marked for saving.
                if (m_combo.Parent != null)
                {
                    m_combo.Parent.Save = true;
                }
                if (m_callback != null)
                {
                    m_callback(m_combo, new EventArgs());
                }
            }
            private void OnButton(object sender, EventArgs args)
            {
				ToolStripMenuItem item = sender as ToolStripMenuItem;
				if(item != null)
				{
					// The Tag was set from button.Hid in AddChildButtons. If a ButtonHid with this
					// value exists it is removed, otherwise a new one is created, so each click
					// toggles the button.
					uint hid = (uint)item.Tag;

					bool found = false;
					foreach(BraveRia.Base node in m_combo)
					{
						BraveRia.Schema.SD.ButtonHid bhid = node as BraveRia.Schema.SD.ButtonHid;
						if(bhid != null)
						{
							if(bhid.Value == hid)
							{
								bhid.Parent = null;
								found = true;
								break;
							}
						}
					}
					if(found == false)
					{
						BraveRia.Schema.SD.ButtonHid combo = BraveRia.Schema.SD.ButtonHid.CreateNode(m_combo);
						combo.Value = hid;
					}
					// Re-sorted after every change so the combo keeps the order in which the
					// buttons appear in the control list.
					m_combo.SortChildren(CompareButtonHids);
				}
                m_combo.DownSaveFlag(true);
                if (m_combo.Parent != null)
                {
                    m_combo.Parent.Save = true;
                }
                if (m_callback != null)
                {
                    m_callback(m_combo, new EventArgs());
                }
            }
            /// <summary>
            /// True when the combo holds no ButtonHid, whatever other node types it contains.
            /// </summary>
            private bool EmptySelection()
            {
                foreach (BraveRia.Base node in m_combo)
                {
					if(node is BraveRia.Schema.SD.ButtonHid)
					{
						return false;
					}
                }
				return true;
			}
			private bool ComboContains(uint hid)
			{
                foreach (BraveRia.Base node in m_combo)
				{
					BraveRia.Schema.SD.ButtonHid bhid = node as BraveRia.Schema.SD.ButtonHid;
					if(bhid != null)
					{
						if(bhid.Value == hid)
						{
							return true;
						}
					}
				}
				return false;
			}
            /// <summary>
            /// Builds one menu item per ControlButton found at any depth. Every node that is not a
            /// button is treated as a group and searched with the exclusivity test turned on.
            /// </summary>
            private void AddChildButtons(BraveRia.Base node, bool testforexclusivity)
            {
                foreach (BraveRia.Base n in node)
                {
                    BraveRia.Schema.SD.ControlButton button = n as BraveRia.Schema.SD.ControlButton;
                    if (button == null)
                    {
                        AddChildButtons(n, true);
                    }
                    else
                    {
				        ToolStripMenuItem item = new ToolStripMenuItem();
				        item.Text = button.Name;
                        item.Click += new EventHandler(OnButton);
						item.Tag = button.Hid;
						item.Checked = ComboContains(button.Hid);

						if(testforexclusivity)
						{
							// Within a group, a button is disabled when a different button of that
							// group is already in the combo. For example, in a group of A and B
							// with A selected, B is greyed out while A stays enabled so it can be
							// unchecked.
							item.Enabled = ExclusiveTest(node, button.Hid);
						}

				        this.Items.Add(item);
                    }
                }
                
            }
            /// <summary>
            /// Equal values compare as 0, and any other pair is ordered by which hid appears first
            /// in the control list.
            /// </summary>
            private int CompareButtonHids(BraveRia.Base a, BraveRia.Base b)
            {
                BraveRia.Schema.SD.ButtonHid ba = a as BraveRia.Schema.SD.ButtonHid;
                BraveRia.Schema.SD.ButtonHid bb = b as BraveRia.Schema.SD.ButtonHid;
                if (ba.Value == bb.Value)
                {
                    return 0;
                }
                return SortNodes(ba, bb, m_controls);
            }
            /// <summary>
            /// Walks the list depth first, and the first button matching either hid decides the
            /// result: -1 if it matches a, 1 if it matches b. For example, in a list A, B, C,
            /// comparing C with A returns 1 because A is met first. Recursion only returns early on
            /// a non-zero result, and 0 means neither hid was found.
            /// </summary>
            private int SortNodes(BraveRia.Schema.SD.ButtonHid a, BraveRia.Schema.SD.ButtonHid b, BraveRia.Base list)
            {
                foreach (BraveRia.Base node in list)
                {
                    BraveRia.Schema.SD.ControlButton button = node as BraveRia.Schema.SD.ControlButton;
                    if (button == null)
                    {
                        int ret = SortNodes(a, b, node);
                        if (ret != 0)
                        {
                            return ret;
                        }
                    }
                    else
                    {
                        if (button.Hid == a.Value)
                        {
                            return -1;
                        }
                        if (button.Hid == b.Value)
                        {
                            return 1;
                        }
                    }
                }
                return 0;
            }
			/// <summary>
			/// Only the direct ControlButton children of the group are checked, and the button
			/// itself is skipped so a selected button stays enabled.
			/// </summary>
			private bool ExclusiveTest(BraveRia.Base collection, uint hid)
			{
				foreach(BraveRia.Base node in collection)
				{
					BraveRia.Schema.SD.ControlButton button = node as BraveRia.Schema.SD.ControlButton;
					if(button != null)
					{
						if(button.Hid != hid)
						{
							if(ComboContains(button.Hid))
							{
								return false;
							}
						}
					}
				}
				return true;
			}

        }
    }
}
