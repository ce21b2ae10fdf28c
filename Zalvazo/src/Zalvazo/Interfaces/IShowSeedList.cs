/*
 * Exposes a read-write list of seeds for display.
 */
using System.Collections.Generic;
using Zalvazo.DeviceSeeds;

namespace Zalvazo.Interfaces
{
    public interface IShowSeedList
    {
        List<Seed> SeedList { get; set; }
    }
}
