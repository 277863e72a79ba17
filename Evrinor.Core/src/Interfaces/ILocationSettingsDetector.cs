/*
 * Checks whether location is switched on and can request turning it on.
 */
namespace Evrinor.Core.Interfaces
{
    public interface ILocationSettingsDetector
    {
        bool IsLocationOn();
        void TurnOnLocationIfNeeded();
    }
}
