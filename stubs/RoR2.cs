// Stand-in for Risk of Rain 2 (RoR2 and EntityStates): the body, skills, state machines and catalogs
// the mod builds on, with the game's rules kept plain. Its prefabs are blank and nothing is networked.
using System;
using System.Collections.Generic;
using System.Linq;
using EntityStates;
using R2API;
using RoR2;
using RoR2.Projectile;
using RoR2.Skills;
using UnityEngine;

namespace RoR2
{
    public class CharacterBody : MonoBehaviour
    {
        public enum BodyFlags
        {
            ImmuneToExecutes
        }

        public string baseNameToken, subtitleNameToken;
        public BodyFlags bodyFlags;
        public bool rootMotionInMainState, wasLucky, hideCrosshair, isChampion;
        public float mainRootSpeed, baseAcceleration, sprintingSpeedMultiplier;
        public float baseMaxHealth, levelMaxHealth, baseRegen, levelRegen, baseMaxShield, levelMaxShield;
        public float baseMoveSpeed, levelMoveSpeed, baseJumpPower, levelJumpPower, baseDamage, levelDamage;
        public float baseAttackSpeed, levelAttackSpeed, baseCrit, levelCrit, baseArmor, levelArmor;
        public int baseJumpCount;
        public HullClassification hullClassification;
        public Texture portraitIcon;
        public GameObject currentVehicle, preferredPodPrefab;
        public uint skinIndex;
        public Color bodyColor;
        public CharacterMaster master;
        public float level = 1f;
        public float maxHealth, regen, moveSpeed, jumpPower, damage, crit, armor;
        private readonly List<BuffDef> buffs = new List<BuffDef>();

        private void Start()
        {
            RecalculateStats();
        }

        // Base plus level stats, then what R2API's handlers add
        public void RecalculateStats()
        {
            float levelBonus = level - 1f;
            RecalculateStatsAPI.StatHookEventArgs args = new RecalculateStatsAPI.StatHookEventArgs();
            // Of the handlers' arguments only armorAdd is used here, while the game also applies
            // the other coefficients and all items, so at level 1 the printed stats are exactly
            // the base values plus any added armor.
            RecalculateStatsAPI.GetStatCoefficients?.Invoke(this, args);
            maxHealth = baseMaxHealth + levelMaxHealth * levelBonus;
            regen = baseRegen + levelRegen * levelBonus;
            moveSpeed = baseMoveSpeed + levelMoveSpeed * levelBonus;
            jumpPower = baseJumpPower + levelJumpPower * levelBonus;
            damage = baseDamage + levelDamage * levelBonus;
            crit = baseCrit + levelCrit * levelBonus;
            armor = baseArmor + levelArmor * levelBonus + args.armorAdd;
        }

        public bool HasBuff(BuffDef buffDef)
        {
            return buffs.Contains(buffDef);
        }

        /// <summary>
        /// Recalculates at once, unlike the game, which marks the stats dirty and recalculates on a
        /// later frame; a buff's armor therefore shows in the same frame here.
        /// </summary>
        public void AddBuff(BuffDef buffDef)
        {
            buffs.Add(buffDef);
            RecalculateStats();
        }

        public void RemoveBuff(BuffDef buffDef)
        {
            buffs.Remove(buffDef);
            RecalculateStats();
        }
    }

    public class CharacterMaster : MonoBehaviour
    {
    }

    public enum HullClassification
    {
        Human
    }

    public class BuffDef : ScriptableObject
    {
        public Sprite iconSprite;
        public Color buffColor;
        public bool canStack, isDebuff, isHidden;
        public EliteDef eliteDef;
    }

    public class EliteDef : ScriptableObject
    {
    }

    public class UnlockableDef : ScriptableObject
    {
    }

    public class SurvivorDef : ScriptableObject
    {
        public GameObject displayPrefab;
        public Color primaryColor;
        public string displayNameToken, descriptionToken, outroFlavorToken, mainEndingEscapeFailureFlavorToken;
    }

    // The game's text for a token, as LanguageAPI added it
    public static class Language
    {
        public static string GetString(string token)
        {
            return LanguageAPI.tokens.TryGetValue(token, out string text) ? text : token;
        }
    }

