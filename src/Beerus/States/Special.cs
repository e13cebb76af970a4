/*
 * Runs the sphere special. On entry it spends ki, locks the executable skills, requests the Aura
 * camera aim, fires the sphere projectile on authority and adds the armor buff on the server. For
 * five seconds the character keeps facing the direction aimed at entry. OnExit undoes the skill
 * lock, the camera request and the buff.
 */
using DBZUtils;
using RoR2;
using RoR2.Projectile;
using UnityEngine;
using UnityEngine.Networking;
namespace Beerus
{
	class Special : BaseDBZSkillState
	{
		private float duration = 5f;
		/// <summary>
		/// When false, OnEnter skips the ki cost.
		/// </summary>
		public bool consumeKi = true;
		private CameraTargetParams.AimRequest request;
		private Vector3 direction;
		public override void OnEnter()
		{
			base.OnEnter();
			 AkSoundEngine.PostEvent(Sounds.Play_Beerus_Sphere_Cast, base.gameObject);
			 AkSoundEngine.PostEvent(Sounds.Play_Beerus_Skill, base.gameObject);
			if (base.eventBehaviour)
			{
				base.eventBehaviour.sphereScale = false;
				base.eventBehaviour.fireSphere = false;
			}
			if (base.skillBehaviour && base.kiBehaviour)
			{
				base.skillBehaviour.SetExecutableSkills(3);
				if (consumeKi)
				{
					base.kiBehaviour.ConsumeKi(base.skillBehaviour.baseSpecialCost);
				}
			}
			if (base.cameraTargetParams)
			{
				request = base.cameraTargetParams.RequestAimType(CameraTargetParams.AimType.Aura);
			}
			// The aim direction is captured once, so FixedUpdate keeps the body turned the way the
			// sphere was launched even if the aim later moves.
			direction = GetAimRay().direction;
			PlayAnimation("FullBody, Override", "Sphere", "Special", duration);
			if (base.isAuthority)
			{
				// Damage is twelve times body damage, so a body damage of 20 gives 240. Crit is
				// rolled once at launch.
				ProjectileManager.instance.FireProjectile(Prefabs.sphereProjectile, FindModelChild("sphereMuzzle").position, Util.QuaternionSafeLookRotation(direction), base.gameObject, base.characterBody.damage * 12f, 2000f, Util.CheckRoll(base.characterBody.crit, base.characterBody.master));
			}
			if (NetworkServer.active)
			{
                base.characterBody.AddBuff(Prefabs.armor);
			}
		}
		public override void FixedUpdate()
		{
			base.FixedUpdate();
			if (base.inputBank && base.characterDirection)
			{
				Vector2 v = Util.Vector3XZToVector2XY(direction);
				// Aiming straight up or down gives a zero XZ vector, which has no facing to
				// normalize, so the move vector is left unchanged.
				if (v != Vector2.zero)
				{
					v.Normalize();
					base.characterDirection.moveVector = new Vector3(v.x, 0f, v.y).normalized;
				}
			}
			if (base.fixedAge >= duration && base.isAuthority)
			{
				outer.SetNextStateToMain();
			}
		}
		public override void OnExit()
		{
			base.OnExit();
			if (base.skillBehaviour)
			{
				base.skillBehaviour.SetExecutableSkills(-1);
			}
			if (base.cameraTargetParams)
			{
				// Releases the Aura aim requested in OnEnter.
				request.Dispose();
			}
			if (NetworkServer.active)
			{
                // Matches the server-only AddBuff in OnEnter.
                base.characterBody.RemoveBuff(Prefabs.armor);
			}
		}
		public override EntityStates.InterruptPriority GetMinimumInterruptPriority()
		{
			
			return EntityStates.InterruptPriority.Skill;
		}
	}
}
