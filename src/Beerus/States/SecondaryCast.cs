/*
 * Cast phase of the orb skill. It keeps an area indicator 20 units along the aim ray and, when the
 * base state calls FireProjectile, launches two orbs from the right hand. OnEnter fills the
 * settings of the shared DBZAreaIndicatorCast base before handing control to it.
 */
using RoR2;
using RoR2.Projectile;
using UnityEngine;
using DBZUtils;
using static DBZUtils.Utils;

namespace Beerus
{
    internal class SecondaryCast : DBZAreaIndicatorCast
    {
        public override void OnEnter()
        {
            // These fields are filled before base.OnEnter so the base sees this skill's values: a
            // 4 × 4 × 4 indicator and a damage coefficient of 2.5.
            animatorBool = "orbOver";
            projectilePrefab = DBZUtils.Prefabs.orbProjectile;
            areIndicatorSize = Vector3.one * 4f;
            damageCoefficient = 2.5f;
            base.OnEnter();
        }

        /// <summary>
        /// Fires two projectiles from the "hand.r" model child, each with its own crit roll and
        /// damage of damageStat × 2.5. With the base damage of 12, that is 30 per orb, or 60 if
        /// both hit. Their directions differ only in the z component of the aim direction, shifted
        /// by −0.1 and +0.1.
        /// </summary>
        protected override void FireProjectile()
        {
            Ray aimRay = GetAimRay();

            FireProjectileInfo fireProjectileInfo = new FireProjectileInfo
            {
                owner = gameObject,
                damage = damageStat * damageCoefficient,
                crit = RollCrit(),
                damageTypeOverride = damageType,

                position = FindModelChild("hand.r").position,
                projectilePrefab = projectilePrefab,
                rotation = Util.QuaternionSafeLookRotation(new Vector3(aimRay.direction.x, aimRay.direction.y, aimRay.direction.z - 0.1f)),
                useFuseOverride = false,
                useSpeedOverride = false,
                target = null,
            };

            ProjectileManager.instance.FireProjectile(fireProjectileInfo);

            // The second orb uses the same settings as the first, with the opposite z offset.
            FireProjectileInfo fireProjectileInfo2 = new FireProjectileInfo
            {
                owner = gameObject,
                damage = damageStat * damageCoefficient,
                crit = RollCrit(),
                damageTypeOverride = damageType,

                position = FindModelChild("hand.r").position,
                projectilePrefab = projectilePrefab,
                rotation = Util.QuaternionSafeLookRotation(new Vector3(aimRay.direction.x, aimRay.direction.y, aimRay.direction.z + 0.1f)),
                useFuseOverride = false,
                useSpeedOverride = false,
                target = null,
            };

            ProjectileManager.instance.FireProjectile(fireProjectileInfo2);
        }

        /// <summary>
        /// When an indicator instance exists, it is moved to the point 20 units along the current
        /// aim ray. When none exists, the call does nothing.
        /// </summary>
        protected override void UpdateAreaIndicator()
        {
            if (areaIndicatorInstance)
            {
                Ray aimRay = GetAimRay();
                areaIndicatorInstance.transform.position = aimRay.GetPoint(20f);
            }
        }
    }
}
