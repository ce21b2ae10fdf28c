using System;
using System.IO;
using BraveRia;
using BraveRia.Schema.SD;
using Xunit;
using Zalvazo.File;
using Zalvazo.ProfileControl;

namespace Zalvazo.Tests.AppCore
{
    public class ProfileOperationsTests
    {
        private static byte[] s_sample;

        /// <summary>
        /// Reads samples/RudderPedals.pr0 of the repository once and returns a freshly read profile.
        /// </summary>
        internal static Profile LoadSample()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (s_sample == null && !System.IO.File.Exists(Path.Combine(dir, "samples", "RudderPedals.pr0")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            s_sample = s_sample ?? System.IO.File.ReadAllBytes(Path.Combine(dir, "samples", "RudderPedals.pr0"));
            return Read(s_sample);
        }

        private static Profile Read(byte[] pr0)
        {
            SDFile file = new SDFile();
            Assert.True(file.Open(new MemoryStream(pr0)));
            return file.Root as Profile ?? (Profile)file.Root.FindChildRecursive(Profile.StaticTag);
        }

        private static Profile Select(Profile profile)
        {
            ProfileParts.Instance.Profile = profile;
            ProfileParts.Instance.ShiftState = (Shift)profile.FindChildRecursive(Shift.StaticTag);
            return profile;
        }

        [Fact]
        public void AssignsACommandToAButtonAndRemovesIt()
        {
            Select(LoadSample());
            ControlButton button = (ControlButton)ProfileParts.Instance.ShiftState.FindChildRecursive(ControlButton.StaticTag);
            Command command = (Command)ProfileParts.Instance.CommandList.GetChild(1);

            ProfileOperations.AssignCommandToButton(button.Hid, command);
            Assert.Equal(command.Guid, button.Command());
            Assert.Contains(command.Guid, ProfileOperations.UsedCommandGuids());

            ProfileOperations.RemoveCommandFromButton(button.Hid);
            Assert.Equal(Guid.Empty, button.Command());
        }

        [Fact]
        public void FindsTheUnusedCommandsAndDeletesThem()
        {
            Select(LoadSample());
            CommandAction command = ProfileOperations.CreateNewCommand();
            ProfileOperations.AddCommandToCommandList(command);
            Assert.Contains(command.Guid, ProfileOperations.UnusedCommandGuids());

            foreach (Guid unused in ProfileOperations.UnusedCommandGuids())
            {
                Assert.True(ProfileOperations.TryRemoveCommandFromCommandList(unused, false));
            }
            Assert.Empty(ProfileOperations.UnusedCommandGuids());
            Assert.Null(ProfileOperations.FindCommand(command.Guid));

            // A command with no image is removed, together with its image or not, and says so.
            foreach (bool byTry in new[] { true, false })
            {
                CommandAction plain = ProfileOperations.CreateNewCommand();
                ProfileOperations.AddCommandToCommandList(plain);
                Assert.True(byTry ? ProfileOperations.TryRemoveCommandFromCommandList(plain.Guid) : ProfileOperations.RemoveCommandFromCommandList(plain.Guid));
                Assert.Null(ProfileOperations.FindCommand(plain.Guid));
            }
        }

        [Fact]
        public void ACommandAddedToAProfileWithoutCommandsIsKeptAndSaved()
        {
            Profile profile = Select(LoadSample());
            ProfileParts.FindCommandList(profile).Parent = null;
            CommandAction command = ProfileOperations.CreateNewCommand();

            ProfileOperations.AddCommandToCommandList(command);

            Assert.Same(command, ProfileOperations.FindCommand(command.Guid));
            Assert.Equal(new[] { command.Guid }, ProfileOperations.UnusedCommandGuids());
            MemoryStream saved = new MemoryStream();
            new WritePr0().Write(profile, new StreamWriter(saved));
            Assert.Contains(command.Guid.ToString(), System.Text.Encoding.UTF8.GetString(saved.ToArray()), StringComparison.OrdinalIgnoreCase);
        }

        [Fact]
        public void ControlsSetToMouseYAndMouseAreWrittenWithTheirSensitivities()
        {
            Profile profile = Select(LoadSample());
            ControlProgrammable rudder = ProfileOperations.FindControl(0x00010035);
            ControlProgrammable button = ProfileOperations.FindControl(0x00090002);
            ProfileOperations.SetControlRole(rudder, PersistRole.EnumRoleType.RoleMouseY);
            ProfileOperations.SetControlRole(button, PersistRole.EnumRoleType.RoleMouse);
            ((MouseY)rudder.FindChild(MouseY.StaticTag)).Sensitivity = 20;
            ((Mouse)button.FindChild(Mouse.StaticTag)).SetYSensivity(12);

            var written = new MemoryStream();
            new WritePr0().Write(profile, new StreamWriter(written));
            Select(Read(written.ToArray()));
            Assert.Equal(20u, ((MouseY)ProfileOperations.FindControl(0x00010035).FindChild(MouseY.StaticTag)).Sensitivity);
            Assert.Equal(12u, ((Mouse)ProfileOperations.FindControl(0x00090002).FindChild(Mouse.StaticTag)).YSensitivity);
        }

        [Fact]
        public void AnImageGivenToACommandIsSavedAndGoesWithTheCommand()
        {
            Profile profile = Select(LoadSample());
            CommandAction command = ProfileOperations.CreateNewCommand();
            ProfileOperations.AddCommandToCommandList(command);
            ProfileOperations.AssignImageToCommand(command, new System.Drawing.Bitmap(4, 4));

            var written = new MemoryStream();
            new WritePr0().Write(profile, new StreamWriter(written));
            Select(Read(written.ToArray()));
            Assert.NotNull(ProfileOperations.GetBitmapFromBlast(command.Icon));
            Assert.True(ProfileOperations.TryRemoveCommandFromCommandList(command.Guid));
            Assert.Null(ProfileOperations.GetBitmapFromBlast(command.Icon));
        }

        [Fact]
        public void AUsedCommandIsNotDeleted()
        {
            Select(LoadSample());
            Guid used = ProfileOperations.UsedCommandGuids().Find(g => ProfileOperations.FindCommand(g) != null);

            Assert.False(ProfileOperations.TryRemoveCommandFromCommandList(used, false));
            Assert.NotNull(ProfileOperations.FindCommand(used));
        }
    }
}
