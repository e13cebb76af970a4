// Stand-in for DBZUtils, the maker's companion plugin (com.Garterio.DBZUtils): a small working
// replacement written from what the mod calls: the survivor setup, Ki, the skill rules and the shared states.
using System;
using System.Collections.Generic;
using BepInEx;
using BepInEx.Configuration;
using EntityStates;
using R2API;
using RoR2;
using RoR2.Skills;
using UnityEngine;

namespace DBZUtils
{
    [BepInPlugin("com.Garterio.DBZUtils", "DBZUtils", "1.0.0")]
    public class MainPlugin : BaseUnityPlugin
    {
        public static List<GameObject> survivorSceneProps = new List<GameObject>();

        private void Awake()
        {
            Prefabs.orbProjectile = new GameObject("OrbProjectile");
            ContentAddition.AddProjectile(Prefabs.orbProjectile);

            // Tokens the survivors' shared skills name
            LanguageAPI.Add("DBZ_MELEE_SKILL_DESCRIPTION", "Punch and kick, <style=cIsUtility>regaining Ki</style>.");
            LanguageAPI.Add("DBZ_KICHARGE_NAME", "Ki Charge");
            LanguageAPI.Add("DBZ_KICHARGE_DESCRIPTION", "Hold to <style=cIsUtility>charge your Ki</style>.");
        }
    }

    public static class Prefabs
    {
        public static GameObject orbProjectile;
    }

    public static class DBZSurvivors
    {
        // The body around the model, with what the survivor's skills and states read, and its SurvivorDef
        public static CharacterBody SetupNewDBZSurvivor(GameObject model, string name, ref SurvivorDef survivorDef)
        {
            GameObject body = new GameObject(name + "Body");
            model.transform.SetParent(body.transform);
            body.AddComponent<ModelLocator>().modelTransform = model.transform;
            CharacterBody characterBody = body.AddComponent<CharacterBody>();
            body.AddComponent<KiBehaviour>();
            body.AddComponent<SkillBehaviour>();
            body.AddComponent<EventBehaviour>();
            body.AddComponent<CharacterDeathBehavior>().deathStateMachine = AddStateMachine(body, "Body", typeof(DBZCharacterMain));
            AddStateMachine(body, "Weapon", typeof(Idle));
            AddStateMachine(body, "NoMovement", typeof(Idle));
            body.AddComponent<SkillLocator>();
            body.AddComponent<CameraTargetParams>();
            body.AddComponent<InputBankTest>();
            body.AddComponent<CharacterDirection>();

            string token = name.ToUpper();
            survivorDef = ScriptableObject.CreateInstance<SurvivorDef>();
            survivorDef.name = name;
            survivorDef.displayNameToken = token + "_NAME";
            survivorDef.descriptionToken = token + "_DESCRIPTION";
            survivorDef.outroFlavorToken = token + "_OUTRO";
            survivorDef.mainEndingEscapeFailureFlavorToken = token + "_FAIL";

            ContentAddition.AddBody(body);
            ContentAddition.AddSurvivorDef(survivorDef);
            return characterBody;
        }

        private static EntityStateMachine AddStateMachine(GameObject body, string customName, Type mainStateType)
        {
            EntityStateMachine stateMachine = body.AddComponent<EntityStateMachine>();
            stateMachine.customName = customName;
            stateMachine.mainStateType = new SerializableEntityStateType(mainStateType);
            return stateMachine;
        }
    }

    public static class Utils
    {
        // A material of the game's shader with the model's colour and texture
        public static Material InstantiateMaterial(Color color, Texture texture)
        {
            return new Material { color = color, mainTexture = texture };
        }

        public static ConfigFile CreateConfig(CharacterBody body)
        {
            return new ConfigFile(body.name + ".cfg");
        }

        // Joins a ragdoll bone to its parent bone; a bone the model lacks is skipped
        public static void AddJoint(Transform bone, Transform parent)
        {
            if (bone && parent)
            {
                bone.gameObject.AddComponent<CharacterJoint>().connectedBody = parent.GetComponent<Rigidbody>();
            }
        }

        // The character select display: a copy of the model, whose placeholder materials have no dither
        public static GameObject RemoveDither(GameObject model, string name)
        {
            return PrefabAPI.InstantiateClone(model, name, false);
        }

        public static GameObject CreateHitbox(string name, Transform parent, Vector3 scale)
        {
            GameObject hitbox = new GameObject(name);
            hitbox.transform.SetParent(parent);
            hitbox.transform.localScale = scale;
            return hitbox;
        }
    }

    // Ki, as a fraction of full
    public class KiBehaviour : MonoBehaviour
    {
        public bool passiveRegen;
        public float passiveRegenRate = 0.02f;
        public float ki;

        private void Start()
        {
            ki = 1f;
        }

        private void FixedUpdate()
        {
            if (passiveRegen)
            {
                AddKi(passiveRegenRate * Time.fixedDeltaTime);
            }
        }

        public void AddKi(float amount)
        {
            ki = Math.Min(1f, ki + amount);
        }

        public void ConsumeKi(float amount)
        {
            ki = Math.Max(0f, ki - amount);
        }
    }

    public class SkillBehaviour : MonoBehaviour
    {
        public float baseSpecialCost = 0.5f;
        public int executableSkill = -1;

