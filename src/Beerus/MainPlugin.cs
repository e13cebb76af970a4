/*
 * Sets up the plugin entry point that builds a playable survivor when the game loads it. Awake
 * runs a fixed sequence: assets load, the buff and projectile are created, the survivor is built,
 * entity states are registered and the armor hook is subscribed. CreateSurvivor adds model, skin,
 * ragdoll, state and hitbox setup to the bundle's body prefab and fills its stats. It registers
 * language tokens and passes the body to the DBZUtils survivor setup and catalog. SkillSetup then
 * gives each of the four skill slots a new GenericSkill that holds a one-variant skill family.
 */
using RoR2;
using RoR2.Skills;
using R2API;
using BepInEx;
using System.Collections.Generic;
using UnityEngine;
using BepInEx.Configuration;
using R2API.Utils;
using DBZUtils;
using EntityStates;
using System;

namespace Beerus
{
    // Dependencies
    [BepInDependency("com.bepis.r2api", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.Garterio.DBZUtils", BepInDependency.DependencyFlags.HardDependency)]

    // Plugin Metadata
    [BepInPlugin(MODUID, MODNAME, VERSION)]

    // Specifying what network compatibility we want
    [NetworkCompatibility(CompatibilityLevel.EveryoneMustHaveMod, VersionStrictness.EveryoneNeedSameModVersion)]

    // This is so that the NetworkCompatibility attribute works. APISubmodule is R2APISubmoduleDependency
    // PrefabAPI, SoundAPI, LanguageAPI, LoadoutAPI, DamageAPI, RecalculateStatsAPI are submodules I need.
    [R2APISubmoduleDependency(nameof(PrefabAPI), nameof(SoundAPI), nameof(LanguageAPI), nameof(LoadoutAPI), "DamageAPI", "RecalculateStatsAPI")]

    // Plugin Class
    public class MainPlugin : BaseUnityPlugin
    {
        // Mod Related Names
        public const string MODUID = "com.GarterioBeerus";
        public const string MODNAME = "Beerus";
        public const string VERSION = "1.0.1";

        /// <summary>
        /// SURVIVORNAME forms object names such as BeerusBody and BeerusDisplay. SURVIVORNAMEKEY
        /// prefixes every token this class registers with LanguageAPI, for example BEERUS_NAME and
        /// BEERUS_M2_DESCRIPTION.
        /// </summary>
        public const string SURVIVORNAME = "Beerus";
        public const string SURVIVORNAMEKEY = "BEERUS";

        /// <summary>
        /// CreateSurvivor loads the body prefab, portrait and skill icons from MainAssetBundle, so
        /// PopulateAssets has to come first. The hook is subscribed after Prefabs.CreatePrefabs, so
        /// Prefabs.armor already exists when the handler reads it.
        /// </summary>
        private void Awake()
        {
            // Load assets
            Assets.PopulateAssets();

            // Create our prefabs
            Prefabs.CreatePrefabs();

            // Create our survivor
            CreateSurvivor();

            // Setup entity states
            RegisterStates();

            // Hooks
            Hook.Hooks();
        }

        /// <summary>
        /// Edits the bundle's "beerus" prefab in place rather than a copy. survivorDef starts as
        /// null and is filled through the ref parameter of SetupNewDBZSurvivor. For that reason its
        /// colour and display prefab are set near the end, and the finished prefab is later cloned
        /// for the display prefab and for the scene props.
        /// </summary>
        internal static void CreateSurvivor()
        {
            // body gameobject
            GameObject bodyPrefab = Assets.MainAssetBundle.LoadAsset<GameObject>("beerus");
            // Survivor.asset state
            SurvivorDef survivorDef = null;

            // Child Locator
            ChildLocator childLocator = bodyPrefab.GetComponent<ChildLocator>();

            // Setup
            SkinnedMeshRenderer[] skinnedMeshRenderers = bodyPrefab.GetComponentsInChildren<SkinnedMeshRenderer>();

            List<CharacterModel.RendererInfo> rendererInfos = new List<CharacterModel.RendererInfo>();

            CharacterModel characterModel = bodyPrefab.AddComponent<CharacterModel>();

            // Each skinned renderer gets one RendererInfo, in the order the renderers are
            // returned. A renderer on an object named "outline" keeps its current material, casts
            // no shadow and ignores overlays. Every other renderer gets a new material from
            // Utils.InstantiateMaterial, built from its colour and _MainTex texture, and casts
            // shadows with overlays allowed.
            for (int i = 0; i < skinnedMeshRenderers.Length; i++)
            {
                CharacterModel.RendererInfo info;

                if (skinnedMeshRenderers[i].gameObject.name != "outline")
                {
                    info = new CharacterModel.RendererInfo
                    {
                        renderer = skinnedMeshRenderers[i],
                        defaultMaterial = Utils.InstantiateMaterial(skinnedMeshRenderers[i].material.color, skinnedMeshRenderers[i].material.GetTexture("_MainTex")),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                        ignoreOverlays = false
                    };
                }
                else
                {
                    info = new CharacterModel.RendererInfo
                    {
                        renderer = skinnedMeshRenderers[i],
                        defaultMaterial = skinnedMeshRenderers[i].material,
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off,
                        ignoreOverlays = true
                    };
                }

                rendererInfos.Add(info);
            }

            // This array is also passed as the default skin's RendererInfos further down, so the
            // skin uses the same materials.
            characterModel.baseRendererInfos = rendererInfos.ToArray();
            characterModel.autoPopulateLightInfos = true;
            characterModel.invisibilityCount = 0;
            characterModel.temporaryOverlays = new List<TemporaryOverlay>();

            // mainSkinnedMeshRenderer is written by field name through reflection. Index 0 is
            // simply the first renderer returned, so the prefab needs at least one
            // SkinnedMeshRenderer or this indexing throws.
            Reflection.SetFieldValue(characterModel, "mainSkinnedMeshRenderer", skinnedMeshRenderers[0]);

            // Add Models/Skin Controller for skins
            ModelSkinController skinController = bodyPrefab.AddComponent<ModelSkinController>();

            LanguageAPI.Add(SURVIVORNAMEKEY + "BODY_DEFAULT_SKIN_NAME", "Default");

            // This empty array is a placeholder. It is replaced by the single default skin once
            // that SkinDef exists.
            skinController.skins = new SkinDef[] { };

            // CharacterBody/CharacterMaster state SurvivorDef Def
            CharacterBody charBody = DBZUtils.DBZSurvivors.SetupNewDBZSurvivor(bodyPrefab, SURVIVORNAME, ref survivorDef);
            // Body prefab name
            charBody.name = SURVIVORNAME + "Body";
            // These tokens match the _NAME and _SUBTITLE strings registered near the end of this
            // method. baseNameToken is also the key for this survivor's DBZSurvivorCatalog entry.
            charBody.baseNameToken = SURVIVORNAMEKEY + "_NAME";
            charBody.subtitleNameToken = SURVIVORNAMEKEY + "_SUBTITLE";
            // Body flags, very important
            charBody.bodyFlags = CharacterBody.BodyFlags.ImmuneToExecutes;
            // Pretty much root motion
            charBody.rootMotionInMainState = false;
            // Root motion is disabled in the main state, and the root speed is zero.
            charBody.mainRootSpeed = 0f;

            // Per-level values are added once for each level above the first. At level 3, health
            // is 110 + 33 × 2 = 176 before items, and regen is 1.5 + 0.2 × 2 = 1.9.
            charBody.baseMaxHealth = 110f;
            charBody.levelMaxHealth = 33f;
            charBody.baseRegen = 1.5f;
            charBody.levelRegen = 0.2f;
            charBody.baseMaxShield = 0f;
            charBody.levelMaxShield = 0f;
            // Move speed, jump power, attack speed, crit and armor have no per-level growth here,
            // so only their base values apply.
            charBody.baseMoveSpeed = 7f;
            charBody.levelMoveSpeed = 0f;
            charBody.baseAcceleration = 110f;
            charBody.baseJumpPower = 15f;
            charBody.levelJumpPower = 0f;

            charBody.baseDamage = 12f;
            // Damage at level 3 is 12 + 2.4 × 2 = 16.8, and damageStat feeds every skill's damage
            // coefficient.
            charBody.levelDamage = 2.4f;
            charBody.baseAttackSpeed = 1f;
            charBody.levelAttackSpeed = 0f;
            charBody.baseCrit = 1f;
            charBody.levelCrit = 0f;
            // The armor buff hook adds 100 to this base value, giving 120 while the buff is held.
            charBody.baseArmor = 20f;
            charBody.levelArmor = 0f;

            charBody.baseJumpCount = 1;
            // Sprinting multiplies the base move speed, so sprint speed is 7 × 1.45 = 10.15 before
            // items.
            charBody.sprintingSpeedMultiplier = 1.45f;
            charBody.wasLucky = false;
            charBody.hideCrosshair = false;
            charBody.hullClassification = HullClassification.Human;
            // The whole texture behind the "portrait" sprite is used as the portrait icon.
            charBody.portraitIcon = Assets.MainAssetBundle.LoadAsset<Sprite>("portrait").texture;
            charBody.isChampion = false;
            charBody.currentVehicle = null;
            // Skin index 0 points at the default skin, which becomes the only entry in
            // skinController.skins.
            charBody.skinIndex = 0U;
            // The spawn pod prefab is loaded from the game's legacy resources by path.
            charBody.preferredPodPrefab = LegacyResourcesAPI.Load<GameObject>("prefabs/networkedobjects/robocratepod");
            // This is what the mod icon's background, the spawn base color, and the flash color will become
            charBody.bodyColor = new Color(0.8059044f, 0.4481132f, 1f);

            // Links the model back to its body. charBody only exists after SetupNewDBZSurvivor, so
            // this cannot be done earlier.
            characterModel.body = charBody;

            // Config
            ConfigFile config = Utils.CreateConfig(charBody);

            // KiBehaviour has to be present on the body by this point, or GetComponent returns
            // null and this line throws. Passive regen is switched on for this survivor's Ki.
            charBody.GetComponent<KiBehaviour>().passiveRegen = true;

            // Voice lines, effect color and config
            DBZSurvivorDef dbzSurvivorDef = ScriptableObject.CreateInstance<DBZSurvivorDef>();
            // The DBZSurvivorDef bundles this survivor's voice events, its effect colour and its
            // config file. It is then registered under baseNameToken, which is why that token is
            // set before this point.
            dbzSurvivorDef.attackVO = Sounds.Play_Beerus_ATK;
            dbzSurvivorDef.bossEncounterVO = Sounds.Play_Beerus_Encounter;
            dbzSurvivorDef.bossKillVO = Sounds.Play_Beerus_BossKill;
            dbzSurvivorDef.heavyHitVO = Sounds.Play_Beerus_DMG_Heavy;
            dbzSurvivorDef.killVO = Sounds.Play_Beerus_Kill;
            dbzSurvivorDef.lightHitVO = Sounds.Play_Beerus_DMG;
            dbzSurvivorDef.skillVO = Sounds.Play_Beerus_Skill;
            dbzSurvivorDef.deathVO = Sounds.Play_Beerus_Death;
            dbzSurvivorDef.vfxColor = DBZSurvivorDef.VFXColor.Purple;
            dbzSurvivorDef.config = config;
            DBZSurvivorCatalog.AddDBZSurvivorDef(charBody.baseNameToken, dbzSurvivorDef);

            // Default skin
            SkinDef defaultSkin = LoadoutAPI.CreateNewSkinDef(new LoadoutAPI.SkinDefInfo
            {
                BaseSkins = Array.Empty<SkinDef>(),
                MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0],
                ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[0],
                GameObjectActivations = new SkinDef.GameObjectActivation[0],
                Icon = LoadoutAPI.CreateSkinIcon(Color.clear, Color.clear, Color.clear, Color.clear),
                MeshReplacements = new SkinDef.MeshReplacement[0],
                Name = "Default",
                NameToken = "Default",
                RendererInfos = characterModel.baseRendererInfos,
                RootObject = bodyPrefab,
                UnlockableDef = null
            });

            // Replaces the empty placeholder with the one default skin. Its RendererInfos and
            // RootObject point at the same model and prefab configured above.
            skinController.skins = new SkinDef[] { defaultSkin };

            // Main and death states
            EntityStateMachine entityStateMachine = charBody.GetComponent<EntityStateMachine>();
            // The body's state machine uses CharacterMain as its main state, and RegisterStates
            // adds that type to the content system.
            entityStateMachine.mainStateType = new SerializableEntityStateType(typeof(CharacterMain));

            CharacterDeathBehavior deathBehavior = charBody.GetComponent<CharacterDeathBehavior>();
            // Death reuses the game's Commando death state instead of a custom one.
            deathBehavior.deathState = new SerializableEntityStateType(typeof(EntityStates.Commando.DeathState));

            // Bones are looked up by child name in the prefab's ChildLocator. A name the locator
            // lacks yields a missing entry, and the collider loop below skips any bone that
            // evaluates false.
            Transform root = childLocator.FindChild("root");
            Transform pelvis = childLocator.FindChild("pelvis");
            Transform thigh1 = childLocator.FindChild("thigh.r");
            Transform thigh2 = childLocator.FindChild("thigh.l");
            Transform calf1 = childLocator.FindChild("calf.r");
            Transform calf2 = childLocator.FindChild("calf.l");
            Transform foot1 = childLocator.FindChild("foot.r");
            Transform foot2 = childLocator.FindChild("foot.l");
            Transform stomach = childLocator.FindChild("stomach");
            Transform stomach2 = childLocator.FindChild("stomach2");
            Transform chest = childLocator.FindChild("chest");
            Transform shoulder1 = childLocator.FindChild("clavicle.r");
            Transform shoulder2 = childLocator.FindChild("clavicle.l");
            Transform bicep1 = childLocator.FindChild("uparm.r");
            Transform bicep2 = childLocator.FindChild("uparm.l");
            Transform forearm1 = childLocator.FindChild("lowerarm.r");
            Transform forearm2 = childLocator.FindChild("lowerarm.l");
            Transform hand1 = childLocator.FindChild("hand.r");
            Transform hand2 = childLocator.FindChild("hand.l");
            Transform neck = childLocator.FindChild("neck");
            Transform head = childLocator.FindChild("head");

            // Borrows the physics material from the collider on the second ragdoll bone of the
            // Commando body. Every collider added below then shares it.
            PhysicMaterial physicMat = LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody")
                .GetComponentInChildren<RagdollController>().bones[1].GetComponent<Collider>().material;
            RagdollController ragdollController = bodyPrefab.AddComponent<RagdollController>();

            // This array is the ragdoll's bone list. Joints are not derived from its order; they
            // are wired explicitly after the loop.
            ragdollController.bones = new Transform[]
            {
                    root,
                    pelvis,
                    thigh1, thigh2,
                    calf1, calf2,
                    foot1, foot2,
                    stomach,
                    stomach2,
                    chest,
                    shoulder1, shoulder2,
                    bicep1, bicep2,
                    forearm1, forearm2,
                    hand1, hand2,
                    neck,
                    head,
            };

            // Each bone that exists gets a Rigidbody and a capsule collider of radius 0.0004 and
            // height 0.006, and is moved to the ragdoll layer. Both the material and the
            // sharedMaterial of the collider are set to the borrowed material.
            foreach (Transform bone in ragdollController.bones)
            {
                if (bone)
                {
                    bone.gameObject.AddComponent<Rigidbody>();

                    CapsuleCollider capCollider = bone.gameObject.AddComponent<CapsuleCollider>();
                    capCollider.radius = 0.0004f;
                    capCollider.height = 0.006f;

                    bone.gameObject.layer = LayerIndex.ragdoll.intVal;

                    if (capCollider)
                    {
                        capCollider.material = physicMat;
                        capCollider.sharedMaterial = physicMat;
                    }
                }
            }

            // Each call pairs a bone with the next bone toward the root. Stomach, stomach2 and
            // chest chain up from the pelvis, and the neck, head and both clavicle-to-hand arms
            // hang from the chest. The thigh-calf-foot legs hang from the pelvis.
            Utils.AddJoint(pelvis, root);
            Utils.AddJoint(stomach, pelvis);
            Utils.AddJoint(stomach2, stomach);
            Utils.AddJoint(chest, stomach2);
            Utils.AddJoint(shoulder1, chest);
            Utils.AddJoint(shoulder2, chest);
            Utils.AddJoint(neck, chest);
            Utils.AddJoint(head, neck);
            Utils.AddJoint(bicep1, shoulder1);
            Utils.AddJoint(forearm1, bicep1);
            Utils.AddJoint(hand1, forearm1);
            Utils.AddJoint(bicep2, shoulder2);
            Utils.AddJoint(forearm2, bicep2);
            Utils.AddJoint(hand2, forearm2);
            Utils.AddJoint(thigh1, pelvis);
            Utils.AddJoint(thigh2, pelvis);
            Utils.AddJoint(calf1, thigh1);
            Utils.AddJoint(foot1, calf1);
            Utils.AddJoint(calf2, thigh2);
            Utils.AddJoint(foot2, calf2);

            // The description is built in pieces. Each gameplay tip is appended as its own
            // paragraph, preceded by a <style=cSub> tag and blank lines.
            string desc = "Beerus, the God of Destruction, specializes in controlling both the flow of battle and the battlefield with his Orbs of Destruction.";

            desc += "<style=cSub>\r\n\r\n< ! > Beerus, like most Dragonball Characters, are capable of flight, it will cost Ki however.";

            desc += Environment.NewLine + "<style=cSub>" + "\r\n\r\n< ! > Keep an eye on your Ki.  You can recharge it with melee attacks or your utility Ki Charge." + Environment.NewLine +
                "<style=cSub>" + "\r\n\r\n< ! > Your Orbs of Destruction can behave like mines, use them to zone areas or prep for a boss spawn.";

            string outro = "..and so he left, turning Petrichor V into space dust.";
            string outroFailure = "..and so he vanished, the dying cry of an angel being heard in the distance.";

            // These five entries complete the SURVIVORNAMEKEY token set. _NAME and _SUBTITLE match
            // the body's name and subtitle tokens assigned earlier.
            LanguageAPI.Add(SURVIVORNAMEKEY + "_NAME", "Beerus");
            LanguageAPI.Add(SURVIVORNAMEKEY + "_DESCRIPTION", desc);
            LanguageAPI.Add(SURVIVORNAMEKEY + "_SUBTITLE", "God of Destruction");
            LanguageAPI.Add(SURVIVORNAMEKEY + "_OUTRO", outro);
            LanguageAPI.Add(SURVIVORNAMEKEY + "_FAIL", outroFailure);

            // survivorDef is only filled by SetupNewDBZSurvivor, so it can be written to from here
            // on. Its primary colour copies the body colour.
            survivorDef.primaryColor = charBody.bodyColor;

            // The display prefab is produced from the body prefab by Utils.RemoveDither, under the
            // name BeerusDisplay.
            survivorDef.displayPrefab = Utils.RemoveDither(bodyPrefab, SURVIVORNAME + "Display");

            // SkillSetup expects a SkillLocator on the body's object. Each of its four Add methods
            // attaches a new GenericSkill to that object.
            SkillSetup(charBody.gameObject);

            AddHitBoxes(bodyPrefab.transform);

            // A clone named Beerus is added to the shared DBZUtils scene prop list. The false
            // argument tells PrefabAPI not to register the clone for networking.
            DBZUtils.MainPlugin.survivorSceneProps.Add(PrefabAPI.InstantiateClone(bodyPrefab, SURVIVORNAME, false));
        }

        #region HitBoxes
        /// <summary>
        /// Adds one hitbox named "Punch", 4.5 × 4.5 × 4.8 in size, centred 1.3 up and 1 forward of
        /// the parent in local space.
        /// </summary>
        private static void AddHitBoxes(Transform parent)
        {
            GameObject punch = Utils.CreateHitbox("Punch", parent, new Vector3(4.5f, 4.5f, 4.8f));
            punch.transform.localPosition = new Vector3(0f, 1.3f, 1f);
        }
        #endregion HitBoxes

        /// <summary>
        /// Adds each custom state type to the content system. SecondaryCast is only reached through
        /// Secondary.SetNextState, but it still needs registering. The discarded out value reports
        /// whether each type was added.
        /// </summary>
        private void RegisterStates()
        {
            ContentAddition.AddEntityState<Secondary>(out _);
            ContentAddition.AddEntityState<SecondaryCast>(out _);
            ContentAddition.AddEntityState<Special>(out _);
            ContentAddition.AddEntityState<CharacterMain>(out _);
        }

        /// <summary>
        /// Fills the four skill slots in a fixed order. Every Add method repeats the same pattern:
        /// build a DBZSkillDef, register it, then attach a GenericSkill whose one-variant family
        /// holds it.
        /// </summary>
        private static void SkillSetup(GameObject characterPrefab)
        {
            SkillLocator skillLocator = characterPrefab.GetComponent<SkillLocator>();

            AddPrimary(skillLocator);
            AddSecondary(skillLocator);
            AddUtility(skillLocator);
            AddSpecial(skillLocator);
        }

        /// <summary>
        /// Builds a melee skill that runs the shared DBZMeleeSkillState on the Weapon state
        /// machine. With zero stock required or consumed and no recharge interval, nothing limits
        /// how often it can start. Its description token is not registered in this class.
        /// </summary>
        private static void AddPrimary(SkillLocator skillLocator)
        {
            DBZSkillDef primary = ScriptableObject.CreateInstance<DBZSkillDef>();

            LanguageAPI.Add(SURVIVORNAMEKEY + "_M1", "Destroyer Strike");
            primary.activationStateMachineName = "Weapon";
            primary.activationState = new SerializableEntityStateType(typeof(DBZMeleeSkillState));
            primary.baseMaxStock = 0;
            primary.baseRechargeInterval = 0f;
            primary.beginSkillCooldownOnSkillEnd = true;
            primary.canceledFromSprinting = false;
            primary.fullRestockOnAssign = true;
            primary.interruptPriority = InterruptPriority.Any;
            primary.isCombatSkill = true;
            primary.mustKeyPress = false;
            primary.cancelSprintingOnActivation = true;
            primary.rechargeStock = 0;
            primary.requiredStock = 0;
            primary.stockToConsume = 0;
            primary.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("primary");
            primary.skillDescriptionToken = "DBZ_MELEE_SKILL_DESCRIPTION";
            primary.skillName = SURVIVORNAMEKEY + "_M1";
            primary.skillNameToken = SURVIVORNAMEKEY + "_M1";

            ContentAddition.AddSkillDef(primary);

            // GenericSkill keeps its family in a private field, so a new one-slot family is
            // written into _skillFamily by reflection. It is read back through the skillFamily
            // property to fill variant 0, and its viewable node is keyed by the skill's name
            // token.
            skillLocator.primary = skillLocator.gameObject.AddComponent<GenericSkill>();
            SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();
            newFamily.variants = new SkillFamily.Variant[1];
            Reflection.SetFieldValue(skillLocator.primary, "_skillFamily", newFamily);
            SkillFamily primaryFamily = skillLocator.primary.skillFamily;
            primaryFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = primary,
                viewableNode = new ViewablesCatalog.Node(primary.skillNameToken, false, null)
            };

            // The family is registered only after its single variant has been filled.
            ContentAddition.AddSkillFamily(primaryFamily);
        }

        /// <summary>
        /// Holds up to 4 charges. Each cast needs and uses 1, and 1 charge returns every 6 seconds,
        /// so an empty stock refills in 24 seconds before cooldown changes. It runs on the
        /// NoMovement state machine, starting in Secondary.
        /// </summary>
        private static void AddSecondary(SkillLocator skillLocator)
        {
            DBZSkillDef secondary = ScriptableObject.CreateInstance<DBZSkillDef>();

            LanguageAPI.Add(SURVIVORNAMEKEY + "_M2", "Orb of Destruction");
            // The 250% in this text matches SecondaryCast's damageCoefficient of 2.5, which is
            // applied to each orb it fires.
            LanguageAPI.Add(SURVIVORNAMEKEY + "_M2_DESCRIPTION", "Fires an orb of Destroyer Ki that homes in on nearby targets and deals <style=cIsDamage>250% damage</style>.");
            secondary.activationStateMachineName = "NoMovement";
            secondary.activationState = new SerializableEntityStateType(typeof(Secondary));
            secondary.baseMaxStock = 4;
            secondary.baseRechargeInterval = 6f;
            secondary.beginSkillCooldownOnSkillEnd = true;
            secondary.canceledFromSprinting = false;
            secondary.fullRestockOnAssign = true;
            secondary.interruptPriority = InterruptPriority.Any;
            secondary.isCombatSkill = true;
            secondary.mustKeyPress = false;
            secondary.cancelSprintingOnActivation = true;
            secondary.rechargeStock = 1;
            secondary.requiredStock = 1;
            secondary.stockToConsume = 1;
            secondary.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("secondary");
            secondary.skillDescriptionToken = SURVIVORNAMEKEY + "_M2_DESCRIPTION";
            secondary.skillName = SURVIVORNAMEKEY + "_M2";
            secondary.skillNameToken = SURVIVORNAMEKEY + "_M2";

            ContentAddition.AddSkillDef(secondary);

            skillLocator.secondary = skillLocator.gameObject.AddComponent<GenericSkill>();
            SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();
            newFamily.variants = new SkillFamily.Variant[1];
            Reflection.SetFieldValue(skillLocator.secondary, "_skillFamily", newFamily);
            SkillFamily secondaryFamily = skillLocator.secondary.skillFamily;
            secondaryFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = secondary,
                viewableNode = new ViewablesCatalog.Node(secondary.skillNameToken, false, null)
            };

            ContentAddition.AddSkillFamily(secondaryFamily);
        }

