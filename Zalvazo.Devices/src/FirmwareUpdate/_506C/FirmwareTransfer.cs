using System;
using Zalvazo.Exceptions;
using Zalvazo.Devices.BulkDevice;
using Zalvazo.Devices.WinUSB;
using System.IO;


namespace Zalvazo.Devices.FirmwareUpdate._506C
{
	/// <summary>
	/// High level firmware transfer class that supports bulk transfers up to 65536 bytes in size.
	/// </summary>
	public class FirmwareTransfer
	{

		#region Constants

		/// <summary>
		/// A download always requests this fixed number of bytes, whatever the image size.
		/// </summary>
		private const int FirmwareSize = 65536; // For Zalvazo Hydra

		#endregion


		#region Member variables

		private DataBulkEndpointDevice m_bulk;										

		private FirmwareTransferDeviceControl m_control;								// for control io operations

		/// <summary>
		/// Computed during UploadFirmware and passed to listeners when the bulk upload finishes.
		/// </summary>
		private ushort m_uploadChecksum = 0;

		#endregion

		#region Constructor

		public FirmwareTransfer() { }

		#endregion

		#region Events

		public event EventHandler UploadStarted;
		public event EventHandler<ProgressEventArgs> UploadProgressUpdated;
		public event EventHandler<ErrorEventArgs> UploadFailed;
		public event EventHandler UploadFinished;

		public event EventHandler DownloadStarted;
		public event EventHandler<ProgressEventArgs> DownloadProgressUpdated;
		public event EventHandler<ErrorEventArgs> DownloadFailed;
		public event EventHandler<DownloadFinishedEventArgs> DownloadFinished;

		#endregion

		#region Properties
		
		public static Guid InterfaceGuid
		{
			get { return new Guid("98BCB86F-EDA9-49b8-97DC-2CD8A44FEC7F"); }
		}
		
		/// <summary>
		/// Indicates if this instance has everything it needs to transfer firmware.
		/// </summary>
		public bool IsComplete
		{
			get
			{
				return (m_bulk != null) && (m_control != null);
			}
		}
		
