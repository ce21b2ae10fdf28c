using System;
using System.Linq;
using Xunit;
using Zalvazo.Devices;
using Zalvazo.Devices.Sensors;

namespace Zalvazo.Tests.Devices
{
    /// <summary>
    /// The rules the device jobs rest on: link names, sensor encodings and feature mappings.
    /// </summary>
    public class DeviceRuleTests
    {
        [Fact]
        public void LinkNamesGiveIdsInterfaceAndPort()
        {
            // The field after the second # (7) is the port, and the hex field after it is the
            // interface address.
            Device usb = new Device(@"\\?\HID#VID_06A3&PID_0764&MI_01&COL02#7&2A7D1B3C&0&0000#{4D1E55B2-F16F-11CF-88CB-001111000030}");
            Assert.Equal("USB: Port:0x7 Vid:0x6a3 Pid:0x764 Col:0x2 MI:0x1", usb.ToString());
            Assert.Equal(0x2A7D1B3Cu, usb.InterfaceAddress);
            // This name drops only the trailing #{guid}.
            Assert.Equal(@"\\?\HID#VID_06A3&PID_0764&MI_01&COL02#7&2A7D1B3C&0&0000", usb.LinkNameNoInterface);

            // In the Bluetooth form the ids follow VID& and PID&, and 0002046d reads as 0x46d.
            Device bluetooth = new Device(@"\\?\HID#{00001124-0000-1000-8000-00805f9b34fb}_VID&0002046d_PID&b00c&Col01#8&1&0&0000#{4D1E55B2-F16F-11CF-88CB-001111000030}");
            Assert.True(BluetoothDevice.IsBluetoothDevice(bluetooth.LinkName));
            // There is no MI field here, so the text ends in a space.
            Assert.Equal("BTH: Port:0x8 Vid:0x46d Pid:0xb00c Col:0x1 ", bluetooth.ToString());

            // REV_0100 is read as hex, giving 0x0100.
            Assert.Equal(0x0100, new Device(@"\\?\USB#VID_06A3&PID_0764&REV_0100#5#{A5DCBF10-6530-11D2-901F-00C04FB951ED}").Rev);
            // COM1 has no #{guid} part.
            Assert.False(new Device("COM1").IsInterfacePresent);
        }

        [Fact]
        public void DpiValuesAreStepCountsBigEndianAndLinkedKeepsYEqualX()
        {
            // With step 100, 1600 becomes 16, 800 becomes 8 and 12000 becomes 120. Each value is
            // two big-endian 16-bit counts plus a linked byte: 5 bytes.
            DpiValues values = new DpiValues(100) { new DpiValue(1600, 800, false), new DpiValue(12000, 12000, true) };
            byte[] data = new byte[values.Size];
            values.Serialize(ref data, 0);
            Assert.Equal(new byte[] { 0, 16, 0, 8, 0, 0, 120, 0, 120, 1 }, data);

            // This changes the second value's Y count, but linked makes Y read back equal to X,
            // which is 12000.
            data[8] = 5;
            DpiValues read = new DpiValues(100) { new DpiValue(), new DpiValue() };
            read.Deserialize(data, 0);
            Assert.True(read[0] == values[0]);
            Assert.Equal(12000, read[1].YAxis);
        }

        [Fact]
        public void LiftHeightsAreClampedToStepsAndSentInThousandths()
        {
            byte[] data = new byte[2];
            // 0.7 is sent as 700 thousandths, which is 0x02BC big-endian.
            Zalvazo.Devices.Sensors.PLN2037.LiftHeight.Serialize(ref data, 0, 0.7);
            Assert.Equal(new byte[] { 0x02, 0xBC }, data);
            // 0.3456 is brought down to 0.345.
            Assert.Equal(0.345, Zalvazo.Devices.Sensors.PLN2037.LiftHeight.GetValidLiftHeightValue(0.3456), 9);
            // Values above 1.0 are clamped to 1.0.
            Assert.Equal(1.0, Zalvazo.Devices.Sensors.PLN2037.LiftHeight.GetValidLiftHeightValue(1.5));
            // 0.1 is raised to this sensor's lowest height, 0.3.
            Assert.Equal(0.3, Zalvazo.Devices.Sensors.ADNS9800.LiftHeight.GetValidLiftHeightValue(0.1), 9);
            // Unset has no encoding, so Serialize throws.
            Assert.Throws<InvalidOperationException>(() => Zalvazo.Devices.Sensors.PMW3360.LiftHeight.Serialize(ref data, 0, Zalvazo.Devices.Sensors.PMW3360.LiftHeight.Distance.Unset));
        }

