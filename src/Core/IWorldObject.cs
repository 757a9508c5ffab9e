/*
 * Contract for a world object's name, sprite, HP and GameObject; Weapons reads GetHp after a hit.
 */
namespace Survival.Core
{
    public interface IWorldObject
    {
        string GetName();

        UnityEngine.Sprite GetSprite();

        float GetHp();

        UnityEngine.GameObject gObject();
    }
}
