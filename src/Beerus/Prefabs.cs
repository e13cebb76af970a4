/*
 * Creates and registers the content the survivor adds at startup. This includes a hidden,
 * non-stacking armor buff that the stat hook checks, and a projectile cloned from the DBZUtils orb
 * projectile under a new name.
 */
using RoR2;
using UnityEngine;
using R2API;

namespace Beerus
{
    internal class Prefabs
    {
        /// <summary>
        /// Assigned by CreatePrefabs. The stat hook reads it on every stat recalculation.
        /// </summary>
        internal static BuffDef armor;
        internal static GameObject sphereProjectile;

        internal static void CreatePrefabs()
        {
            armor = ScriptableObject.CreateInstance<BuffDef>();
            armor.name = "armor";
            armor.iconSprite = null;
            armor.buffColor = Color.white;
            armor.canStack = false;
            armor.isDebuff = false;
            armor.eliteDef = null;
            armor.isHidden = true;

            ContentAddition.AddBuffDef(armor);

            sphereProjectile = PrefabAPI.InstantiateClone(DBZUtils.Prefabs.orbProjectile, "BeerusSphereProjectile");
            ContentAddition.AddProjectile(sphereProjectile);
        }
    }
}
