using System;
using BraveRia;
using BraveRia.Schema.SD;
using Xunit;
using Zalvazo.DeviceSeeds;

namespace Zalvazo.Tests.AppCore
{
    public class SeedTests
    {
        private static Seed SampleSeed()
        {
            Profile profile = ProfileOperationsTests.LoadSample();
            // The seed is made from the sample's first controller and command list.
            return new Seed(profile, (Controller)profile.FindChildRecursive(Controller.StaticTag),
                (CommandList)profile.FindChildRecursive(CommandList.StaticTag));
        }

        [Fact]
        public void AddsItsControllerToAProfileWithNewShiftGuids()
        {
            Seed seed = SampleSeed();
            Shift seedShift = (Shift)seed.Controller.FindChildRecursive(Shift.StaticTag);
            // A new profile with no controller, so AddTo has to insert one.
            Profile profile = Profile.CreateNode(null);

            Controller added = seed.AddTo(profile);

            // AddTo inserts a copy; the seed's own controller stays out of the profile.
            Assert.NotSame(seed.Controller, added);
            Assert.Same(added, Controller.FindController(profile, seed.Guid));
            Assert.NotEqual(seedShift.Guid, ((Shift)added.FindChildRecursive(Shift.StaticTag)).Guid);
            foreach (Shift shift in added.FindChild(ShiftList.StaticTag))
            {
                // Fallbacks are remapped along with the shift guids, so none points at the seed's
                // shift.
                Assert.NotEqual(seedShift.Guid, shift.Fallback);
                Assert.Null(seed.Controller.FindChild(ShiftList.StaticTag).FindChild(b => ((Shift)b).Guid == shift.Guid));
            }
            // The copy keeps every child of the seed's controller.
            Assert.Equal(seed.Controller.NChildren, added.NChildren);
        }

        [Fact]
        public void MergesItsMembersIntoAControllerAlreadyThere()
        {
            Seed seed = SampleSeed();
            Member member = Member.CreateNode(seed.Controller);
            // A fresh guid, so this member cannot already be in the profile.
            member.Guid = Guid.NewGuid();
            Profile profile = ProfileOperationsTests.LoadSample();
            Controller existing = (Controller)profile.FindChildRecursive(Controller.StaticTag);

            // The profile comes from the same sample and already has this controller, so AddTo
            // returns it and merges the members into it.
            Assert.Same(existing, seed.AddTo(profile));
            Assert.NotNull(existing.FindChild(b => b is Member && ((Member)b).Guid == member.Guid));
        }
    }
}
