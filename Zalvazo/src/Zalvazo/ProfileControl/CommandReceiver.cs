namespace Zalvazo.ProfileControl
{

    using GroupedCommands;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Zalvazo.CustomArgs;
    using Zalvazo.Interfaces;
    using Zalvazo.ProfileEvents;
    using BraveRia.Schema.SD;

    /// <summary>
    /// Class to represent a command receiver control.
    /// </summary>
    public partial class CommandReceiver : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommandReceiver"/> class.
        /// </summary>
        public CommandReceiver()
        {
            this.InitializeComponent();
            this.AllowDrop = true;
        }

        #region Public Events

        /// <summary>
        /// Event representing the even when the Delete Me adorner is clicked.
        /// </summary>
        public event EventHandler<EventArgs> DeleteMeAdornerClicked;

        /// <summary>
        /// Event representing the Start Drag Drop command.
        /// </summary>
        internal event EventHandler<DragDropEventArgs> StartDragDrop;

        /// <summary>
        /// Event representing the Stop Drag Drop command.
        /// </summary>
        internal event EventHandler<DragDropEventArgs> StopDragDrop;

        /// <summary>
        /// Event to add new tool tip data.
        /// </summary>
        internal event EventHandler AddToolTip;

        /// <summary>
        /// Event representing a left click on the command receiver.
        /// </summary>
        public event EventHandler LeftClick;

        /// <summary>
        /// Event representing a right click on the command receiver.
        /// </summary>
        public event EventHandler RightClick;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the command section associated with this receiver.
        /// </summary>
        /// <value>The command section.</value>
        public CommandSection CommandSection
        {
            get
            {
                return this.m_commandSection;
            }

            set
            {
                this.m_commandSection = value;
            }
        }

        /// <summary>
        /// Gets the command.
        /// </summary>
        /// <value>The command.</value>
        public Command Command
        {
            get
            {
                return this.s_profileCommand;
            }

            private set
            {
                this.s_profileCommand = value;
                this.UpdateCommandSection();
            }
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Gets or sets the delete me adorner.
        /// </summary>
        /// <value>The delete me adorner.</value>
        internal ISelfCreatingAdorner DeleteMeAdorner { get; set; }

        /// <summary>
        /// Gets or sets the fallback image.
        /// </summary>
        /// <value>The fallback image.</value>
        internal BitmapSource FallbackImage { get; set; }

        /// <summary>
        /// Gets or sets the default command icon.
        /// </summary>
        /// <value>The default command icon.</value>
        internal BitmapSource DefaultCommandIcon { get; set; }

        /// <summary>
        /// Gets or sets the mouse command icon.
        /// </summary>
        /// <value>The mouse command icon.</value>
        internal BitmapSource MouseCommandIcon { get; set; }

        #endregion

        /// <summary>
        /// Gets a value indicating whether this instance is falling back.
        /// </summary>
        /// <value><c>true</c> if this instance is falling back; otherwise, <c>false</c>.</value>
        private bool IsFallingBack
        {
            get
            {
                return this.w_fallback.Source != null;
            }
        }

        #region Public Methods

        /// <summary>
        /// Shows as a mouse control.
        /// </summary>
        public void ShowAsMouseControl()
        {
            this.ClearProgramming();
            this.CommandSection.CommandIcon = this.MouseCommandIcon;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        internal void Initialize()
        {
            if (this.m_initialized)
            {
                return;
            }

            this.ClearProgramming();

            ProfileEvents.EventsInstance.Events.NewProfileData.Register(this.Event_NewProfileData);
            ProfileEvents.EventsInstance.Events.ControlDataChange.Register(this.Event_ControlDataChange);
            ProfileEvents.EventsInstance.Events.ShiftStateSelectionChange.Register(
                this.Event_ShiftStateSelectionChange);

            this.m_initialized = true;
        }

        /// <summary>
        /// Uninitializes this instance.
        /// </summary>
        internal void Uninitialize()
        {
            ProfileEvents.EventsInstance.Events.NewProfileData.Unregister(this.Event_NewProfileData);
            ProfileEvents.EventsInstance.Events.ControlDataChange.Unregister(this.Event_ControlDataChange);
            ProfileEvents.EventsInstance.Events.ShiftStateSelectionChange.Unregister(
                this.Event_ShiftStateSelectionChange);

            this.m_initialized = false;
        }

        /// <summary>
        /// Setups the specified setup data.
        /// </summary>
        /// <param name="setupData">The setup data.</param>
        internal void Setup(CommandReceiverSetup setupData)
        {
            this.StartDragDrop += setupData.StartDragDrop;
            this.StopDragDrop += setupData.StopDragDrop;
            this.AddToolTip += setupData.AddToolTip;
            this.DeleteMeAdorner = setupData.DeleteMeAdorner;

            // Icons
            this.FallbackImage = setupData.FallbackImage;
            this.DefaultCommandIcon = setupData.DefaultCommandIcon;
            this.MouseCommandIcon = setupData.MouseCommandIcon;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the MouseEnter event of the control.
        /// </summary>
        /// <param name="e">The <see cref="T:MouseEventArgs" /> instance containing the event data.</param>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            this.AddDeleteAdoner();

            this.m_commandSection.Active = true;
        }

        /// <summary>
        /// Handles the MouseMove event of the control.
        /// </summary>
        /// <param name="e">The <see cref="T:MouseEventArgs" /> instance containing the event data.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (this.m_leftMouseButtonDown
                && !this.m_doingDragDrop)
            {
                if (this.IsFallingBack)
                {
                    return;
                }

                if (this.Command == null)
                {
                    return;
                }

                this.m_commandData.Image = ProfileOperations.GetBitmapAssociatedWithCommand(this.Command.Icon);
                this.m_commandData.Command = this.Command;
                DataObject data = new DataObject(this.m_commandData);
                try
                {
                    this.FireStartDragDrop(this.m_commandSection.CommandIcon);
                    this.RemoveDeleteAdoner();
                    this.RemoveCommandData();
                    this.m_doingDragDrop = true;

                    // make the drag source start doing drag drop
                    // This will block until released
                    DragDrop.DoDragDrop(this, data, DragDropEffects.Move);
                    this.m_doingDragDrop = false;
                }
                catch (Exception)
                {
                }
                finally
                {
                    this.FireStopDragDrop();
                }
            }

            // keep the command section active whilst reorganising the blast list
            this.m_commandSection.Active = true;
            this.m_leftMouseButtonDown = false;
            this.m_rightMouseButtonDown = false;
        }

        /// <summary>
        /// Handles the MouseLeave event of the control.
        /// </summary>
        /// <param name="e">The <see cref="T:MouseEventArgs" /> instance containing the event data.</param>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            if (System.Windows.Input.Mouse.DirectlyOver == this.m_deleteMeAdorner)
            {
                this.m_commandSection.Active = true;
                return;
            }
            else if (!this.m_doingDragDrop)
            {
                this.m_commandSection.Active = false;
                this.RemoveDeleteAdoner();
            }

            this.m_leftMouseButtonDown = false;
            this.m_rightMouseButtonDown = false;
        }

        /// <summary>
        /// Handles the MouseLeftButtonDown event of the control.
        /// </summary>
        /// <param name="e">The <see cref="T:MouseButtonEventArgs" /> instance containing the event data.</param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            this.m_leftMouseButtonDown = true;
            e.Handled = true;
        }

        /// <summary>
        /// Handles the MouseLeftButtonUp event of the control.
        /// </summary>
        /// <param name="e">The <see cref="T:MouseButtonEventArgs" /> instance containing the event data.</param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (!this.m_leftMouseButtonDown)
            {
                return;
            }

            if (this.LeftClick != null)
            {
                this.LeftClick(this, null);
            }

            this.m_leftMouseButtonDown = false;
        }

        /// <summary>
        /// Handles the MouseRightButtonDown event of the control.
        /// </summary>
        /// <param name="e">The <see cref="T:MouseButtonEventArgs" /> instance containing the event data.</param>
        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonDown(e);
            this.m_rightMouseButtonDown = true;
        }

        /// <summary>
        /// Handles the MouseRightButtonUp event of the control.
        /// </summary>
        /// <param name="e">The <see cref="T:MouseButtonEventArgs" /> instance containing the event data.</param>
        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonUp(e);
            if (!this.m_rightMouseButtonDown)
            {
                return;
            }

            if (this.RightClick != null)
            {
                this.RightClick(this, null);
            }

            this.m_rightMouseButtonDown = false;
        }

        /// <summary>
        /// Handles the DragEnter event of the control.
        /// </summary>
        /// <param name="e">The <see cref="T:DragEventArgs" /> instance containing the event data.</param>
        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            this.m_commandSection.Active = true;
        }

        /// <summary>
        /// Handles the Drop event of the control.
        /// </summary>
        /// <param name="e">The <see cref="T:DragEventArgs" /> instance containing the event data.</param>
        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            CommandData data = e.Data.GetData(typeof(CommandData)) as CommandData;
            if (data == null)
            {
                return;
            }

            this.AssignCommandData(data);
        }

        /// <summary>
        /// Handles the DragLeave event of the control.
        /// </summary>
        /// <param name="e">The <see cref="T:DragEventArgs" /> instance containing the event data.</param>
        protected override void OnDragLeave(DragEventArgs e)
        {
            base.OnDragLeave(e);
            this.m_commandSection.Active = false;
        }

        /// <summary>
        /// Check to see if the mouse cursor is over the element provided
        /// </summary>
        /// <param name="element">
        /// Used to determine whether the mouse cursor is over a particular UI element
        /// </param>
        /// <returns>
        /// Whether the mouse cursor is over a particular element
        /// </returns>
        private bool MouseOver(FrameworkElement element)
        {
            Rect bounds = new Rect(0, 0, element.ActualWidth, element.ActualHeight);
            Point mousePos = System.Windows.Input.Mouse.GetPosition(element);        // from element
            return bounds.Contains(mousePos);
        }

        /// <summary>
        /// Updates the command section.
        /// </summary>
        private void UpdateCommandSection()
        {
            if (this.m_commandSection == null)
            {
                return;
            }

            if (this.Command == null)
            {
                this.CommandSection.CommandName = string.Empty;
                this.CommandSection.CommandIcon = null;
                return;
            }

            this.m_commandSection.CommandName = this.Command.Name;

            if (this.Command.Icon == Guid.Empty)
            {
                this.CommandSection.CommandIcon = this.DefaultCommandIcon;
                return;
            }

            this.CommandSection.CommandIcon = ProfileOperations.GetBitmapSourceAssociatedWithCommand(
                this.Command.Guid);
        }

        /// <summary>
        /// Shows as an active control.
        /// </summary>
        private void ShowAsActiveControl()
        {
            this.m_commandSection.Active = false;
            this.m_commandSection.IsHitTestVisible = true;
            this.IsHitTestVisible = true;
        }

        /// <summary>
        /// Assigns the command data.
        /// </summary>
        /// <param name="data">The data.</param>
        private void AssignCommandData(CommandData data)
        {
            this.RemoveCommandData();

            Command command = ProfileOperations.FindCommand(data.Command.Guid);
            if (command == null)
            {
                command = (Command)data.Command.Clone(null);
                ProfileOperations.AddCommandToCommandList(command);
                ProfileOperations.AddImageToBlastList(data.Image, command.Icon);
                ProfileOperations.AssignBlastToCommand(command, command.Icon);
            }

            switch (this.m_commandSection.Role)
            {
                case PersistRole.EnumRoleType.RoleBands:
                    ProfileOperations.AssignCommandToControl(
                        this.m_commandSection.Id, this.m_commandSection.Band, command);
                    break;
                case PersistRole.EnumRoleType.RoleDirectional:
                    ProfileOperations.AssignCommandToControl(
                        this.m_commandSection.Id, this.m_commandSection.DirectionalAxis, command);
                    break;
            }
        }

        /// <summary>
        /// Removes the command data.
        /// </summary>
        private void RemoveCommandData()
        {
            if (this.m_commandSection != null)
            {
                switch (this.m_commandSection.Role)
                {
                    case PersistRole.EnumRoleType.RoleBands:
                        ProfileOperations.RemoveCommandFromControl(
                            this.m_commandSection.Id, this.m_commandSection.Band);
                        break;
                    case PersistRole.EnumRoleType.RoleDirectional:
                        ProfileOperations.RemoveCommandFromControl(
                            this.m_commandSection.Id, this.m_commandSection.DirectionalAxis);
                        break;
                }
            }

            if (this.Command != null)
            {
                if (this.Command.Icon != Guid.Empty)
                {
                    ProfileOperations.TryRemoveBlastFromBlastList(this.Command.Icon);
                }

                ProfileOperations.TryRemoveCommandFromCommandList(this.Command.Guid);
            }
        }

        /// <summary>
        /// Updates the programming.
        /// </summary>
        private void UpdateProgramming()
        {
            bool foundValue = false;
            if (this.m_commandSection == null)
            {
                return;
            }

            foreach (BraveRia.Base item in ProfileParts.Instance.ShiftState.Controls)
            {
                if (item is ControlProgrammable)
                {
                    if (this.UpdateControlData(item as ControlProgrammable))
                    {
                        foundValue = true;
                        break;
                    }
                }
            }

            if (!foundValue)
            {
                this.ClearProgramming();
            }
        }

        /// <summary>
        /// Updates the command receiver.
        /// </summary>
        private void UpdateCommandReciever(Command command)
        {
            this.Command = command;
            if (command == null)
            {
                return;
            }

            if (command.Guid == Guid.Empty)
            {
                return;
            }

            this.FireAddToolTip();
        }

        /// <summary>
        /// Clears the programming command data.
        /// </summary>
        private void ClearProgramming()
        {
            this.Command = null;
            this.ToolTip = null; // reset tooltip
        }

        /// <summary>
        /// Updates the control data.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <returns>true if successful, otherwise false</returns>
        private bool UpdateControlData(ControlProgrammable control)
        {
            return this.UpdateControlData(control, false);
        }

        /// <summary>
        /// Updates the control data.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="updatingFromFallback">if set to <c>true</c> [updating from fallback].</param>
        /// <returns>true if successful, otherwise false</returns>
        private bool UpdateControlData(ControlProgrammable control, bool updatingFromFallback)
        {
            if (control == null)
            {
                return false;
            }

            if (this.CommandSection == null)
            {
                return false;
            }

            if (control.Hid != this.CommandSection.Id)
            {
                return false;
            }

            if (!updatingFromFallback)
            {
                this.RemoveFallbackAdoner();
            }

            switch (control.RoleType)
            {
                case PersistRole.EnumRoleType.RoleMouse:
                case PersistRole.EnumRoleType.RoleMouseX:
                case PersistRole.EnumRoleType.RoleMouseY:
                {
                    this.ShowAsMouseControl();
                    break;
                }

                case PersistRole.EnumRoleType.RoleBands:
                {
                    Bands bands = Bands.FindBands(control);
                    this.ShowAsActiveControl();
                    this.ClearProgramming();
                    if (bands != null)
                    {
                        foreach (var item in bands)
                        {
                            Band band = item as Band;
                            if (band != null)
                            {
                                if (band.Value == this.CommandSection.Band)
                                {
                                    var command = ProfileOperations.FindCommand(control.Command(band.Value));
                                    if (command == null)
                                    {
                                        break;
                                    }

                                    this.UpdateCommandReciever(command);
                                    break;
                                }
                            }
                        }
                    }

                    break;
                }

                case PersistRole.EnumRoleType.RoleFallback:
                {
                    ControlProgrammable controlEndPoint = control.RoleFallbackEndPoint;
                    if (controlEndPoint != control)
                    {
                        this.AddFallbackAdoner();
                    }

                    if (!updatingFromFallback)
                    {
                        this.UpdateControlData(controlEndPoint, true);
                    }
                    else
                    {
                        this.ClearProgramming();
                    }

                    break;
                }

                case PersistRole.EnumRoleType.RoleDirectional:
                {
                    Directional directional = Directional.FindDirectionalNode(control);
                    Command command = null;
                    this.ShowAsActiveControl();
                    this.ClearProgramming();
                    if (directional != null)
                    {
                        switch (this.CommandSection.DirectionalAxis)
                        {
                            case Directional.AxisDirection.Up:
                                command = ProfileOperations.FindCommand(directional.Up);
                                break;
                            case Directional.AxisDirection.Down:
                                command = ProfileOperations.FindCommand(directional.Down);
                                break;
                        }

                        if (command != null)
                        {
                            this.UpdateCommandReciever(command);
                        }
                    }

                    break;
                }

                default:
                {
                    this.ClearProgramming();
                    break;
                }
            }

            return true;
        }

        /// <summary>
        /// Adds the delete adoner.
        /// </summary>
        private void AddDeleteAdoner()
        {
            if (this.m_deleteMeAdorner != null)
            {
                return;
            }

            if (this.IsFallingBack)
            {
                return;
            }

            if (this.Command == null && this.CommandSection.CommandIcon == null)
            {
                return;
            }

            if (this.m_doingDragDrop)
            {
                return;
            }

            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this);
            if (adornerLayer == null)
            {
                return;
            }

            this.m_deleteMeAdorner = this.DeleteMeAdorner.CreateNewAdorner(this);
            this.m_deleteMeAdorner.MouseLeftButtonDown += this.Event_DeleteMeAdorner_MouseLeftButtonDown;
            this.m_deleteMeAdorner.MouseLeftButtonUp += this.Event_DeleteMeAdorner_MouseLeftButtonUp;
            this.m_deleteMeAdorner.MouseLeave += this.Event_DeleteMeAdorner_MouseLeave;
            adornerLayer.Add(this.m_deleteMeAdorner);
        }

        /// <summary>
        /// Removes the delete adoner.
        /// </summary>
        private void RemoveDeleteAdoner()
        {
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this);
            if (adornerLayer == null)
            {
                return;
            }

            if (adornerLayer.GetAdorners(this) == null)
            {
                return;
            }

            foreach (var item in adornerLayer.GetAdorners(this))
            {
                if (item == this.m_deleteMeAdorner)
                {
                    adornerLayer.Remove(this.m_deleteMeAdorner);
                    this.m_deleteMeAdorner = null;
                    return;
                }
            }
        }

        /// <summary>
        /// Adds the fallback adoner.
        /// </summary>
        private void AddFallbackAdoner()
        {
            this.w_fallback.Source = this.FallbackImage;
            this.w_fallback.Width = this.FallbackImage.Width;
            this.w_fallback.Height = this.FallbackImage.Height;
        }

        /// <summary>
        /// Removes the fallback adoner.
        /// </summary>
        private void RemoveFallbackAdoner()
        {
            this.w_fallback.Source = null;
        }

        /// <summary>
        /// Fires the start drag drop.
        /// </summary>
        /// <param name="image">The image.</param>
        private void FireStartDragDrop(ImageSource image)
        {
            if (this.StartDragDrop != null)
            {
                this.StartDragDrop(this, new DragDropEventArgs(image));
            }
        }

        /// <summary>
        /// Fires the stop drag drop.
        /// </summary>
        private void FireStopDragDrop()
        {
            if (this.StopDragDrop != null)
            {
                this.StopDragDrop(this, new DragDropEventArgs(false));
            }
        }

        /// <summary>
        /// Fires the add tool tip.
        /// </summary>
        private void FireAddToolTip()
        {
            if (this.AddToolTip != null)
            {
                this.AddToolTip(this, null);
            }
        }

        /// <summary>
        /// Handles the DeleteMeAdorner_MouseLeave event of the Event control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void Event_DeleteMeAdorner_MouseLeave(object sender, MouseEventArgs e)
        {
            this.m_deleteMeAdorner_ClickStart = false;
            this.m_commandSection.UpdateActiveState();
        }

        /// <summary>
        /// Event_s the DeleteMeAdorner_MouseLeftButtonUp.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Event_DeleteMeAdorner_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.m_deleteMeAdorner_ClickStart)
            {
                // remove it from the command lists
                this.RemoveCommandData();
                if (this.DeleteMeAdornerClicked != null)
                {
                    this.DeleteMeAdornerClicked(this, null);
                }
            }

            this.m_deleteMeAdorner_ClickStart = false;
            this.RemoveDeleteAdoner();
            e.Handled = true;
        }

        /// <summary>
        /// Event_s the DeleteMeAdorner_MouseLeftButtonDown.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Event_DeleteMeAdorner_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.m_deleteMeAdorner_ClickStart = true;
            e.Handled = true;
        }

        /// <summary>
        /// Handles the NewProfileData event of the Event control.
        /// </summary>
        /// <param name="args">The <see cref="NewProfileDataArgs"/> instance containing the event data.</param>
        private void Event_NewProfileData(NewProfileDataArgs args)
        {
            this.UpdateProgramming();
        }

        /// <summary>
        /// Handles the ControlDataChange event of the Event control.
        /// </summary>
        /// <param name="args">The <see cref="ControlDataChangeArgs"/> instance containing the event data.</param>
        private void Event_ControlDataChange(ControlDataChangeArgs args)
        {
            this.RemoveDeleteAdoner();
            if (args.Data is MouseX
                || args.Data is MouseY
                || args.Data is BraveRia.Schema.SD.Mouse)
            {
                BraveRia.Base sData = args.Data as BraveRia.Base;
                UpdateControlData(sData.Parent as ControlProgrammable);
            }
            else if (args.Data is ControlProgrammable)
            {
                this.UpdateControlData(args.Data as ControlProgrammable);
            }
            else if (args.Data is Command
                     && this.Command != null)
            {
                Command command = args.Data as Command;
                if (command.Guid == this.Command.Guid)
                {
                    this.UpdateCommandReciever(command);
                }
            }
        }

        /// <summary>
        /// Handles the ShiftStateSelectionChange event of the Event control.
        /// </summary>
        /// <param name="args">The <see cref="ShiftStateSelectionChangeArgs"/> instance containing the event data.</param>
        private void Event_ShiftStateSelectionChange(ShiftStateSelectionChangeArgs args)
        {
            this.UpdateProgramming();
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// The delete me adorner
        /// </summary>
        private Adorner m_deleteMeAdorner;

        /// <summary>
        /// The doing drag drop
        /// </summary>
        private bool m_doingDragDrop;

        /// <summary>
        /// The delete me adorner click start
        /// </summary>
        private bool m_deleteMeAdorner_ClickStart;

        /// <summary>
        /// The command data
        /// </summary>
        private CommandData m_commandData = new CommandData();

        /// <summary>
        /// The profile command
        /// </summary>
        private Command s_profileCommand;

        /// <summary>
        /// The command section
        /// </summary>
        private CommandSection m_commandSection;

        /// <summary>
        /// The left button down
        /// </summary>
        private bool m_leftMouseButtonDown;

        /// <summary>
        /// The right button down
        /// </summary>
        private bool m_rightMouseButtonDown;

        /// <summary>
        /// The initialized
        /// </summary>
        private bool m_initialized;

        #endregion
    }
}
