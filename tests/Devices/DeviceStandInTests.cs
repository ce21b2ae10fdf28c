/*
 * Tests device enumeration, device-change handling and device I/O against the stubs/win32 layer,
 * which finds its per-test folder through the ZALVAZO_STUB_DIR environment variable. StubFolder
 * creates that folder and sets the variable in its constructor. Tests seed reply files with Put,
 * read the logs the stubs write with Log, and remove everything on Dispose. xUnit builds a new
 * test-class instance for each test, so the m_stub field initializer and Dispose give every test
 * its own folder. Because the variable is process-wide, every class that uses it joins the same
 * xUnit collection, and xUnit does not run tests in one collection in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Xunit;
using Zalvazo.Devices;

namespace Zalvazo.Tests.Devices
{
    /// <summary>
    /// A fresh folder for the Windows stand-in (stubs/win32) of each test; the tests that use it
    /// share one collection, since the folder is named by a process-wide environment variable.
    /// </summary>
    public sealed class StubFolder : IDisposable
    {
        /// <summary>
        /// A device interface path in the \\?\ form, so a test can construct and open a Device
        /// directly without enumerating first.
        /// </summary>
        public const string HidLink = @"\\?\HID#VID_06A3&PID_0764#7&2A7D1B3C&0&0000#{4D1E55B2-F16F-11CF-88CB-001111000030}";

        public StubFolder()
        {
            // The "N" format gives 32 hex digits without hyphens, so folders from different tests
            // or runs do not collide.
            Dir = Path.Combine(Path.GetTempPath(), "zalvazo-stub-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            // From here on, every stub call in the process resolves to this folder until the next
            // StubFolder overwrites the variable; Dispose does not clear it.
            Environment.SetEnvironmentVariable("ZALVAZO_STUB_DIR", Dir);
        }

        public string Dir { get; private set; }

        /// <summary>
        /// Returns an empty array when the stub never created the file, so a test can assert an
        /// empty log instead of catching a missing-file error.
        /// </summary>
        public string[] Log(string name)
        {
            string file = Path.Combine(Dir, name);
            return System.IO.File.Exists(file) ? System.IO.File.ReadAllLines(file) : new string[0];
        }

        /// <summary>
        /// Overwrites any existing file; params lets a test list the reply bytes inline.
        /// </summary>
        public void Put(string name, params byte[] data)
        {
            System.IO.File.WriteAllBytes(Path.Combine(Dir, name), data);
        }

        public void Dispose()
        {
            // The recursive delete also removes every log and seeded file the test left behind.
            Directory.Delete(Dir, true);
        }
    }

    [Collection("win32 stand-in")]
    public class DeviceStandInTests : IDisposable
    {
        private readonly StubFolder m_stub = new StubFolder();

        public void Dispose()
        {
            m_stub.Dispose();
        }

        [Fact]
        public void DeviceListEnumeratesThePedalsAndRaisesDeviceAdded()
        {
            // The interface GUID selects which device class the list enumerates; a list built on
            // another GUID sees other devices.
            DeviceList list = new DeviceList(TorontoDevice.InterfaceGuid);
            List<Device> added = new List<Device>();
            list.OnDeviceAdded += (s, e) => added.Add(e.Device);

            list.EnumerateExistingDevices();

            Device device = Assert.Single(added);
            // The event hands out the same instance the list keeps, not a copy.
            Assert.Same(device, list.Devices.Single());
            Assert.Equal(Zalvazo.VidPid.Vid.Zalvazo, device.Vid);
            Assert.Equal(Zalvazo.VidPid.Pid.ProFlightCombatPedals, device.Pid);
            // The link ends with the interface GUID in upper case inside braces, which is why the
            // expected text calls ToUpper.
            Assert.EndsWith("#{" + TorontoDevice.InterfaceGuid.ToString().ToUpper() + "}", device.LinkName);
            Assert.Empty(new List<Device>(Enumerate(XInputDevice.InterfaceGuid)));
        }

        [Fact]
        public void AQueryRemovedDeviceIsClosedThroughItsOwnHandle()
        {
            DeviceList list = new DeviceList(TorontoDevice.InterfaceGuid);
            Device device = new Device(StubFolder.HidLink);
            Assert.True(device.Open(false));
            list.StartListenDevice(device);
            // WM_DEVICECHANGE, DBT_DEVICEQUERYREMOVE: a DEV_BROADCAST_HANDLE (type 6) naming the device's handle.
            IntPtr broadcast = Marshal.AllocHGlobal(64);
            // AllocHGlobal does not zero its memory, so the block is cleared first and every field
            // the test does not write stays zero.
            Marshal.Copy(new byte[64], 0, broadcast, 64);
            Marshal.WriteInt32(broadcast, 4, 6);
            // The handle field follows three 32-bit fields; on 64-bit it is aligned to 8, giving
            // offset 16 instead of 12.
            Marshal.WriteIntPtr(broadcast, IntPtr.Size == 8 ? 16 : 12, device.DeviceHandle.DangerousGetHandle());

            // The hook is called directly with the broadcast pointer as lParam, so no window or
            // message loop is needed; the list must find the device by its handle among the
            // devices it listens to.
            list.WndProcHook(0x0219, 0x8001, broadcast);

            // Freed only after the hook returns; the assertion that follows reads device state,
            // not the buffer.
            Marshal.FreeHGlobal(broadcast);
            Assert.False(device.IsOpen);
        }

        /// <summary>
        /// Builds a fresh list on each call, so results from one enumeration never leak into the
        /// next.
        /// </summary>
        private static IEnumerable<Device> Enumerate(Guid guid)
        {
            DeviceList list = new DeviceList(guid);
            list.EnumerateExistingDevices();
            return list.Devices;
        }

        [Fact]
        public void AMissingHidDeviceThrowsADeviceException()
        {
            // A link that names no stubbed device makes the constructor throw DeviceException
            // rather than return an unopened object.
            Assert.Throws<Zalvazo.Exceptions.DeviceException>(() => new HidDevice(@"\\?\HID#VID_0000&PID_0000#1#{4D1E55B2-F16F-11CF-88CB-001111000030}"));
        }

        [Fact]
        public void TorontoDeviceSendsReportsAndClearsAProfile()
        {
            string link = Enumerate(TorontoDevice.InterfaceGuid).Single().LinkName;
            // The alias reply is the GUID in Guid.ToByteArray layout, which device.Alias must read
            // back as the same GUID.
            m_stub.Put("ioctl_a06.bin", Guid.Parse("37d6eb8c-03a3-4c5d-8f6c-896f31bbe98d").ToByteArray());
            m_stub.Put("ioctl_a08.bin", 1, 0, 0, 0, 2, 0, 0, 0, 3, 0, 0, 0, 4, 0, 0, 0);

            // Set through the static call by link before any instance exists; the instance opened
            // next must report it.
            TorontoDevice.SetActiveProfile(link, @"C:\Profiles\Combat.pr0");

            using (TorontoDevice device = new TorontoDevice(link))
            {
                Assert.True(device.IsProfileActive);
                Assert.Equal(@"C:\Profiles\Combat.pr0", device.Profile);
                Assert.Equal(new Guid("37d6eb8c-03a3-4c5d-8f6c-896f31bbe98d"), device.Alias);
                VersionInfo version = device.Version;
                Assert.Equal("1.2.3.4", version.ToString());
                Assert.True(device.ClearProfile());
                Assert.False(device.IsProfileActive);
                Assert.Equal(string.Empty, device.Profile);
            }
            // Still empty after the device is disposed, so ClearProfile changes state kept outside
            // the instance.
            Assert.Equal(string.Empty, TorontoDevice.GetActiveProfile(link));
            Assert.StartsWith("a00 00000001ffffffff0000", m_stub.Log("ioctl.log")[0]);
        }
    }
}
