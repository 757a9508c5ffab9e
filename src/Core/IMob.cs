/*
 * Contract for a mob: its position and GameObject, whether it is alive and chasing, its damage and
 * HP, its name, MobData access, and trigger hooks.
 */
using UnityEngine;

namespace Survival.Core
{
    public interface IMob
    {
        bool IsChase();

        Vector3 GetPosition();

        GameObject GetGameObject();

        bool IsAlive();

        void ReceiveDamage(float damage);

        float GetHp();
        string GetName();
        MobData GetData();
        void SetData(MobData data);
        void TrigEnter();
        void TrigExit();
    }
}
