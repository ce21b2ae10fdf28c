using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using Zalvazo.Devices;
using Zalvazo.Devices.FirmwareUpdate._505F;
using Zalvazo.Devices.FirmwareUpdate._506F;

namespace Zalvazo.Tests.Devices
{
    /// <summary>
    /// The device classes on the simulated pedals: what they send is read back from the
    /// stand-in's record.
    /// </summary>
    [Collection("win32 stand-in")]
    public class DeviceReportTests : IDisposable
    {
        private readonly StubFolder m_stub = new StubFolder();

        public void Dispose()
        {
            m_stub.Dispose();
        }

        private static string Zeros(int bytes)
        {
            return new string('0', 2 * bytes);
        }

        [Fact]
        public void HidDeviceReaderRaisesTheChangedControlValues()
        {
            // Two input reports: X 0x100, Y 0, Rz 0x3ff, then only Y changes to 5.
            m_stub.Put("read.bin", 0, 0x00, 0x01, 0, 0, 0xff, 0x03, 0, 0x00, 0x01, 5, 0, 0xff, 0x03);
            List<HidControlEventArgs> values = new List<HidControlEventArgs>();
            ManualResetEvent done = new ManualResetEvent(false);
            using (HidDeviceReader reader = new HidDeviceReader(StubFolder.HidLink))
            {
                reader.ControlValueChanged += (s, e) => { lock (values) { values.Add(e); if (values.Count == 4) done.Set(); } };
                Assert.True(reader.StartReadThread());
                Assert.True(done.WaitOne(3000));
            }
            Assert.Equal(new uint[] { 0x10030, 0x10031, 0x10035, 0x10031 }, values.Select(v => v.Id));
            Assert.Equal(new[] { 0x100, 0, 0x3ff, 5 }, values.Select(v => v.Value));
            Assert.Equal(1023, values[2].Sender.Max);
        }

        [Fact]
        public void AnOverlappedDeviceStillReadsWithItsTimeoutAfterAnIoctl()
        {
            using (TorontoDevice device = new TorontoDevice(StubFolder.HidLink))
            {
                device.ReadTimeout = 50;
                Assert.True(device.Open(true));
                Assert.NotNull(device.Version);
                Assert.True(device.InformDeviceOfComputerPowerCycle());
                int read = 0;
                Assert.True(Task.Run(() => device.Read(new byte[7], out read)).Wait(2000));
                Assert.Equal(-1, read);
            }
        }

        [Fact]
        public void DpiDeviceSendsItsDpiAndMode()
        {
            m_stub.Put("ioctl_d22.bin", 0x20, 0x03, 0, 0, 0x40, 0x06, 0, 0);
            using (DpiDevice device = new DpiDevice(StubFolder.HidLink))
            {
                device.Dpi(2, new DpiPair(800, 1600));
                device.SetCurrentDpiMode(3);
                DpiPair dpi = device.Dpi(1);
                Assert.Equal(800, dpi.X);
                Assert.Equal(1600, dpi.Y);
            }
            string[] log = m_stub.Log("ioctl.log");
            Assert.Contains("d23 020000002003000040060000", log);
            Assert.Contains("af3 91003074000000", log);
            Assert.Contains("d22 01000000", log);
        }

        [Fact]
        public void ForceSensDeviceSendsSettingsOnlyWhenSupported()
        {
            Assert.Throws<Zalvazo.Exceptions.DeviceException>(() => new ForceSensDevice(StubFolder.HidLink));
            m_stub.Put("ioctl_fff.bin", 1, 0, 0, 0);
            using (ForceSensDevice device = new ForceSensDevice(StubFolder.HidLink))
            {
                device.SetSetting((ForceAxisID)1, 2, 5);
                device.SetCurrent(5);
            }
            string[] log = m_stub.Log("ioctl.log");
            Assert.Equal("fff " + BitConverter.ToString(ForceSensDevice.InterfaceGuid.ToByteArray()).Replace("-", "").ToLower(), log[0]);
            Assert.Contains("af3 91052171000000", log);
            Assert.Contains("af3 91500072000000", log);
        }

