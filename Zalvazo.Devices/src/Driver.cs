/*
 * Checks whether any class driver for a device setup class lists a given hardware id. It creates
 * an empty device information set for the class, allows excluded drivers, builds the class driver
 * list, and then reads each driver's details, comparing hardware ids after lowercasing both.
 * Nested finally blocks free the driver list and then the information set, however the search
 * ends.
 */
namespace Zalvazo.Devices
{
	using System;
	using System.Runtime.InteropServices;
	using System.ComponentModel;
	using Zalvazo.Devices.NativeMethods;

	/// <summary>
	/// Class to check whether drivers are installed
	/// </summary>
	public class Driver
	{
		/// <summary>
		/// Method which tells us if a driver is inststalled for this device or not
		/// </summary>
		/// <param name="deviceClass">Device class</param>
		/// <param name="hardwareId">Hardware id</param>
		/// <returns>Outcome</returns>
		public static bool IsDriverInstalled(Guid deviceClass, string hardwareId)
		{
			// Lowercased once here so each driver's id only needs its own ToLower; a null
			// hardwareId throws before any native call.
			hardwareId = hardwareId.ToLower();
			bool ret;

			IntPtr deviceInfoSet = SetupAPI.SetupDiCreateDeviceInfoList(deviceClass, IntPtr.Zero);

			if (deviceInfoSet == IntPtr.Zero)
				throw new Win32Exception("SetupDiCreateDeviceInfoList failed.");

			bool installed = false;

			try
			{
				SetupAPI.SP_DEVINSTALL_PARAMS devInstallParams = new SetupAPI.SP_DEVINSTALL_PARAMS();

				devInstallParams.cbSize = Marshal.SizeOf(devInstallParams.GetType());
				// Set before the list is built, so drivers marked as excluded are listed too and
				// can count as installed.
				devInstallParams.FlagsEx = SetupAPI.DI_FLAGSEX_ALLOWEXCLUDEDDRVS;

				ret = SetupAPI.SetupDiSetDeviceInstallParams(deviceInfoSet, IntPtr.Zero, ref devInstallParams);

				if (!ret)
					throw new Win32Exception("SetupDiSetDeviceInstallParams failed.");

				ret = SetupAPI.SetupDiBuildDriverInfoList(deviceInfoSet, IntPtr.Zero, SetupAPI.SPDIT_CLASSDRIVER);

				if (!ret)
					throw new Win32Exception("SetupDiBuildDriverInfoList failed.");

				try
				{
					// The index climbs from zero until enumeration fails with ERROR_NO_MORE_ITEMS;
					// any other failure throws.
					for (uint i = 0; ; i++)
					{
						SetupAPI.SP_DRVINFO_DATA drvInfoData = new SetupAPI.SP_DRVINFO_DATA();
						drvInfoData.cbSize = Marshal.SizeOf(drvInfoData.GetType());

						ret = SetupAPI.SetupDiEnumDriverInfo(deviceInfoSet, IntPtr.Zero, SetupAPI.SPDIT_CLASSDRIVER, i, ref drvInfoData);

						if (!ret)
						{
							if (Marshal.GetLastWin32Error() == SetupAPI.ERROR_NO_MORE_ITEMS)
							{
								break;
							}

							throw new Win32Exception("SetupDiEnumDriverInfo failed.");
						}

						SetupAPI.SP_DRVINFO_DETAIL_DATA_Ex drvInfoDetail = new SetupAPI.SP_DRVINFO_DETAIL_DATA_Ex();

						ret = SetupAPI.SetupDiGetDriverInfoDetail(deviceInfoSet, IntPtr.Zero, drvInfoData, ref drvInfoDetail);

						if (!ret)
						{
							throw new Win32Exception("SetupDiGetDriverInfoDetail failed.");
						}

						// Drivers with no hardware id are skipped rather than compared.
						if (drvInfoDetail.HardwareID != null)
						{
							if (drvInfoDetail.HardwareID.ToLower() == hardwareId)
							{
								installed = true;
								break;
							}
						}
					} // End for
				} // End try inner
				finally
				{
					// Runs after a match, after the last driver, or after an exception, so the
					// driver list is destroyed before the information set.
					ret = SetupAPI.SetupDiDestroyDriverInfoList(deviceInfoSet, IntPtr.Zero, SetupAPI.SPDIT_CLASSDRIVER);

					if (!ret)
						throw new Win32Exception("SetupDiDestroyDriverInfoList failed.");
				}
			} // End try outer
			finally
			{
				ret = SetupAPI.SetupDiDestroyDeviceInfoList(deviceInfoSet);

				if (!ret)
					throw new Win32Exception("SetupDiDestroyDeviceInfoList failed.");
			}

			// True only when some driver matched; an empty driver list gives false.
			return installed;
		} // End IsDriverInstalled
	} // End of Driver Class
} // End of Name Space
