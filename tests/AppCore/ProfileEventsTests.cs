using System.Collections.Generic;
using BraveRia.Schema.SD;
using Xunit;
using Zalvazo.CustomArgs;
using Zalvazo.Interfaces;
using Zalvazo.ProfileEvents;

namespace Zalvazo.Tests.AppCore
{
    public class ProfileEventsTests
    {
        [Fact]
        public void AddingAndDeletingAShiftStateReachesARegisteredListener()
        {
            ShiftList shiftList = (ShiftList)ProfileOperationsTests.LoadSample().FindChildRecursive(ShiftList.StaticTag);
            List<Shift> added = new List<Shift>();
            List<Shift> deleted = new List<Shift>();
            Handler<ShiftStateAddedArgs> onAdded = args => added.Add(args.ShiftState);
            Handler<ShiftStateDeletedArgs> onDeleted = args => deleted.Add(args.ShiftState);
            EventsInstance.Events.ShiftStateAdded.Register(onAdded);
            EventsInstance.Events.ShiftStateDeleted.Register(onDeleted);

            // The test broadcasts both events itself, so each list holding exactly one entry shows
            // that CreateNode and RemoveShift broadcast neither event.
            Shift shift = Shift.CreateNode(shiftList);
            EventsInstance.Events.ShiftStateAdded.Broadcast(new ShiftStateAddedArgs(shift));
            shiftList.RemoveShift(shift);
            EventsInstance.Events.ShiftStateDeleted.Broadcast(new ShiftStateDeletedArgs(shift));
            // Events is shared by every test, so the listeners are removed before any assertion
            // can fail.
            EventsInstance.Events.ShiftStateAdded.Unregister(onAdded);
            EventsInstance.Events.ShiftStateDeleted.Unregister(onDeleted);

            Assert.Equal(new[] { shift }, added);
            Assert.Equal(new[] { shift }, deleted);
            // RemoveShift also detaches the node from its list.
            Assert.Null(shift.Parent);
        }

        [Fact]
        public void AFailingListenerDoesNotStopTheOthers()
        {
            int calls = 0;
            Handler<NoArgs> failing = args => { throw new System.InvalidOperationException(); };
            Handler<NoArgs> counting = args => calls++;
            // The failing listener is registered first, so the counting one runs after a throw,
            // and Broadcast must not rethrow it.
            EventsInstance.Events.Command_SaveProfile.Register(failing);
            EventsInstance.Events.Command_SaveProfile.Register(counting);

            EventsInstance.Events.Command_SaveProfile.Broadcast(new NoArgs());
            EventsInstance.Events.Command_SaveProfile.Unregister(failing);
            EventsInstance.Events.Command_SaveProfile.Unregister(counting);

            Assert.Equal(1, calls);
        }
    }
}