        [Fact]
        public void AmBXDeviceSendsLightAsAPaddedFeatureReport()
        {
            m_stub.Put("ioctl_fff.bin", 1, 0, 0, 0);
            using (AmBXDevice device = new AmBXDevice(StubFolder.HidLink))
            {
                Assert.Equal(0, device.SetLight(1, 0x10, 0x20, 0x30, 0x01020304));
            }
            Assert.Equal(new[] { "a201102030040302" + "01" + Zeros(24) }, m_stub.Log("feature.log"));
        }

        [Fact]
        public void GroupedDeviceSendsGroupCommandsAndReadsItsGroup()
        {
            Guid group = Guid.NewGuid();
            m_stub.Put("feature_08.bin", new byte[] { 8 }.Concat(group.ToByteArray()).ToArray());
            using (GroupedDevice device = new GroupedDevice(StubFolder.HidLink))
            {
                Assert.Equal(group, device.GroupId);
                device.SendGroupCommand(GroupedDevice.Instruction.BroadcastValue, GroupedDevice.Command.LedColour, new byte[] { 1, 2, 3 });
            }
            Assert.Equal(new[] { "090103010203" + Zeros(27) }, m_stub.Log("feature.log"));
        }

        [Fact]
        public void XInputDeviceSendsEachHalfOfItsState()
        {
            m_stub.Put("ioctl_001.bin", 1, 0, 0, 0, 0, 0, 0, 0);
            using (XInputDevice device = new XInputDevice(StubFolder.HidLink))
            {
                device.XUsbEnable = true;
                Assert.True(device.HidEnable);
                Assert.False(device.XUsbEnable);
            }
            Assert.Equal("000 0000000001000000", m_stub.Log("ioctl.log")[0]);
        }

        [Fact]
        public void FirmwareBurningDeviceSendsDldLinesAsChecksummedPackets()
        {
            // One reply per packet; 0x20 only reports bootload mode.
            byte[] replies = new byte[3 * 64];
            replies[1] = replies[65] = replies[129] = 0x20;
            m_stub.Put("read.bin", replies);
            StringBuilder data = new StringBuilder();
            for (int i = 0; i < 64; i++) data.Append(i.ToString("X2"));
            string dld = "00112233445566778899" + "0102" + data + "\r\nAABBCCDDEEFF00112233\r\n";
            List<int> progress = new List<int>();

            FirmwareBurningDevice device = new FirmwareBurningDevice(StubFolder.HidLink);
            device.OnProgressUpdated += (s, e) => progress.Add(e.Value);
            device.UploadDldStream(new MemoryStream(Encoding.ASCII.GetBytes(dld)));
            device.Dispose();

            string head = "00112233445566778899" + "0102";
            Assert.Equal(new[]
            {
                head + "00" + data.ToString(0, 64).ToLower() + "f0" + Zeros(18),
                head + "01" + data.ToString(64, 64).ToLower() + "f1" + Zeros(18),
                "aabbccddeeff00112233" + Zeros(54),
            }, m_stub.Log("write.log"));
            Assert.Equal(new[] { 0, 1, 2 }, progress);
        }

        [Fact]
        public void FirmwareFileHeaderIsSentAsItWasRead()
        {
            byte[] file = new byte[] { 30, 0, 0, 0 }
                .Concat(FirmwareTransfer.InterfaceGuid.ToByteArray())
                .Concat(new byte[] { 0xa3, 0x06, 0x64, 0x07, 0x00, 0x01, 9, 8, 7, 6 }).ToArray();
            FirmwareUpdateFile firmware = new FirmwareUpdateFile();
            firmware.Read(file);

            Assert.Equal(Zalvazo.VidPid.Pid.ProFlightCombatPedals, firmware.Header.Pid);
            Assert.Equal(new byte[] { 9, 8, 7, 6 }, firmware.Data);
            byte[] header = new byte[firmware.Header.Size];
            firmware.Header.Serialize(ref header);
            Assert.Equal(file.Take(26), header);
            Assert.Throws<InvalidDataException>(() => new FirmwareUpdateFile().Read(file.Take(28).ToArray()));
        }

        [Fact]
        public void FirmwareFileStreamShorterThanItsHeaderSaysIsRejected()
        {
            byte[] file = new byte[28];
            file[0] = 30;
            Assert.Throws<InvalidDataException>(() => new FirmwareUpdateFile().Read(new BinaryReader(new MemoryStream(file))));
        }
    }
}