        // While a slot is set only that slot's skill may start; -1 lifts it
        public void SetExecutableSkills(int slot)
        {
            executableSkill = slot;
        }

        public bool CanExecute(int slot)
        {
            return executableSkill == -1 || executableSkill == slot;
        }
    }

    // Flags the model's animation events raise
    public class EventBehaviour : MonoBehaviour
    {
        public bool sphereScale, fireSphere;
    }

    public class DBZSurvivorDef : ScriptableObject
    {
        public enum VFXColor
        {
            Purple
        }

        public uint attackVO, bossEncounterVO, bossKillVO, heavyHitVO, killVO, lightHitVO, skillVO, deathVO;
        public VFXColor vfxColor;
        public ConfigFile config;
    }

    public static class DBZSurvivorCatalog
    {
        public static readonly Dictionary<string, DBZSurvivorDef> survivorDefs = new Dictionary<string, DBZSurvivorDef>();

        public static void AddDBZSurvivorDef(string bodyNameToken, DBZSurvivorDef survivorDef)
        {
            survivorDefs[bodyNameToken] = survivorDef;
        }
    }

    // A skill that also waits for the skill behaviour to allow its slot
    public class DBZSkillDef : SkillDef
    {
        public override bool CanExecute(GenericSkill skillSlot)
        {
            SkillLocator skillLocator = skillSlot.GetComponent<SkillLocator>();
            int slot = Array.IndexOf(new[] { skillLocator.primary, skillLocator.secondary, skillLocator.utility, skillLocator.special }, skillSlot);
            return base.CanExecute(skillSlot) && skillSlot.GetComponent<SkillBehaviour>().CanExecute(slot);
        }
    }

    // The body's main state: each held skill key tries its skill
    public class DBZCharacterMain : EntityState
    {
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            SkillLocator skills = GetComponent<SkillLocator>();
            GenericSkill[] slots = { skills.primary, skills.secondary, skills.utility, skills.special };
            InputBankTest.ButtonState[] keys = { inputBank.skill1, inputBank.skill2, inputBank.skill3, inputBank.skill4 };
            for (int slot = 0; slot < slots.Length; slot++)
            {
                if (keys[slot].down)
                {
                    slots[slot].ExecuteIfReady();
                }
            }
        }
    }

    public class BaseDBZSkillState : BaseState
    {
        protected KiBehaviour kiBehaviour;
        protected SkillBehaviour skillBehaviour;
        protected EventBehaviour eventBehaviour;
        protected Animator animator;

        public override void OnEnter()
        {
            base.OnEnter();
            kiBehaviour = GetComponent<KiBehaviour>();
            skillBehaviour = GetComponent<SkillBehaviour>();
            eventBehaviour = GetComponent<EventBehaviour>();
            animator = GetModelAnimator();
        }

        // A skill runs to its end: a held key does not start it again
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Skill;
        }
    }

    // A strike: the survivor's attack voice line and Ki back
    public class DBZMeleeSkillState : BaseDBZSkillState
    {
        public float duration = 0.5f;
        public float kiGain = 0.05f;

        public override void OnEnter()
        {
            base.OnEnter();
            AkSoundEngine.PostEvent(DBZSurvivorCatalog.survivorDefs[characterBody.baseNameToken].attackVO, gameObject);
            kiBehaviour.AddKi(kiGain);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (fixedAge >= duration && isAuthority)
            {
                outer.SetNextStateToMain();
            }
        }
    }

    // Ki Charge: Ki rises while the key is held
    public class BaseKiState : BaseDBZSkillState
    {
        public float chargeRate = 0.3f;

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (inputBank.skill3.down)
            {
                kiBehaviour.AddKi(chargeRate * Time.fixedDeltaTime);
            }
            else if (isAuthority)
            {
                outer.SetNextStateToMain();
            }
        }
    }

    // Plays the cast's wind-up, then after duration hands on to the cast
    public abstract class DBZAreaIndicatorCastEnter : BaseDBZSkillState
    {
        public float duration;

        public override void OnEnter()
        {
            base.OnEnter();
            PlayAnimation();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (fixedAge >= duration && isAuthority)
            {
                SetNextState();
            }
        }

        protected abstract void PlayAnimation();

        protected abstract void SetNextState();
    }

    // Shows an area indicator that follows the aim while the key is held, and fires on release
    public abstract class DBZAreaIndicatorCast : BaseDBZSkillState
    {
        public string animatorBool;
        public GameObject projectilePrefab;
        public Vector3 areIndicatorSize;
        public float damageCoefficient;
        public DamageType damageType;
        public GameObject areaIndicatorInstance;

        public override void OnEnter()
        {
            base.OnEnter();
            areaIndicatorInstance = new GameObject("AreaIndicator");
            areaIndicatorInstance.transform.localScale = areIndicatorSize;
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (inputBank.skill2.down)
            {
                UpdateAreaIndicator();
            }
            else if (isAuthority)
            {
                FireProjectile();
                animator.SetBool(animatorBool, true);
                outer.SetNextStateToMain();
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            skillBehaviour.SetExecutableSkills(-1);
        }

        protected abstract void FireProjectile();

        protected abstract void UpdateAreaIndicator();
    }
}