    public class ChildLocator : MonoBehaviour
    {
        public Transform FindChild(string childName)
        {
            return gameObject.GetComponentsInChildren<Transform>().FirstOrDefault(child => child.name == childName);
        }
    }

    public class ModelLocator : MonoBehaviour
    {
        public Transform modelTransform;
    }

    public class CharacterModel : MonoBehaviour
    {
        public struct RendererInfo
        {
            public Renderer renderer;
            public Material defaultMaterial;
            public UnityEngine.Rendering.ShadowCastingMode defaultShadowCastingMode;
            public bool ignoreOverlays;
        }

        public RendererInfo[] baseRendererInfos;
        public bool autoPopulateLightInfos;
        public int invisibilityCount;
        public List<TemporaryOverlay> temporaryOverlays;
        public CharacterBody body;
        private SkinnedMeshRenderer mainSkinnedMeshRenderer;
    }

    public class TemporaryOverlay : MonoBehaviour
    {
    }

    public class ModelSkinController : MonoBehaviour
    {
        public SkinDef[] skins;
    }

    public class SkinDef : ScriptableObject
    {
        public struct MinionSkinReplacement
        {
        }

        public struct ProjectileGhostReplacement
        {
        }

        public struct GameObjectActivation
        {
        }

        public struct MeshReplacement
        {
        }

        public CharacterModel.RendererInfo[] rendererInfos;
    }

    // The game's own prefabs, blank; a body carries a ragdoll whose bones have the game's physic material
    public static class LegacyResourcesAPI
    {
        private static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

        public static T Load<T>(string path) where T : UnityEngine.Object
        {
            if (!loaded.TryGetValue(path, out GameObject prefab))
            {
                loaded[path] = prefab = new GameObject(path);
                if (path.Contains("CharacterBodies"))
                {
                    PhysicMaterial physicMaterial = new PhysicMaterial { name = "physmatRagdoll" };
                    GameObject[] bones = { new GameObject("pelvis"), new GameObject("chest") };
                    foreach (GameObject bone in bones)
                    {
                        bone.AddComponent<CapsuleCollider>().material = physicMaterial;
                    }
                    prefab.AddComponent<RagdollController>().bones = bones.Select(bone => bone.transform).ToArray();
                }
            }
            return prefab as T;
        }
    }

    public class RagdollController : MonoBehaviour
    {
        public Transform[] bones;

        private void Start()
        {
            SetKinematic(true);
        }

        // The bones leave the animation and go to physics
        public void BeginRagdoll()
        {
            SetKinematic(false);
        }

        private void SetKinematic(bool isKinematic)
        {
            foreach (Transform bone in bones.Where(bone => bone && bone.GetComponent<Rigidbody>()))
            {
                bone.GetComponent<Rigidbody>().isKinematic = isKinematic;
            }
        }
    }

    public struct LayerIndex
    {
        public int intVal;

        public static readonly LayerIndex ragdoll = new LayerIndex { intVal = 11 };
    }

    public class CharacterDeathBehavior : MonoBehaviour
    {
        public EntityStateMachine deathStateMachine;
        public SerializableEntityStateType deathState;

        // What the game calls on a fatal hit
        public void OnDeath()
        {
            deathStateMachine.SetNextState(deathState.Instantiate());
        }
    }

    public class SkillLocator : MonoBehaviour
    {
        public GenericSkill primary, secondary, utility, special;
    }

    public class GenericSkill : MonoBehaviour
    {
        private SkillFamily _skillFamily;
        public int stock;
        public float rechargeStopwatch;

        public SkillFamily skillFamily => _skillFamily;

        /// <summary>
        /// Always the first variant, unlike the game, which uses the variant chosen in the loadout.
        /// </summary>
        public SkillDef skillDef => skillFamily.variants[0].skillDef;

        public EntityStateMachine stateMachine => gameObject.GetComponents<EntityStateMachine>().First(machine => machine.customName == skillDef.activationStateMachineName);

        private void Start()
        {
            stock = skillDef.baseMaxStock;
            rechargeStopwatch = 0f;
        }

