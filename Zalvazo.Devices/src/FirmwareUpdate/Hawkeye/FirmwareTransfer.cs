/*
 * Drives a firmware update over HID feature reports for one device chosen by vendor and product
 * ID. The report classes pack and unpack the three feature reports the protocol uses: a mode
 * report, a data report that carries up to 512 bytes at an offset, and a status report with a
 * version. FirmwareTransfer waits for a matching device through a DeviceList and finds each
 * report's ID by matching the usages in the device's feature value capabilities. On a thread-pool
 * thread it then walks the device from idle through update, verify, test and commit, reporting
 * through ProgressChanged and ending in Finished or in Error with ErrorMessage set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.ComponentModel;
using Zalvazo.Devices.NativeMethods;
using Zalvazo.Exceptions;

namespace Zalvazo.Devices.FirmwareUpdate.Hawkeye
{
    /// <summary>
    /// Each report class here writes ReportId as byte 0 of the packed report and reads it from byte
    /// 0 when parsing one.
    /// </summary>
    internal abstract class Report
    {
        protected byte ReportId { get; set; }
    }
    internal abstract class InputReport : Report
    { }
    internal abstract class FeatureReport : Report
    {
        /// <summary>
        /// Packs the report into the byte array that SetFeature sends, report ID first.
        /// </summary>
        public abstract byte[] GetReport();
    }
    internal class UpdateDataReport : FeatureReport
    {
        /// <summary>
        /// Largest payload one data report carries; the 0x200-byte chunks in UpdateFirmware match
        /// it.
        /// </summary>
        private const int MAX_DATA_SIZE = 512;

        /// <summary>
        /// Parses a report laid out as ID, 4-byte little-endian offset, 2-byte little-endian count,
        /// then the payload. Count is capped at 512, and the array must hold at least 7 + count
        /// bytes. Example: bytes 1..6 of 00 04 00 00 00 02 give offset 0x400 and count 512.
        /// </summary>
        public UpdateDataReport(byte[] report)
        {
            ReportId = report[0];
            Offset = (uint)(report[1] + (report[2] << 8) + (report[3] << 16) + (report[4] << 24));
            int count = report[5] + (report[6] << 8);
            count = Math.Min(count, MAX_DATA_SIZE);
            Data = new byte[count];
            for (int i = 0; i < count; i++)
            {
                Data[i] = report[7 + i];
            }
        }

        /// <summary>
        /// Builds a report to send; data is kept as given, and GetReport sends at most its first
        /// 512 bytes.
        /// </summary>
        public UpdateDataReport(byte reportId, uint offset, byte[] data)
        {
            ReportId = reportId;
            Offset = offset;
            Data = data;
        }

        public UInt32 Offset { get; set; }
        public byte[] Data { get; set; }

        public override byte[] GetReport()
        {
            // Always 519 bytes, the 7 header bytes plus the full payload area, so a short last
            // chunk leaves the rest of the area zero.
            byte[] report = new byte[2 + 4 + 1 + MAX_DATA_SIZE];
            report[0] = ReportId;
            report[1] = (byte)((Offset >> 0) & 0xff);
            report[2] = (byte)((Offset >> 8) & 0xff);
            report[3] = (byte)((Offset >> 16) & 0xff);
            report[4] = (byte)((Offset >> 24) & 0xff);
            // Data longer than 512 bytes is cut to 512 here, and the count field tells how much of
            // the payload area is filled. Example: a 276-byte last chunk (0x114) writes count
            // bytes 0x14 and 0x01.
            int count = Math.Min(Data.Length, MAX_DATA_SIZE);
            report[5] = (byte)((count >> 0) & 0xff);
            report[6] = (byte)((count >> 8) & 0xff);
            for (int i = 0; i < count; i++)
            {
                report[7 + i] = Data[i];
            }
            return report;
        }
    }

    /// <summary>
    /// Byte 0 is the ID and byte 1 the UpdateMode value; any byte casts to the enum even if it
    /// names no member.
    /// </summary>
    internal class UpdateModeReport : FeatureReport
    {
        public UpdateModeReport(byte[] report)
        {
            ReportId = report[0];
            Mode = (UpdateMode)report[1];
        }
        public UpdateModeReport(byte reportId, UpdateMode mode)
        {
            ReportId = reportId;
            Mode = mode;
        }

        public UpdateMode Mode { get; set; }

        public override byte[] GetReport()
        {
            byte[] report = new byte[2];
            report[0] = ReportId;
            report[1] = (byte)Mode;
            return report;
        }
    }

    /// <summary>
    /// Status report: ID, status byte, then a 16-bit little-endian version; GetReport packs the
    /// same four bytes back.
    /// </summary>
    internal class UpdateStatusReport : FeatureReport
    {
        public UpdateStatusReport(byte[] report)
        {
            ReportId = report[0];
            Status = (UpdateStatus)report[1];
            // Example: bytes 2 and 3 of 0x23 and 0x01 give Version 0x0123.
            Version = (ushort)(report[2] + (report[3] << 8));
        }

        public UpdateStatus Status { get; set; }
        public ushort Version { get; set; }
        /// <summary>
        /// With Version 0x0123 these give MajorVersion 1, MinorVersion 2 and SubMinorVersion 3; the
        /// two Bovine properties read the bytes the other way round, 0x23 and 0x01.
        /// </summary>
        public byte MajorVersion { get { return (byte)((Version >> 8) & 0xff); } }
        public byte MinorVersion { get { return (byte)((Version >> 4) & 0x0f); } }
        public byte SubMinorVersion { get { return (byte)(Version & 0x0f); } }
        public byte BovineMajorVersion { get { return (byte)((Version >> 0) & 0xff); } }
        public byte BovineMinorVersion { get { return (byte)((Version >> 8) & 0xff); } }

        public override byte[] GetReport()
        {
            byte[] report = new byte[1 + 1 + 2];
            report[0] = ReportId;
            report[1] = (byte)Status;
            report[2] = (byte)((Version >> 0) & 0xff);
            report[3] = (byte)((Version >> 8) & 0xff);
            return report;
        }
    }

    /// <summary>
    /// The constructor only subscribes to device arrivals; Start begins the search. m_state and
    /// m_device are shared between the device list's event handler and the pool thread running
    /// UpdateFirmware.
    /// </summary>
    public class FirmwareTransfer : IDisposable
    {
        ushort m_vid;
        ushort m_pid;
        /// <summary>
        /// Lists devices of the HID interface class; its OnDeviceAdded event is the only way a
        /// device enters the update.
        /// </summary>
        private DeviceList m_deviceList = new DeviceList(HidDevice.InterfaceGuid);
        private HidDevice m_device = null;
        /// <summary>
        /// Raw firmware image, sent unchanged in 512-byte chunks from offset 0.
        /// </summary>
        private byte[] m_firmware;
        /// <summary>
        /// Set once UpdateFirmware opens the device; a zero ID means that report was not found, and
        /// the Get/Set helpers then throw NotSupportedException.
        /// </summary>
        private ReportIdSet m_reportIds;
        private State m_state = State.Stopped;

        /// <summary>
        /// Text of the current step, reused by ProgressStep and StopStep.
        /// </summary>
        private string m_stepText;

        public FirmwareTransfer(ushort vid, ushort pid, byte[] update)
        {
            m_vid = vid;
            m_pid = pid;
            m_firmware = update;
            m_deviceList.OnDeviceAdded += new EventHandler<DeviceChangeEventArgs>(Event_OnDeviceAdded);
        }
        ~FirmwareTransfer()
        { Dispose(); }

        public enum State
        {
            Stopped,
            WaitingForDevice,
            UpdatingFirmware,
            Finished,
            Error
        }

        public event ProgressChangedEventHandler ProgressChanged;

        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Accepts a device only if its top-level collection is usage page 0xff00, usage 1, and all
        /// three protocol reports are found in its feature value capabilities. Event_OnDeviceAdded
        /// uses it as the filter.
        /// </summary>
        public static bool CapsMatch(HID.HIDP_CAPS deviceCaps, HID.HIDP_VALUE_CAPS[] valueCaps)
        {
            if (deviceCaps.UsagePage != 0xff00 || deviceCaps.Usage != 0x0001) return false;
            ReportIdSet reportIds = FirmwareTransfer.FindReportIds(valueCaps);
            if (reportIds.UPDATE_MODE == 0 || reportIds.UPDATE_DATA == 0 || reportIds.UPDATE_STATUS == 0) return false;
            return true;
        }

        /// <summary>
        /// Only the device list is released; nulling the field makes a second call do nothing.
        /// Removing a new delegate works because delegate equality compares target and method.
        /// </summary>
        public void Dispose()
        {
            if (m_deviceList != null)
            {
                m_deviceList.OnDeviceAdded -= new EventHandler<DeviceChangeEventArgs>(Event_OnDeviceAdded);
                m_deviceList.Dispose();
                m_deviceList = null;
            }
        }

        /// <summary>
        /// Goes through SetState, so ProgressChanged also fires for WaitingForDevice.
        /// </summary>
        public void Start()
        {
            SetState(State.WaitingForDevice);
        }

        /// <summary>
        /// Maps each report ID to the set of full usages, usage page in the high 16 bits and usage
        /// in the low 16. A range adds every usage in it, so page 0xff00 with usages 2..4 adds
        /// 0xff000002, 0xff000003 and 0xff000004; capabilities sharing an ID merge into one set.
        /// </summary>
        private static Dictionary<byte, HashSet<uint>> ParseReports(HID.HIDP_VALUE_CAPS[] valueCaps)
        {
            Dictionary<byte, HashSet<uint>> reports = new Dictionary<byte, HashSet<uint>>();
            foreach (HID.HIDP_VALUE_CAPS caps in valueCaps)
            {
                HID.HIDP_VALUE_CAPS c = caps;

                HashSet<uint> report;
                if (reports.ContainsKey(c.ReportId))
                {
                    report = reports[c.ReportId];
                }
                else
                {
                    report = new HashSet<uint>();
                    reports[c.ReportId] = report;
                }

                ushort usagePage = c.UsagePage;
                uint usageMin = (((uint)usagePage) << 16) + c.Union.Range.UsageMin;
                uint usageMax = (c.IsRange != 0) ? ((((uint)usagePage) << 16) + c.Union.Range.UsageMax) : usageMin;
                // A reversed min and max are swapped so the loop below still covers the range.
                if (usageMin > usageMax)
                {
                    uint tmp = usageMin;
                    usageMin = usageMax;
                    usageMax = tmp;
                }

                for (uint usage = usageMin; usage <= usageMax; usage++)
                {
                    report.Add(usage);
                }
            }

            return reports;
        }

        /// <summary>
        /// Returns the lowest report ID whose usage set equals the given usages exactly, with none
        /// extra and none missing, or null when no ID does. Sorting makes the choice fixed when
        /// several IDs match.
        /// </summary>
        private static byte? FindReport(Dictionary<byte, HashSet<uint>> reports, IEnumerable<uint> usages)
        {
            List<byte> reportIds = reports.Keys.ToList();
            reportIds.Sort();

            HashSet<uint> haystack = new HashSet<uint>(usages);
            foreach (byte reportId in reportIds)
            {
                HashSet<uint> report = reports[reportId];
                bool match = true;
                // The two loops test containment both ways, which together is set equality.
                foreach (uint x in report)
                    if (!haystack.Contains(x)) match = false;
                foreach (uint x in haystack)
                    if (!report.Contains(x)) match = false;
                if (match) return reportId;
            }
            return null;
        }

        /// <summary>
        /// Resolves the three protocol reports; one not found becomes 0, which CapsMatch and the
        /// Get/Set helpers treat as unsupported.
        /// </summary>
        private static ReportIdSet FindReportIds(HID.HIDP_VALUE_CAPS[] valueCaps)
        {
            ReportIdSet ids = new ReportIdSet();

            var reports = ParseReports(valueCaps);
            ids.UPDATE_MODE = FindReport(reports, new uint[] { 0xff000001 }) ?? 0x00;
            ids.UPDATE_DATA = FindReport(reports, new uint[] { 0xff000002, 0xff000003, 0xff000004 }) ?? 0x00;
            // The status report may carry two or three usages; the two-usage form is tried first.
            ids.UPDATE_STATUS = FindReport(reports, new uint[] { 0xff000005, 0xff000006 }) ??
                                FindReport(reports, new uint[] { 0xff000005, 0xff000006, 0xff000007 }) ??
                                0x00;

            return ids;
        }

        /// <summary>
        /// Report IDs of the mode, data and status reports on the current device.
        /// </summary>
        public class ReportIdSet
        {
            public byte UPDATE_MODE { get; set; }
            public byte UPDATE_DATA { get; set; }
            public byte UPDATE_STATUS { get; set; }
        }

        /// <summary>
        /// Records the state and announces it with percentage 0 and the State as UserState; step
        /// progress passes a string instead, so handlers tell the two apart by type. Entering
        /// WaitingForDevice clears the device and starts listening; entering UpdatingFirmware runs
        /// the update on a pool thread so the thread that found the device is not blocked.
        /// </summary>
        private void SetState(State value)
        {
            m_state = value;
            if (ProgressChanged != null) ProgressChanged(this, new ProgressChangedEventArgs(0, m_state));

            switch (m_state)
            {
            case State.WaitingForDevice:
                // Cleared so the first check in Event_OnDeviceAdded lets a new device through.
                m_device = null;
                m_deviceList.StartListen();
                m_deviceList.EnumerateExistingDevices();
                break;

            case State.UpdatingFirmware:
                System.Threading.ThreadPool.QueueUserWorkItem(stateInfo => UpdateFirmware());
                break;
            }
        }

        private void SetProgress(string step, int percentage)
        {
            if (ProgressChanged != null) ProgressChanged(this, new ProgressChangedEventArgs(percentage, step));
        }

        /// <summary>
        /// A step reports "text..." while running and "text completed." at 100; starting one resets
        /// the percentage to 0.
        /// </summary>
        private void StartStep(string text)
        {
            m_stepText = text;
            SetProgress(m_stepText + "...", 0);
        }

        private void ProgressStep(int progress)
        {
            SetProgress(m_stepText + "...", progress);
        }

        private void StopStep()
        {
            SetProgress(m_stepText + " completed.", 100);
        }

        private byte[] GetFeature(byte reportId)
        {
            return m_device.GetFeature(reportId, 0);
        }

        /// <summary>
        /// Returns false without a device or when the device returns a nonzero error from the set
        /// call.
        /// </summary>
        private bool SetFeature(FeatureReport report)
        {
            if (m_device == null) return false;
            byte[] data = report.GetReport();
            int error = m_device.SetFeature(data, 0);
            return error == 0;
        }

        /// <summary>
        /// Each Get helper reads a feature report by its discovered ID and parses it; a zero ID
        /// throws NotSupportedException and a null read throws Exception.
        /// </summary>
        private UpdateModeReport GetMode()
        {
            if (m_reportIds.UPDATE_MODE == 0)
                throw new NotSupportedException("The device doesn't support the Northwind HID firmware update protocol.");
            var report = GetFeature(m_reportIds.UPDATE_MODE);
            if (report == null) throw new Exception("Could not query device mode.");
            return new UpdateModeReport(report);
        }

        /// <summary>
        /// ignoreErrors is set for the TEST and COMMIT changes, which are checked afterwards by
        /// reopening the device and reading the mode, and for the return to IDLE after a failed
        /// verify. Otherwise a failure throws with a fresh status read in the message.
        /// </summary>
        private void SetMode(UpdateMode mode, bool ignoreErrors)
        {
            if (m_reportIds.UPDATE_MODE == 0)
                throw new NotSupportedException("The device doesn't support the Northwind HID firmware update protocol.");
            bool status = SetFeature(new UpdateModeReport(m_reportIds.UPDATE_MODE, mode));
            if (!status && !ignoreErrors) throw new Exception(String.Format("Could not set device into {0} mode (status is {1}).", mode.ToString(), this.GetStatus().Status.ToString()));
        }

        private UpdateDataReport GetData()
        {
            if (m_reportIds.UPDATE_DATA == 0)
                throw new NotSupportedException("The device doesn't support the Northwind HID firmware update protocol.");
            var report = GetFeature(m_reportIds.UPDATE_DATA);
            if (report == null) throw new Exception("Could not query device data.");
            return new UpdateDataReport(report);
        }

        private UpdateStatusReport GetStatus()
        {
            if (m_reportIds.UPDATE_STATUS == 0)
                throw new NotSupportedException("The device doesn't support the Northwind HID firmware update protocol.");
            var report = GetFeature(m_reportIds.UPDATE_STATUS);
            if (report == null) throw new Exception("Could not query device status.");
            return new UpdateStatusReport(report);
        }

        /// <summary>
        /// Owns the device for the whole run on the pool thread. The order is idle check, update
        /// mode, data, verify, test and commit, each checked by reading the mode or status back;
        /// any exception lands in the catch, which stores its message and moves to State.Error.
        /// </summary>
        private void UpdateFirmware()
        {
            try
            {
                // A zero timeout only checks; a nonzero result means an installation is still
                // pending.
                uint status = Cfgmgr32.CMP_WaitNoPendingInstallEvents(0);
                if (status != 0)
                {
                    StartStep("Waiting for device installation to complete");
                    // Close our handle then wait for install events that might still hold a handle to our device.
                    // Then open our handle again.
                    m_device.Close();
                    // Waits up to 20 seconds (20 * 1000 ms) for pending installations to end.
                    status = Cfgmgr32.CMP_WaitNoPendingInstallEvents(20 * 1000);
                    if (status != 0)
                    {
                        throw new Exception("A device installation is pending. Please wait for that to complete and start again.");
                    }
                }

                StartStep("Opening device");
                m_device.Open(false);
                // The IDs come from the opened device, so they must be resolved before any Get/Set
                // helper runs.
                m_reportIds = FindReportIds(m_device.FeatureValueCapabilities);

                StartStep("Checking initial state");
                UpdateModeReport mode = GetMode();
                // A device left in UPDATE mode is first returned to IDLE so a new update can
                // start.
                if (mode.Mode == UpdateMode.UPDATE)
                {
                    StartStep("Cancelling previously interrupted update");
                    SetMode(UpdateMode.IDLE, false);
                    mode = GetMode();
                }
                if (mode.Mode != UpdateMode.IDLE) throw new Exception("Device is not in idle mode.");
                UpdateStatusReport status2 = GetStatus();
                // Both mode and status must read IDLE before the update starts.
                if (status2.Status != UpdateStatus.IDLE) throw new Exception("Device has a pending idle error.");

                StartStep("Starting update");
                SetMode(UpdateMode.UPDATE, false);
                mode = GetMode();
                if (mode.Mode != UpdateMode.UPDATE) throw new Exception("Could not set device into update mode.");
                status2 = GetStatus();
                // Status OPEN confirms the device now accepts data.
                if (status2.Status != UpdateStatus.OPEN) throw new Exception("Device has a pending update error.");

                StartStep("Sending data");

                // Chunks of 0x200 bytes match MAX_DATA_SIZE, and offset is the byte position in
                // the image; an empty image sends nothing. Example: a 1300-byte image sends 512
                // bytes at 0, 512 at 512 and 276 at 1024, reporting 39, 78 and 100 percent.
                for (uint offset = 0; offset < m_firmware.Length; offset += 0x200)
                {
                    byte[] content = m_firmware.Skip((int)offset).Take(0x200).ToArray();
                    if (m_reportIds.UPDATE_DATA == 0)
                        throw new NotSupportedException("The device doesn't support the Northwind HID firmware update protocol.");
                    bool status3  = SetFeature(new UpdateDataReport(m_reportIds.UPDATE_DATA, offset, content));
                    if (!status3) throw new Exception(String.Format("Could not send firmware content (status is {0}).", this.GetStatus().Status.ToString()));
                    this.ProgressStep((int)Math.Floor((offset + content.Length) * 100.0 / m_firmware.Length));
                }

                StartStep("Switching to verify mode");
                SetMode(UpdateMode.VERIFY, false);

                mode = GetMode();
                if (mode.Mode != UpdateMode.VERIFY) throw new Exception("Could not switch the device to verify mode.");

                StartStep("Polling for completion");

                int poll = 0;
                status2 = GetStatus();
                // Polls while BUSY, up to 10 more reads 100 ms apart, about one second in all; any
                // result other than COMPLETE returns the device to IDLE and fails.
                for (; status2.Status == UpdateStatus.BUSY && poll < 10; status2 = GetStatus())
                { poll++; Thread.Sleep(100); }
                if (status2.Status != UpdateStatus.COMPLETE)
                {
                    SetMode(UpdateMode.IDLE, true);
                    throw new Exception(String.Format("Update failed (status is {0}).", status2.Status.ToString()));
                }

                StartStep("Switching to test mode");

                // After TEST the handle is closed and reopened up to 10 times, 2 seconds apart,
                // until the mode can be read. If every attempt throws, mode still holds the VERIFY
                // value read earlier, so the check below fails.
                this.SetMode(UpdateMode.TEST, true);
                for (int retry = 0; retry < 10; retry++)
                {
                    try
                    {
                        m_device.Close();
                        Thread.Sleep(2000);
                        m_device.Open(false);

                        mode = this.GetMode();
                        break;
                    }
                    catch (Exception)
                    {
                        StartStep(String.Format("Switching to test mode... (attempt {0}/10)", retry + 2));
                    }
                }
                if (mode.Mode != UpdateMode.TEST) throw new Exception("Could not switch the device to test mode.");

                StartStep("Commiting change");

                // Same reopen loop after COMMIT; a successful commit is read back as IDLE mode,
                // not COMMIT.
                this.SetMode(UpdateMode.COMMIT, true);
                for (int retry = 0; retry < 10; retry++)
                {
                    try
                    {
                        m_device.Close();
                        Thread.Sleep(2 * 1000);
                        m_device.Open(false);

                        mode = this.GetMode();
                        break;
                    }
                    catch (Exception)
                    {
                        StartStep(String.Format("Commiting change... (attempt {0}/10)", retry + 2));
                    }
                }
                if (mode.Mode != UpdateMode.IDLE) throw new Exception("Could not switch the device to commit mode.");

                m_device.Close();

                SetState(State.Finished);
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                SetState(State.Error);
            }
        }

        /// <summary>
        /// Runs on the device list's event. Only the first device with the configured VID and PID
        /// that arrives while waiting is taken; a DeviceException while opening it counts as no
        /// match, and a device that fails CapsMatch is disposed.
        /// </summary>
        private void Event_OnDeviceAdded(object sender, DeviceChangeEventArgs e)
        {
            // Ignore if we already have a device.
            if (m_device != null) return;

            // Open the device if we are in appropriate state and the device is the right type.
            if (m_state == State.WaitingForDevice && e.Device.Vid == m_vid && e.Device.Pid == m_pid)
            {
                HidDevice dev = null;
                try { dev = new HidDevice(e.Device.LinkName); }
                catch (DeviceException) { dev = null; }
                if (dev != null)
                {
                    if (CapsMatch(dev.Capabilities, dev.FeatureValueCapabilities))
                    {
                        // StopListen is queued on the pool rather than called from inside the
                        // device list's own event.
                        System.Threading.ThreadPool.QueueUserWorkItem(stateInfo =>
                        {
                            m_deviceList.StopListen();
                        });

                        // Set before SetState so later arrivals stop at the first check.
                        m_device = dev;
                        SetState(State.UpdatingFirmware);
                    }
                    else dev.Dispose();
                }
            }
        }
    }
}
