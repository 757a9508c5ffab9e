/*
 * Contract for something that can stop, run, and report whether it is moving.
 */
namespace Survival.Core
{
    public interface IMovement
    {
        void Stop();
        void Run();
        bool IsMoving();
    }

}
