/*
 * Abstract base for recorded input events, holding a time and a device type persisted as the
 * device and time attributes. It also declares enums for key and button actions, HID usage pages
 * and mouse usages that event subclasses can use.
 */
namespace BraveRia.Schema.SD { 
	public abstract class Event : SchemaBase {
		public enum EnumDeviceType {
			DevSelf = 0,
			DevKeyboard,
			DevMouse,
			DevHotKey,
			DevJoystick,
			DevInvalid,
		};
		/// <summary>
		/// Action values of keys and mouse buttons.
		/// </summary>
		public enum EnumValue { KeyUp = 0, KeyDown = 1 };
		/// <summary>
		/// HID usage pages of actions.
		/// </summary>
		public enum EnumPageType { Generic_Desktop = 1, Key = 7, Mouse = 9 };
		/// <summary>
		/// Mouse usages: buttons on the Mouse page, the wheel on the Generic_Desktop page.
		/// </summary>
		public enum EnumMouseButton { Button1 = 1, Button2 = 2, Button3 = 3, Wheel = 0x38 };
	
		/// <summary>
		/// Maps device types to attribute text. DevInvalid has no entry, so it has no string form.
		/// </summary>
		protected class CDeviceTypeValues : ValidUInt32StringPairs {
			public CDeviceTypeValues() {
				Add((uint) EnumDeviceType.DevSelf, "self");
				Add((uint) EnumDeviceType.DevKeyboard, "keyboard");
				Add((uint) EnumDeviceType.DevMouse, "mouse");
				Add((uint) EnumDeviceType.DevHotKey, "hotkey");
				Add((uint) EnumDeviceType.DevJoystick, "joystick");
			}
		}
		protected static CDeviceTypeValues s_deviceType = new CDeviceTypeValues();
		
		protected uint m_time;
		protected uint m_deviceType;
		
		public Event(Base parent) : base(parent) {
		}
		
		/// <summary>
		/// Copies only Time and DeviceType onto target; subclass fields on target are left as they
		/// were.
		/// </summary>
		public void CopyValues(Event target) {
			target.Time = Time;
			target.DeviceType = DeviceType;
		}
		
		public EnumDeviceType DeviceType {
			get { return (EnumDeviceType) m_deviceType; }
			set { m_deviceType = (uint) value; }
		}

		public uint Time {
			get { return m_time; }
			set { m_time = value; }
		}
		
		protected override void Persist(IPersistAttributes stream, IMsgSink msgSink) {
			stream.Persist(this, "device", s_deviceType, ref m_deviceType, (uint) EnumDeviceType.DevSelf);
			stream.Persist(this, "time", ref m_time, 0);
		}
	}
}
