using System;
using System.IO;
using System.Reflection;
using Xunit;
using Zalvazo.Helpers;
using Zalvazo.Interfaces;

namespace Zalvazo.Tests.ProFlightCombat
{
    public class ControllerDllTests
    {
        [Fact]
        public void TheEditorFindsTheDeviceClassOfTheControllerDllThoughItsWpfTypesDoNotLoad()
        {
            // Where the 003 build places it for the editor: Filenames.MakeDeviceDLLFilename of the sample's controller.
            string dll = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "../../../../Pr0fileEditor/bin/Debug/net48/Controllers/37d6eb8c_03a3_4c5d_8f6c_896f31bbe98d.dll"));

            // The device class has to be found even though the assembly's WPF types fail to load.
            // Views must then return a non-null result for a skin name it does not know.
            Type deviceClass = ViewHelpers.GetDeviceClass(Assembly.LoadFile(dll));
            IProfileDevice device = (IProfileDevice)Activator.CreateInstance(deviceClass);

            Assert.Equal("ProFlightCombat.ProfileDevice", deviceClass.FullName);
            Assert.NotNull(device.Views("unknown skin"));
        }
    }
}
