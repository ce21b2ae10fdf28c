using System;
using System.Drawing;
using System.Windows.Forms;
using Zalvazo.CustomArgs;
using Zalvazo.Interfaces;
using Zalvazo.ViewData;
using BraveRia.Schema.SD;

namespace BmpView
{
    /// <summary>
    /// One-column grid showing the commands of the current shift state. It rebuilds whenever the
    /// shift or the profile changes.
    /// </summary>
    public class DataView : ViewGrid
    {
        public DataView()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            //Disable horizontal and column scrolling on the grid.
            UseHScroll = false;
            // Header and column dragging are turned off because the grid always has exactly one
            // column.
            ColumnDraggingEnabled = false;
            GridHeader.ShowHeader = false;

            // Subscribes to the profile events. Close must be called to unsubscribe again.
            InitEvents();
        }
        #region Properties
        /// <summary>
        /// Gets/Sets the current displayed shift node.
        /// If sets a new shift node the profile viewer displays the data for this shift state.
        /// </summary>
        public Shift CurrentDisplayedShift
        {
            get
            {
                return m_currentDisplayedShift;
            }
            set
            {
                // Setting the same shift again does nothing, so selection and an open edit are
                // kept.
                if (m_currentDisplayedShift != value)
                {
                    // Reset the selection because one of the selected cell may not exist anymores after changing the current displayed shift.
                    SelectedCell = null;
                    SelectedRectangle = Rectangle.Empty;

                    // Cancel editing at unexpected moments for avoiding problems
                    NorvaDor.InplaceEditManager.Instance.Close(true);

                    m_currentDisplayedShift = value;
                    // The field must be set before this call, which reads it to choose which
                    // branch to take.
                    CurrentShiftChanged();
                }
            }
        }
        #endregion

        #region Public Interface
        /// <summary>
        /// Gives a reference of the profile and the controller.
        /// </summary>
        /// <param name="profile">The profile being loaded.</param>
        /// <param name="controller">The controller being loaded.</param>
        public void InitData(Profile profile, BraveRia.Schema.SD.Controller controller)
        {
            Profile = profile;
            Controller = controller;
            // Resets the displayed shift, so the first shift of the new controller is shown.
            ProfileChanged();
        }

        /// <summary>
        /// Terminates the view.
        /// </summary>
        public void Close()
        {
            UninitializeEvents();
        }


        /// <summary>
        /// Resizes the view. Column widths are left unchanged but the header and column containers are resized.
        /// </summary>
        /// <param name="toSize">The new size.</param>
        public void ResizeTo(Size toSize)
        {
            //adjust height based on border sizes.
            Height = toSize.Height - (SystemInformation.BorderSize.Height * 2);
            // Width is handled by the overload, which also resizes the single column.
            ResizeTo(toSize.Width);
        }

        /// <summary>
        /// Resizes the view. Column widths are scaled with this width.
        /// </summary>
        /// <param name="toWidth">The new width to resize to.</param>
        public void ResizeTo(int toWidth)
        {
            // The Height has been calculated outside, but the View's Border is taken into account here.
            Width = toWidth - (SystemInformation.BorderSize.Width * 2);
            // With no columns there is nothing to resize. Only the view width changes.
            if (DataGrid.Columns.Count > 0)
            {
                // Checks whether the body is taller than the client area minus the header. If so,
                // the column leaves room for the vertical scrollbar plus one pixel.
                bool scrollVert = ClientRectangle.Height - DataGrid.MaxHeaderCellHeight - 1 < DataGrid.BodySize.Height;
                DataGrid.Columns[0].Width = this.Width - ((scrollVert) ? SystemInformation.VerticalScrollBarWidth+1 : 0);
                Invalidate(true);
            }
        }
        #endregion

        #region Waste of code because of internal use of event.
        /// <summary>
        /// Initializes the data on a profile change.
        /// </summary>
        protected override void ProfileChanged()
        {
            // Clears the field directly, not through the property. This skips the equality check
            // so the view always rebuilds.
            base.ProfileChanged();
            m_currentDisplayedShift = null;
            CurrentShiftChanged();
        }
        #endregion

        #region Data and attributes
        private Shift m_currentDisplayedShift = null;

        /// <summary>
        /// Shows the data of the current displayed shift, or selects the first shift if none is set.
        /// </summary>
        private void CurrentShiftChanged()
        {
            // When no shift is set, the first shift is selected through the property setter, which
            // runs this method again and takes the else branch.
            if (m_currentDisplayedShift == null)
            {
                // Get the Proile Viewer Default Shift (ignore the currently selected shift in the Main Controller).
                ShiftList sl = Controller.FindChildRecursive(ShiftList.StaticTag) as ShiftList;
                if (sl != null)
                {
                    BraveRia.Base firstShift = null;
                    // If the shift list is empty, or its first child is a NotSavedNode, the grid
                    // keeps its previous columns.
                    if (sl.NChildren > 0)
                        firstShift = sl.GetChild(0);

                    if (firstShift != null && firstShift.GetType().Name != "NotSavedNode")
                        CurrentDisplayedShift = firstShift as Shift;
                }
            }
            else
            {
                // The column is rebuilt for every shift change, so old cells never remain.
                DataGrid.Columns.Clear();
                AddShiftStateColumn(m_currentDisplayedShift);

                // Needs the view to be parented. It sizes the new column to the parent's width.
                ResizeTo(this.Parent.Size.Width);

                HeaderCell hdrCell = DataGrid.Columns[0].Header as HeaderCell;
                if (hdrCell != null)
                {
                    // The single header cannot be deleted and does not show the shift name.
                    hdrCell.AllowDelete = false;
                    hdrCell.ShowShiftName = false;
                }
                OnSizeChanged(new EventArgs());
                Invalidate(true);
            }
        }
        #endregion

        #region ProfileEvents
        /// <summary>
        /// NewShift, DelShift and ControlDataChanged are not declared in this class.
        /// </summary>
        private void InitEvents()
        {
            ProfileEvents.NewProfileData.Register(new Handler<NewProfileDataArgs>(Event_NewProfileData));
            ProfileEvents.ShiftStateAdded.Register(new Handler<ShiftStateAddedArgs>(NewShift));
            ProfileEvents.ShiftStateDeleted.Register(new Handler<ShiftStateDeletedArgs>(DelShift));
            ProfileEvents.ControlDataChange.Register(new Handler<ControlDataChangeArgs>(ControlDataChanged));
        }

        /// <summary>
        /// New delegates are created here, so unregistering depends on the event comparing handlers
        /// by target and method.
        /// </summary>
        private void UninitializeEvents()
        {
            ProfileEvents.NewProfileData.Unregister(new Handler<NewProfileDataArgs>(Event_NewProfileData));
            ProfileEvents.ShiftStateAdded.Unregister(new Handler<ShiftStateAddedArgs>(NewShift));
            ProfileEvents.ShiftStateDeleted.Unregister(new Handler<ShiftStateDeletedArgs>(DelShift));
            ProfileEvents.ControlDataChange.Unregister(new Handler<ControlDataChangeArgs>(ControlDataChanged));
        }

        private void Event_NewProfileData(NewProfileDataArgs args)
        {
            // Takes the profile and controller from the event, the same way InitData does.
            Profile = args.Profile;
            Controller = args.Controller;
            ProfileChanged();
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            //// 
            //// DataView
            //// 
            this.Name = "DataView";
            this.Size = new System.Drawing.Size(640, 480);
            ResumeLayout(false);
        }
        #endregion
    }
}
