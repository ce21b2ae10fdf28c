using BraveRia.Schema.SD;
using System;
using System.Windows.Forms;

using NorvaDor;
using AldeRia;
using AldeRia.Utils;

namespace Zalvazo.ViewData
{
  /// <summary>
  /// Provides inplace editing of the bands via the Bands element on Controls
  /// </summary>
  public class InplaceBandEditor : BandedEditor, IInplaceEdit
  {
    private Notifications Notifications;
    private NorvaDor.ICloseInplaceEdits m_inplaceManager;
    private ControlProgrammable m_editedControl;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="notify">The notifier</param>
    public InplaceBandEditor(Notifications notify)
    {
      Notifications = notify;
      this.InplaceFinished += new EventHandler<InplaceEditFinishedEventArgs>(InplaceBandEditor_InplaceFinished);
    }

    /// <summary>
    /// Gets or sets the control being edited
    /// </summary>
    public ControlProgrammable EditedControl
    {
      get { return m_editedControl; }
      set { m_editedControl = value; }
    }

    /// <summary>
    /// Closes the inplace editor.
    /// </summary>
    public void CloseInplaceEditor(bool cancelled)
    {
      // Removes the editor from its parent before disposing it; the cancelled flag is not used.
      Parent.Controls.Remove(this);
      Dispose();
    }

    /// <summary>
    /// Saves the inplace editor changes.
    /// </summary>
    public void SaveInplaceEdits()
    {
      // Swaps the Bands child: the old one is detached before the edited one is attached, so the
      // control keeps a single Bands.
      ControlProgrammable ectrl = EditedControl;
      if (ectrl != null)
      {
        Bands obands = ectrl.FindChild(Bands.StaticTag) as Bands;
        if (obands != null)
        {
          obands.Parent = null;
        }
        Bands bands = Bands;
        if (bands != null)
        {
          bands.Parent = ectrl;
          Notifications.CallDataChanged(bands);
        }
      }
    }

    /// <summary>
    /// Sets the manager
    /// </summary>
    /// <param name="manager">the manager to set</param>
    public void SetManager(InplaceEditManager manager)
    {
      if (manager == null)
      {
        throw new ArgumentNullException("manager");
      }

      this.m_inplaceManager = manager;
    }

    public NorvaDor.ICloseInplaceEdits InplaceManager
    {
      get { return m_inplaceManager; }
      set { m_inplaceManager = value; }
    }

    /// <summary>
    /// Closes through the manager, treating the edit as cancelled unless it was OKed. SetManager or
    /// InplaceManager must be set before the edit finishes.
    /// </summary>
    void InplaceBandEditor_InplaceFinished(object sender, InplaceEditFinishedEventArgs e)
    {
      m_inplaceManager.Close(!e.Oked);
    }
  }
}
