/*
 * Runs each firmware updater (505F, 506C, 506F, Hawkeye, I3000) from its public entry to the event
 * or return that ends it, against the stubs/win32 layer. Each test seeds device replies or memory
 * into its StubFolder and starts the upload. It then waits on a ManualResetEvent that the end
 * handlers set, with a timeout, so a stalled upload fails instead of hanging. Finally it compares
 * the stub's write, ioctl, winusb, feature or dfu log with hex built from the same Image bytes.
 * Link, Hex and Image are shared helpers, and Image's pattern lets each chunk's offset be told
 * apart in the logs.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;
using Zalvazo.Devices;

namespace Zalvazo.Tests.Devices
{
    /// <summary>
    /// Each firmware updater from its public entry to the event that ends it, on the Windows
    /// stand-in's devices: the pedals on the update interfaces and its HID bootloader.
    /// </summary>
    [Collection("win32 stand-in")]
    public class FirmwareUpdateTests : IDisposable
    {
        /// <summary>
        /// Created per test instance and deleted in Dispose, so seeded files never carry over
        /// between tests.
        /// </summary>
        private readonly StubFolder m_stub = new StubFolder();

        public void Dispose()
        {
            m_stub.Dispose();
        }

        /// <summary>
        /// Takes the last device the interface enumerates; Last throws InvalidOperationException if
        /// none is found.
        /// </summary>
        private static string Link(Guid guid)
        {
            DeviceList list = new DeviceList(guid);
            list.EnumerateExistingDevices();
            return list.Devices.Last().LinkName;
        }

        private static string Hex(byte[] data, int index, int count)
        {
            // Lowercase two-digit hex, matching the stub logs; Skip and Take clip at the array
            // end, so an oversized count yields fewer digits instead of throwing.
            return string.Concat(data.Skip(index).Take(count).Select(b => b.ToString("x2")));
        }

        private static byte[] Image(int length)
        {
            // The byte cast truncates in unchecked context, e.g. i = 37 gives 259, stored as 3, so
            // the pattern stays deterministic over any length.
            return Enumerable.Range(0, length).Select(i => (byte)(i * 7)).ToArray();
        }

        // The device memory the vendor-in request reads: VID, then PID (words 0 and 1).
        private void PutPedalsMemory()
        {
            m_stub.Put("memory.bin", 0xA3, 0x06, 0x64, 0x07);
        }

        // A firmware file of the 505F bootloader: a short first line naming the ids, then one line
        // of block 1 with 64 data bytes.
        private byte[] DldFile()
        {
            // The data is written in upper case, as a file would hold it, while the stub logs in
            // lower case, which is why the expectations lower it again. The second line holds a
            // 10-byte prefix, block number 0001 and 64 data bytes, 76 bytes in all.
            return Encoding.ASCII.GetBytes("000006A30764FFFFFFFF\r\n0102030405060708090A0001" + Hex(Image(64), 0, 64).ToUpper() + "\r\n");
        }

        /// <summary>
        /// Each 64-byte block of replies is what the device returns for one packet; the result is
        /// the end state followed by the write log.
        /// </summary>
        private string[] Upload505F(params byte[] replies)
        {
            PutPedalsMemory();
            m_stub.Put("read.bin", replies);
            var upload = new Zalvazo.Devices.FirmwareUpdate._505F.FirmwareUpload();
            string end = null;
            var done = new ManualResetEvent(false);
            // Each handler assigns end before Set, so the value is already written when WaitOne
            // returns on the test thread.
            upload.UploadComplete += (s, e) => { end = "complete"; done.Set(); };
            upload.UploadFailed += (s, e) => { end = "failed: " + e.Message; done.Set(); };
            var device = new Zalvazo.Devices.FirmwareUpdate._505F.FirmwareBurningDevice(Link(Zalvazo.Devices.FirmwareUpdate._505F.FirmwareBurningDevice.InterfaceGuid));

            upload.StartFirmwareUpload(device, DldFile());

            // Fails the test if neither event fires within five seconds.
            Assert.True(done.WaitOne(5000));
            return new[] { end }.Concat(m_stub.Log("write.log")).ToArray();
        }

        [Fact]
        public void BurningDeviceUploadSendsEachLineAsPacketsAndCompletes()
        {
            // Three zeroed replies, one per packet, all read as success.
            string[] log = Upload505F(new byte[3 * 64]);

            Assert.Equal("complete", log[0]);
            Assert.Equal(3, log.Length - 1);
            // The 10-byte first line is sent alone, padded with zeros to 64 bytes: 20 hex digits
            // plus 108 zeros make 128.
            Assert.Equal("000006a30764ffffffff" + new string('0', 108), log[1]);
            // The 76-byte line goes out in two packets. Each repeats the prefix and block number,
            // then adds a packet index byte and 32 data bytes: 10 + 2 + 1 + 32 = 45 bytes, which
            // is the 90 hex digits compared.
            Assert.Equal("0102030405060708090a" + "0001" + "00" + Hex(Image(64), 0, 32), log[2].Substring(0, 90));
            // The second packet skips the 20-digit prefix and carries index 01 with bytes 32 to
            // 63: 2 + 1 + 32 = 35 bytes, or 70 digits.
            Assert.Equal("0001" + "01" + Hex(Image(64), 32, 32), log[3].Substring(20, 70));
        }

        [Fact]
        public void BurningDeviceReplyWithAnErrorFlagEndsInUploadFailed()
        {
            byte[] replies = new byte[3 * 64];
            // Sets byte 1 of the second reply; the log then holds only two writes, so the upload
            // stops before the third packet.
            replies[64 + 1] = 0x04;

            string[] log = Upload505F(replies);

            Assert.StartsWith("failed: ", log[0]);
            Assert.Equal(2, log.Length - 1);
        }

        [Fact]
        public void BulkTransferSendsTheStartCommandTheImageInPacketsThenTheChecksum()
        {
            string link = Link(Zalvazo.Devices.FirmwareUpdate._506C.FirmwareTransfer.InterfaceGuid);
            var transfer = new Zalvazo.Devices.FirmwareUpdate._506C.FirmwareTransfer();
            // Control and bulk endpoints are opened on the same enumerated link.
            transfer.Control = new Zalvazo.Devices.FirmwareUpdate._506C.FirmwareTransferDeviceControl(link);
            transfer.Bulk = new Zalvazo.Devices.WinUSB.DataBulkEndpointDevice(link);
            var done = new ManualResetEvent(false);
            transfer.UploadFinished += (s, e) => done.Set();
            byte[] image = Image(150);
            // The device acknowledges the end command (vendor-in, index 351) with 1.
            byte[] memory = new byte[2 * 351 + 1];
            memory[2 * 351] = 1;
            m_stub.Put("memory.bin", memory);

            transfer.UploadFirmware(image);

            Assert.True(done.WaitOne(5000));
            transfer.Bulk = null;
            // The 150-byte image goes out in 64-byte bulk packets, 64 + 64 + 22, each logged on
            // its own line.
            Assert.Equal(new[] { "01 " + Hex(image, 0, 64), "01 " + Hex(image, 64, 64), "01 " + Hex(image, 128, 22) }, m_stub.Log("winusb.log"));
            // A 16-bit sum of the bytes that wraps modulo 65536; BitConverter is little-endian on
            // Windows, so the low byte comes first in the expected payload.
            ushort checksum = (ushort)image.Sum(b => b);
            // Two control requests: the start command, then the end command carrying the checksum.
            Assert.Equal(new[] { "af3 916c505f010000", "af2 90" + Hex(BitConverter.GetBytes(checksum), 0, 2) + "5f010000" }, m_stub.Log("ioctl.log"));
        }

        [Fact]
        public void BurningDeviceOfAnOlderRevisionTakesTheHeaderThenTheData()
        {
            PutPedalsMemory();
            byte[] image = Image(100);
            byte[] file = new byte[26 + image.Length];
            // The header's first four bytes hold the whole file's length as a 32-bit value: 26 +
            // 100 = 126.
            BitConverter.GetBytes(file.Length).CopyTo(file, 0);
            // Six bytes at offset 20, the first four matching what PutPedalsMemory places in
            // memory.bin.
            new byte[] { 0xA3, 0x06, 0x64, 0x07, 0x01, 0x02 }.CopyTo(file, 20);
            image.CopyTo(file, 26);
            var update = new Zalvazo.Devices.FirmwareUpdate._506F.FirmwareUpdateFile();
            update.Read(file);
            var transfer = new Zalvazo.Devices.FirmwareUpdate._506F.FirmwareTransfer(update, false);
            var states = new StringBuilder();
            // Records Progress each time the transfer reports a change, building the
            // space-separated state trail asserted below.
            transfer.ProgressUpdated += (s, e) => states.Append(transfer.Progress).Append(' ');

            transfer.Start();
            // The trail is checked right after this call with no wait, so every state up to
            // Stopped must have been raised by the time it returns.
            transfer.UploadFirmware();

            Assert.Equal("AttachBurningDevice FoundBurningDevice UpdatingFirmware Finished Stopped ", states.ToString());
            // Two writes: the whole 26-byte header, then all 100 image bytes in one write.
            Assert.Equal(new[] { Hex(file, 0, 26), Hex(image, 0, 100) }, m_stub.Log("write.log"));
        }

        /// <summary>
        /// Shared by the Hawkeye and I3000 tests. Only Finished or Error ends the wait; other
        /// progress reports are ignored.
        /// </summary>
        private object RunToEnd(Action<ProgressChangedEventHandler> subscribe, Action start)
        {
            object end = null;
            var done = new ManualResetEvent(false);
            subscribe((s, e) =>
            {
                // Compared through ToString, so the check holds whether UserState carries an enum
                // or a string.
                if (e.UserState != null && (e.UserState.ToString() == "Finished" || e.UserState.ToString() == "Error"))
                {
                    end = e.UserState;
                    done.Set();
                }
            });
            start();
            // A ten-second limit, twice the other tests', before the test fails.
            Assert.True(done.WaitOne(10000));
            return end;
        }

        [Fact]
        public void HidBootloaderTakesTheImageInDataReportsThroughAllModes()
        {
            byte[] image = Image(600);
            var transfer = new Zalvazo.Devices.FirmwareUpdate.Hawkeye.FirmwareTransfer(0x04D9, 0x8022, image);

            object end = RunToEnd(h => transfer.ProgressChanged += h, transfer.Start);

            Assert.Equal("Finished", end.ToString());
            string[] reports = m_stub.Log("feature.log");
            // The first two hex digits are the report id: one 01 report, two 02 data reports for
            // the image, then three more 01 reports.
            Assert.Equal(new[] { "0101", "0200", "0200", "0102", "0103", "0104" }, reports.Select(r => r.Substring(0, 4)).ToArray());
            // A data report is id 02, a 4-byte little-endian address, a 2-byte little-endian
            // length, then the bytes: the first carries address 0 and length 0x200 = 512.
            Assert.StartsWith("02" + "00000000" + "0002" + Hex(image, 0, 512), reports[1]);
            // The second starts at address 512 ("00020000") with length 88 = 0x58 ("5800"); the
            // padding after the 88 bytes starts with zero.
            Assert.StartsWith("02" + "00020000" + "5800" + Hex(image, 512, 88) + "00", reports[2]);
            transfer.Dispose();
        }

        [Fact]
        public void DfuUpdateLoadsTheImageAndRunsEveryBootloaderStep()
        {
            byte[] image = Image(300);
            var transfer = new Zalvazo.Devices.FirmwareUpdate.I3000.FirmwareTransfer(image);

            object end = RunToEnd(h => transfer.ProgressChanged += h, transfer.Start);

            Assert.Equal("Finished", end.ToString());
            // The steps must run in this order; the verify length 012c is 0x12c = 300, the image
            // length.
            Assert.Equal(new[] { "ConnectToBootloader", "LoadProgdata " + Hex(image, 0, 300), "EraseByAddr 0000 ffff 0000", "Program 0000",
                "VerifyByAddr 0000 012c 0000", "ExecuteProgramFrom 0002", "SwitchToUserProgram", "DisConnectBootloader" }, m_stub.Log("dfu.log"));
            transfer.Dispose();
        }
    }
}
