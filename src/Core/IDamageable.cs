/*
 * Contract for anything that takes float damage; Weapons finds it on a hit collider's parents.
 */
namespace Survival.Core
{
    public interface IDamageable
    {
        void ReceiveDamage(float damage);
    }
}