        /// <summary>
        /// Runs the shared BaseKiState and uses DBZ_KICHARGE tokens that this class does not
        /// register. Like the primary skill, it has no stock cost and no cooldown.
        /// </summary>
        private static void AddUtility(SkillLocator skillLocator)
        {
            DBZSkillDef utility = ScriptableObject.CreateInstance<DBZSkillDef>();

            utility.activationStateMachineName = "NoMovement";
            utility.activationState = new SerializableEntityStateType(typeof(BaseKiState));
            utility.baseMaxStock = 0;
            utility.baseRechargeInterval = 0f;
            utility.beginSkillCooldownOnSkillEnd = true;
            utility.canceledFromSprinting = false;
            utility.fullRestockOnAssign = true;
            utility.interruptPriority = InterruptPriority.Any;
            utility.isCombatSkill = true;
            utility.mustKeyPress = false;
            utility.cancelSprintingOnActivation = true;
            utility.rechargeStock = 0;
            utility.requiredStock = 0;
            utility.stockToConsume = 0;
            utility.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("utility");
            utility.skillDescriptionToken = "DBZ_KICHARGE_DESCRIPTION";
            utility.skillName = "DBZ_KICHARGE_NAME";
            utility.skillNameToken = "DBZ_KICHARGE_NAME";

            ContentAddition.AddSkillDef(utility);

            skillLocator.utility = skillLocator.gameObject.AddComponent<GenericSkill>();
            SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();
            newFamily.variants = new SkillFamily.Variant[1];
            Reflection.SetFieldValue(skillLocator.utility, "_skillFamily", newFamily);
            SkillFamily utilityFamily = skillLocator.utility.skillFamily;
            utilityFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = utility,
                viewableNode = new ViewablesCatalog.Node(utility.skillNameToken, false, null)
            };

