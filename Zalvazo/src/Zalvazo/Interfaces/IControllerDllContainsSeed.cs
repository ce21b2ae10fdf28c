/*
 * Contract for a controller library that can install its own seed.
 */
namespace Zalvazo.Interfaces
{
    public interface IControllerDllContainsSeed
    {
        void InstallSeed();
    }
}