        [Fact]
        public void RotaxAnglesAreTwosComplementBytesOrARotationMatrix()
        {
            byte[] data = new byte[8];
            // -5 is stored as one two's complement byte, 0xFB.
            Zalvazo.Devices.Sensors.PMW3310.Rotax.Serialize(ref data, 0, -5);
            Assert.Equal(0xFB, data[0]);
            Zalvazo.Devices.Sensors.PMW3360.Rotax.Serialize(ref data, 0, 45);
            Assert.Equal(0, data[0]);
            // 0xF6 reads back as -10.
            Assert.Equal(-10, Zalvazo.Devices.Sensors.PMW3360.Rotax.Deserialize(new byte[] { 0xF6 }, 0));

            Zalvazo.Devices.Sensors.PLN2037.Rotax.Serialize(ref data, 0, -30);
            // This is a 2×2 matrix of big-endian 16-bit values with 1.0 = 0x4000. For -30°, cos is
            // 0.866, and 0.866 × 16384 = 14189 = 0x376D. The other entries are ±0.5, which is
            // 0x2000 and 0xE000.
            Assert.Equal(new byte[] { 0x37, 0x6D, 0x20, 0x00, 0xE0, 0x00, 0x37, 0x6D }, data);
            Assert.Equal(-30.0, Zalvazo.Devices.Sensors.PLN2037.Rotax.Deserialize(data, 0), 2);
            Zalvazo.Devices.Sensors.PLN2037.Rotax.Serialize(ref data, 0, 120);
            // Angles above 90 are stored as 90.
            Assert.Equal(90.0, Zalvazo.Devices.Sensors.PLN2037.Rotax.Deserialize(data, 0), 2);
            data[1] = 1;
            // One changed byte leaves the matrix inconsistent, and Deserialize throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => Zalvazo.Devices.Sensors.PLN2037.Rotax.Deserialize(data, 0));
        }

        [Fact]
        public void DampingLevelsAreSentAsFlagThresholdAndCounter()
        {
            byte[] data = new byte[5];
            Zalvazo.Devices.Sensors.PLN2037.SensorDamping.Serialize(ref data, 0, SensorDamping.DampingLevel.High);
            // The bytes are a flag, then threshold and counter.
            Assert.Equal(new byte[] { 1, 0x03, 0x00, 0x00, 0x40 }, data);
            // A level outside the enum writes all zeros.
            Zalvazo.Devices.Sensors.PLN2037.SensorDamping.Serialize(ref data, 0, (SensorDamping.DampingLevel)7);
            Assert.Equal(new byte[5], data);
            Zalvazo.Devices.Sensors.PLN2036.SensorDamping.Serialize(ref data, 0, SensorDamping.DampingLevel.Medium);
            Assert.Equal(SensorDamping.DampingLevel.Medium, Zalvazo.Devices.Sensors.PLN2036.SensorDamping.Deserialize(data, 0));
        }

        [Fact]
        public void DampingLevelIsReadBackFromTheBlockItWasSentIn()
        {
            byte[] data = new byte[5];
            Zalvazo.Devices.Sensors.PLN2037.SensorDamping.Serialize(ref data, 0, SensorDamping.DampingLevel.Medium);
            Assert.Equal(SensorDamping.DampingLevel.Medium, Zalvazo.Devices.Sensors.PLN2037.SensorDamping.Deserialize(data, 0));
        }

        /// <summary>
        /// 255 is passed to FeatureMapping as the none value.
        /// </summary>
        private enum Buttons : byte
        {
            Left = 1,
            Right = 2,
            Wheel = 3,
            None = 255
        }

        [Fact]
        public void FeatureMappingKeepsOneButtonPerFeatureAndSerializesEveryButton()
        {
            FeatureMapping mapping = new FeatureMapping(Buttons.None);
            int reloads = 0;
            mapping.ReloadMappingData += (s, e) => reloads++;

            mapping.SetFeatureAssignment(1, FeatureMapping.Id.DPIUp);
            // Assigning an unused feature raises no reload.
            Assert.Equal(0, reloads);
            mapping.SetFeatureAssignment(2, FeatureMapping.Id.DPIUp);
            // Moving DPIUp from button 1 to button 2 takes it off button 1, and that raises one
            // reload.
            Assert.Equal(1, reloads);
            Assert.Equal(2, mapping.GetFeatureAssignment(FeatureMapping.Id.DPIUp));
            Assert.Equal(FeatureMapping.UNSELECTED, mapping.GetFeatureAssignment(FeatureMapping.Id.PrecisionAim));

            // There is one 3-byte entry per button, including the unassigned ones. The list is
            // sorted because entry order is not fixed.
            Assert.Equal(new[] { "01-00-00", "02-00-02", "03-00-00" },
                mapping.Serialize().Select(b => BitConverter.ToString(b)).OrderBy(s => s));
        }
    }
}