            ContentAddition.AddSkillFamily(utilityFamily);
        }

        /// <summary>
        /// Has a single charge on a 12-second interval. The damage figure in its description is not
        /// set by this definition but by the Special state it starts.
        /// </summary>
        private static void AddSpecial(SkillLocator skillLocator)
        {
            DBZSkillDef special = ScriptableObject.CreateInstance<DBZSkillDef>();

            LanguageAPI.Add(SURVIVORNAMEKEY + "_SPEC", "Sphere of Destruction");
            LanguageAPI.Add(SURVIVORNAMEKEY + "_SPEC_DESCRIPTION", "Charge up a massive sphere of Destroyer Ki that homes in on nearby targets, exploding on impact for <style=cIsDamage>1200% damage</style>.");
            special.activationStateMachineName = "NoMovement";
            special.activationState = new SerializableEntityStateType(typeof(Special));
            special.baseMaxStock = 1;
            special.baseRechargeInterval = 12f;
            special.beginSkillCooldownOnSkillEnd = true;
            special.canceledFromSprinting = false;
            special.fullRestockOnAssign = true;
            special.interruptPriority = InterruptPriority.Any;
            special.isCombatSkill = true;
            special.mustKeyPress = false;
            special.cancelSprintingOnActivation = true;
            special.rechargeStock = 1;
            special.requiredStock = 1;
            special.stockToConsume = 1;
            special.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("special");
            special.skillDescriptionToken = SURVIVORNAMEKEY + "_SPEC_DESCRIPTION";
            special.skillName = SURVIVORNAMEKEY + "_SPEC";
            special.skillNameToken = SURVIVORNAMEKEY + "_SPEC";

            ContentAddition.AddSkillDef(special);

            skillLocator.special = skillLocator.gameObject.AddComponent<GenericSkill>();
            SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();
            newFamily.variants = new SkillFamily.Variant[1];
            Reflection.SetFieldValue(skillLocator.special, "_skillFamily", newFamily);
            SkillFamily specialFamily = skillLocator.special.skillFamily;
            specialFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = special,
                viewableNode = new ViewablesCatalog.Node(special.skillNameToken, false, null)
            };

            ContentAddition.AddSkillFamily(specialFamily);
        }
    }
}