        private void FixedUpdate()
        {
            if (stock < skillDef.baseMaxStock)
            {
                rechargeStopwatch += Time.fixedDeltaTime;
                // The interval is used as it stands, while the game shortens it by the body's
                // cooldown reduction.
                if (rechargeStopwatch >= skillDef.baseRechargeInterval)
                {
                    stock += skillDef.rechargeStock;
                    rechargeStopwatch = 0f;
                }
            }
        }

        // Puts the skill's state into its machine when the skill allows it and the machine's state may be interrupted
        public bool ExecuteIfReady()
        {
            if (!skillDef.CanExecute(this) || !stateMachine.SetInterruptState(skillDef.activationState.Instantiate(), skillDef.interruptPriority))
            {
                return false;
            }
            stock -= skillDef.stockToConsume;
            return true;
        }
    }

    public class CameraTargetParams : MonoBehaviour
    {
        public enum AimType
        {
            Standard,
            Aura
        }

        public AimType aimType;

        /// <summary>
        /// Here the last request simply wins, and disposing any request returns to Standard; the
        /// game keeps a stack of requests and falls back to the previous one.
        /// </summary>
        public AimRequest RequestAimType(AimType requested)
        {
            aimType = requested;
            return new AimRequest { target = this };
        }

        public class AimRequest : IDisposable
        {
            internal CameraTargetParams target;

            public void Dispose()
            {
                target.aimType = AimType.Standard;
            }
        }
    }

    public class InputBankTest : MonoBehaviour
    {
        public struct ButtonState
        {
            public bool down;
        }

        public ButtonState skill1, skill2, skill3, skill4;
        public Vector3 aimOrigin, aimDirection;
    }

    public class CharacterDirection : MonoBehaviour
    {
        public Vector3 moveVector;
    }

    public enum DamageType
    {
        Generic = 0
    }

    public class EntityStateMachine : MonoBehaviour
    {
        public string customName;
        public SerializableEntityStateType mainStateType;
        public EntityState state;
        private EntityState nextState;

        private void Start()
        {
            SetState(mainStateType.Instantiate());
        }

        // A pending state is entered at the next frame, then the state steps
        private void FixedUpdate()
        {
            if (nextState != null)
            {
                SetState(nextState);
            }
            state.FixedUpdate();
        }

        private void SetState(EntityState newState)
        {
            nextState = null;
            state?.OnExit();
            state = newState;
            state.outer = this;
            state.OnEnter();
        }

        public void SetNextState(EntityState newNextState)
        {
            nextState = newNextState;
        }

        public void SetNextStateToMain()
        {
            SetNextState(mainStateType.Instantiate());
        }

        public bool SetInterruptState(EntityState newNextState, InterruptPriority interruptPriority)
        {
            if ((nextState ?? state).GetMinimumInterruptPriority() > interruptPriority)
            {
                return false;
            }
            SetNextState(newNextState);
            return true;
        }
    }

    public static class Util
    {
        private static readonly System.Random random = new System.Random();

        public static Quaternion QuaternionSafeLookRotation(Vector3 forward)
        {
            return new Quaternion { forward = forward.normalized };
        }

        public static bool CheckRoll(float percentChance, CharacterMaster master)
        {
            // The master is ignored, so luck never adds extra rolls as it does in the game.
            return random.NextDouble() * 100.0 < percentChance;
        }

        public static Vector2 Vector3XZToVector2XY(Vector3 vector)
        {
            return new Vector2(vector.x, vector.z);
        }
    }

    public static class ViewablesCatalog
    {
        public class Node
        {
            public Node(string name, bool isFolder, Node parent)
            {
            }
        }
    }
}

namespace RoR2.Skills
{
    public class SkillDef : ScriptableObject
    {
        public string activationStateMachineName, skillName, skillNameToken, skillDescriptionToken;
        public SerializableEntityStateType activationState;
        public InterruptPriority interruptPriority;
        public int baseMaxStock, rechargeStock, requiredStock, stockToConsume;
        public float baseRechargeInterval;
        public bool beginSkillCooldownOnSkillEnd, canceledFromSprinting, fullRestockOnAssign, isCombatSkill, mustKeyPress, cancelSprintingOnActivation;
        public Sprite icon;

