/*
 * Weapon contract whose member signatures match those the Weapons class defines.
 */
namespace Survival.Core
{
    public interface IWeapon
    {
        ItemType GetItemType();

        void Enable();

        void Disable();

        void Attack();

        string GetAnimString();

        float GetCdTime();

        bool IsDestructible();
    }
}
