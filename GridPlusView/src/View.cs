/*
 * A ViewGrid that shows profile data with one column per shift state. The constructor adds a shift
 * column, enables column dragging and horizontal scrolling, and registers six profile event
 * handlers, which Close unregisters. InitData and NewProfileData both set Profile and Controller
 * and then rebuild columns through ProfileChanged. A shift-state selection chooses the column that
 * later control value changes write into.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using Pr0fileEditorForms;
using Zalvazo.CustomArgs;
using Zalvazo.Devices;
using Zalvazo.Interfaces;
using Zalvazo.ViewData;
using BraveRia.Schema.SD;

namespace GridPlusView
{
	internal class View : ViewGrid
	{
		private bool m_allowShiftstateManipulation = true;
		private Icon m_newIcon;
		private int m_currentColumnIndex;
		private string m_viewName = "Grid View";

		public View()
		{
			// A localized name is used when it is not null; otherwise the view falls back to the
			// same default as the field initializer.
			m_viewName = Localize.GridPlusView != null ? Localize.GridPlusView : "Grid View";
			PR( ViewName + " created" );

			DataGrid.AddNewShiftColumn();
			ColumnDraggingEnabled = true;
			VisibleChanged += Event_View_VisibleChanged;
			UseHScroll = true;

			Initialise();
		}

		public Icon ViewIcon
		{
			get
			{
				// With no assigned icon, each read builds a new Icon from the embedded resource
				// stream, so every caller gets a separate instance.
				if( m_newIcon != null )
					return m_newIcon;
				else
					return new Icon( Assembly.GetExecutingAssembly().GetManifestResourceStream("GridPlusView.View.ico") );
			}

			set
			{
				m_newIcon = value;
			}
		}

		public bool AllowShiftstateManipulation
		{
			set
			{
				// The field starts true, so setting true before any false does nothing; the grid's
				// AllowAddRemoveShiftstate changes only when the value differs.
				if( value == m_allowShiftstateManipulation )
					return;

				m_allowShiftstateManipulation = value;
				Grid.AllowAddRemoveShiftstate = value;
			}
		}

		public string ViewName
		{
			get
			{
				return m_viewName;
			}
			set
			{
				PR("<" + m_viewName + "> now known as <" + value + ">");
				m_viewName = value;
			}
		}

		public void Initialize(IGetStreamData resources)
		{
			// All the stuff here ends up in the constructor now.
		}

		public void Close()
		{
			ProfileEvents.NewProfileData.Unregister( NewProfileData );
			ProfileEvents.ControlDataChange.Unregister( ControlDataChanged );
			ProfileEvents.ShiftStateAdded.Unregister( NewShift );
			ProfileEvents.ShiftStateDeleted.Unregister( DelShift );
			ProfileEvents.ShiftStateSelectionChange.Unregister( ShiftstateSelectionChange );
			ProfileEvents.ControlValueChanged.Unregister( ControlValueChanged );
			PR( ViewName + ": Closed" );
		}

		public void InitData(Profile profile, Controller controller)
		{
			Profile = profile;
			Controller = controller;
			ProfileChanged();
		}

		public void NewProfileData(NewProfileDataArgs args)
		{
			Profile = args.Profile;
			Controller = args.Controller;
			ProfileChanged();
		}

		protected override void ProfileChanged()
		{
			PR( "ProfileChanged called" );

			// Base handling runs first, then LoadColumns rebuilds columns from the Profile and
			// Controller just assigned.
			base.ProfileChanged();
			LoadColumns( Profile, Controller );
		}

		private static void PR(string message)
		{
		}

		private void Initialise()
		{
			PR("GridPlusView: Init events"); 
			ProfileEvents.NewProfileData.Register( NewProfileData );
			ProfileEvents.ControlDataChange.Register( ControlDataChanged );
			ProfileEvents.ShiftStateAdded.Register( NewShift );
			ProfileEvents.ShiftStateDeleted.Register( DelShift );
			ProfileEvents.ShiftStateSelectionChange.Register( ShiftstateSelectionChange );
			ProfileEvents.ControlValueChanged.Register( ControlValueChanged );
		}

		private void ControlValueChanged(HidControlEventArgs args)
		{
			// Changes are ignored while hidden or when args or its Sender is null. Otherwise the
			// sender goes into the cell for args.Id in the current column (0 until a shift state
			// is selected), which is then selected and highlighted.
			if( Visible == false )
				return;

			if( args == null )
				return;

			if( args.Sender == null )
				return;

			SetCellControl( args.Id, args.Sender, m_currentColumnIndex );
			SelectControl( args.Id, m_currentColumnIndex );
			HighlightControl();
		}

		private void ShiftstateSelectionChange(ShiftStateSelectionChangeArgs args)
		{
			if( Visible == false )
				return;

			// The selection is cleared even when no column matches. The first column with the
			// requested shift state wins, and without a match the previous column index is kept.
			SelectedCell = null;

			for (int colCount = 0; colCount < Grid.Columns.Count; colCount++)
			{
				if( Grid.Columns[colCount].ShiftState == args.ShiftState )
				{
					m_currentColumnIndex = colCount;
					return;
				}
			}
		}

		private void Event_View_VisibleChanged( object sender, EventArgs e )
		{
			// Only becoming visible broadcasts; hiding sends nothing, and a null ProfileEvents
			// skips the broadcast.
			if (ProfileEvents == null)
				return;
			if (Visible)
				ProfileEvents.ToolStripVisible.Broadcast(new ToolStripVisibleArgs(true));
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private IContainer components;
	}
}