        public virtual bool CanExecute(GenericSkill skillSlot)
        {
            return skillSlot.stock >= requiredStock;
        }
    }

    public class SkillFamily : ScriptableObject
    {
        public struct Variant
        {
            public SkillDef skillDef;
            public ViewablesCatalog.Node viewableNode;
        }

        public Variant[] variants;
    }
}

namespace RoR2.Projectile
{
    public struct FireProjectileInfo
    {
        public GameObject projectilePrefab, owner, target;
        public Vector3 position;
        public Quaternion rotation;
        public float damage, force;
        public bool crit, useFuseOverride, useSpeedOverride;
        public DamageType? damageTypeOverride;
    }

    // Keeps each shot: there is no scene for a projectile to fly in
    public class ProjectileManager
    {
        public static readonly ProjectileManager instance = new ProjectileManager();
        public readonly List<FireProjectileInfo> shots = new List<FireProjectileInfo>();

        public void FireProjectile(FireProjectileInfo fireProjectileInfo)
        {
            shots.Add(fireProjectileInfo);
        }

        public void FireProjectile(GameObject prefab, Vector3 position, Quaternion rotation, GameObject owner, float damage, float force, bool crit)
        {
            FireProjectile(new FireProjectileInfo { projectilePrefab = prefab, position = position, rotation = rotation, owner = owner, damage = damage, force = force, crit = crit });
        }
    }
}

namespace EntityStates
{
    public enum InterruptPriority
    {
        Any,
        Skill
    }

    public struct SerializableEntityStateType
    {
        public Type stateType;

        public SerializableEntityStateType(Type stateType)
        {
            this.stateType = stateType;
        }

        public EntityState Instantiate()
        {
            return (EntityState)Activator.CreateInstance(stateType);
        }
    }

    public class EntityState
    {
        public EntityStateMachine outer;
        protected float fixedAge;

        protected GameObject gameObject => outer.gameObject;
        protected CharacterBody characterBody => GetComponent<CharacterBody>();
        protected InputBankTest inputBank => GetComponent<InputBankTest>();
        protected CharacterDirection characterDirection => GetComponent<CharacterDirection>();
        protected CameraTargetParams cameraTargetParams => GetComponent<CameraTargetParams>();
        /// <summary>
        /// Always true here, whereas in the game it holds only where this client has network
        /// authority over the object, so authority-only code runs even with NetworkServer.active
        /// false.
        /// </summary>
        protected bool isAuthority => true;

        protected T GetComponent<T>()
        {
            return outer.GetComponent<T>();
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnExit()
        {
        }

        public virtual void FixedUpdate()
        {
            fixedAge += Time.fixedDeltaTime;
        }

        public virtual InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Any;
        }

        protected Ray GetAimRay()
        {
            return new Ray(inputBank.aimOrigin, inputBank.aimDirection);
        }

        protected Transform GetModelTransform()
        {
            return GetComponent<ModelLocator>().modelTransform;
        }

        protected Animator GetModelAnimator()
        {
            return GetModelTransform().GetComponent<Animator>();
        }

        protected Transform FindModelChild(string childName)
        {
            return GetModelTransform().GetComponent<ChildLocator>().FindChild(childName);
        }

        protected void PlayAnimation(string layerName, string animationStateName, string playbackRateParam, float duration)
        {
            // Only the state name is kept; the layer, the rate parameter and the duration are
            // ignored, while the game plays the state on the named layer and sets the rate from
            // the duration.
            GetModelAnimator().Play(animationStateName);
        }
    }

    public class BaseState : EntityState
    {
        protected float damageStat, critStat;

        public override void OnEnter()
        {
            base.OnEnter();
            damageStat = characterBody.damage;
            critStat = characterBody.crit;
        }

        protected bool RollCrit()
        {
            return Util.CheckRoll(critStat, characterBody.master);
        }
    }

    public class Idle : EntityState
    {
    }
}

namespace EntityStates.Commando
{
    // The body falls as a ragdoll
    public class DeathState : EntityState
    {
        public override void OnEnter()
        {
            base.OnEnter();
            GetModelTransform().GetComponent<RagdollController>().BeginRagdoll();
        }
    }
}
