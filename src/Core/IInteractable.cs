/*
 * Contract for something the player acts on: it runs the action, reports whether it is active, and
 * gives its InteractionType.
 */
namespace Survival.Core
{
    public interface IInteractable
    {
        void DoAction();
        bool IsActive();
        InteractionType GetInteractingType();
    }
}