		/// <summary>
		/// Gets or sets the DataBulkEndpointDevice (/io) instance for use by the firmware transfer operation.
		/// </summary>
		public DataBulkEndpointDevice Bulk
		{
			get 
			{
				return m_bulk;
			}
			set 
			{
				// Unsubscribes and disposes the old endpoint before replacing it, so a replaced
				// device raises no more events here and is not left open.
				if (m_bulk != null)
				{
					// remove existing event subscribers
					m_bulk.UploadProgressUpdated -= new EventHandler<ProgressEventArgs>(Event_Bulk_UploadProgressUpdated);
					m_bulk.UploadFailed          -= new EventHandler<ErrorEventArgs>(Event_Bulk_UploadFailed);
					m_bulk.UploadFinished        -= new EventHandler(Event_Bulk_UploadFinished);

					m_bulk.DownloadProgressUpdated -= new EventHandler<ProgressEventArgs>(Event_Bulk_DownloadProgressUpdated);
					m_bulk.DownloadFailed          -= new EventHandler<ErrorEventArgs>(Event_Bulk_DownloadFailed);
					m_bulk.DownloadFinished        -= new EventHandler<DownloadFinishedEventArgs>(Event_Bulk_DownloadFinished);

					// release device
					m_bulk.Dispose();
				}
				
				// store new device
				m_bulk = value;
				
				if (m_bulk != null)
				{
					// attach listeners to new device
					m_bulk.UploadProgressUpdated += new EventHandler<ProgressEventArgs>(Event_Bulk_UploadProgressUpdated);
					m_bulk.UploadFailed          += new EventHandler<ErrorEventArgs>(Event_Bulk_UploadFailed);
					m_bulk.UploadFinished        += new EventHandler(Event_Bulk_UploadFinished);

					m_bulk.DownloadProgressUpdated += new EventHandler<ProgressEventArgs>(Event_Bulk_DownloadProgressUpdated);
					m_bulk.DownloadFailed          += new EventHandler<ErrorEventArgs>(Event_Bulk_DownloadFailed);
					m_bulk.DownloadFinished        += new EventHandler<DownloadFinishedEventArgs>(Event_Bulk_DownloadFinished);

					// open so event listening will work
					m_bulk.Open(true);
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the FirmwareTransferDeviceControl instance for use by the firmware transfer
		/// operations.
		/// </summary>
		public FirmwareTransferDeviceControl Control
		{
			get { return m_control; }
			set
			{
				m_control = value;
			}
		}
		
		/// <summary>
		/// Indicator if this instance has a bulk end point as required.
		/// </summary>
		public bool HasBulk
		{
			get { return m_bulk != null; }
		}

		/// <summary>
		/// Indicator if this instance has a control surface as required.
		/// </summary>
		public bool HasControl
		{
			get { return m_control != null; }
		}


		#endregion

		#region Methods

		public void UploadFirmware(String filename)
		{
			this.UploadFirmware(File.ReadAllBytes(filename));
		}
		
		/// <summary>
		/// Uploads the given firmware data to the device. Assumes 'host to device' direction.
		/// </summary>
		/// <param name="data"></param>
		/// <exception cref="DeviceException">
		/// When operation cannot proceed because device connections are missing.
		/// </exception>
		public void UploadFirmware(byte[] data)
		{
			if (data == null)
			{
				throw new NullReferenceException("The parameter data is null.");
			}

			// Both the bulk endpoint and the control device must be set before an upload can
			// start.
			if (!IsComplete)
			{
				if (!this.HasBulk)
				{
					throw new DeviceException("Cannot upload the firmware because there is no bulk endpoint present.");
				}

				if (!this.HasControl)
				{
					throw new DeviceException("Cannot upload the firmware because there is no control endpoint present.");
				}
			}

			// Listeners hear UploadStarted before the start command is sent, so they may get a
			// start event followed by an exception instead of UploadFailed.
			FireUploadStartedEvent();
			
			// start-up
			if (!Control.SendStartFirmwareUpload())
			{
				throw new DeviceException("Cannot upload the firmware because the 'Start firmware transfer'" +
											" vendor command failed.");
			} 

			// calculate checksum
			m_uploadChecksum = 0;
			for (int i=0; i<data.Length; i++)
			{
				m_uploadChecksum += data[i];
			}

			// this causes a wait until all data is transfers and handles async completion
			Bulk.UploadData(data);
		}
		
		public void DownloadFirmware()
		{
			FireDownloadStartedEvent();
			
			// start-up
			if (Control.SendStartFirmwareDownLoad())
			{
				// this causes a wait until all data is transfers and handles async completion
				Bulk.DownloadData(FirmwareSize);
			} 
			else
			{
				// Download start failure is reported through the event, not thrown, unlike upload
				// start failure.
				FireDownloadFailed(new ErrorEventArgs(new DeviceException("Failed to send control endpoint the download start vendor command.")));
			}		
		}

		#endregion
		
		#region Private methods

		private void FireUploadStartedEvent()
		{
			if (this.UploadStarted != null)
			{
				this.UploadStarted(this, null);
			}
		}

		private void FireUploadFailedEvent(string message)
		{
			this.FireUploadFailedEvent(new Exception(message));
		}

		private void FireUploadFailedEvent(Exception exception)
		{
			if (this.UploadFailed != null)
			{
				this.UploadFailed(this, new ErrorEventArgs(exception));
			}
		}

		private void FireDownloadStartedEvent()
		{
			if (this.DownloadStarted != null)
			{
				this.DownloadStarted(this, null);
			}
		}

		private void FireDownloadFailed(ErrorEventArgs e)
		{
			if (this.DownloadFailed != null)
			{
				this.DownloadFailed(this, e);
			}
		}

		private void Event_Bulk_UploadProgressUpdated(object sender, ProgressEventArgs e)
		{
			if (UploadProgressUpdated != null)
			{
				UploadProgressUpdated(this, e);
			}
		}

		private void Event_Bulk_UploadFailed(object sender, ErrorEventArgs e)
		{
			if (this.UploadFailed != null)
			{
				this.UploadFailed(this, e);
			}
		}

		private void Event_Bulk_UploadFinished(object sender, EventArgs e)
		{
			try
			{
				// The end command hands the device the checksum to verify the upload against. A
				// failed command, a device that does not acknowledge it or a DeviceException thrown
				// by a listener ends in UploadFailed; finished listeners get the checksum in
				// UploadFinishedEventArgs.
				if (!Control.SendEndFirmwareUpload(m_uploadChecksum))
					throw new DeviceException("The device did not acknowledge the checksum.");
				if (UploadFinished != null)
				{
					UploadFinished(this, new UploadFinishedEventArgs(m_uploadChecksum));
				}
			}
			catch (DeviceException exception)
			{
				FireUploadFailedEvent("Firmware upload failed because the SendEndFirmwareTransfer vendor command failed. Exception: " + exception.Message);
			}
		}

		private void Event_Bulk_DownloadProgressUpdated(object sender, ProgressEventArgs e)
		{
			if (DownloadProgressUpdated != null)
			{
				DownloadProgressUpdated(this, e);
			}
		}

		private void Event_Bulk_DownloadFailed(object sender, ErrorEventArgs e)
		{
			FireDownloadFailed(e);
		}

		private void Event_Bulk_DownloadFinished(object sender, DownloadFinishedEventArgs e)
		{
			if (DownloadFinished != null)
			{
				DownloadFinished(this, e);
			}
		}

		#endregion
		
		
	}
}
