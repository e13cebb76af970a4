using DBZUtils;
using R2API;
using RoR2;
using RoR2.Projectile;
using UnityEngine;
using UnityEngine.Networking;

// Load the plugins and start the survivor, then print what Awake registered
CharacterBody body = Host.Spawn();
GameObject bodyObject = body.gameObject;
// Single throws unless exactly one SurvivorDef was added to ContentAddition.content, so having
// none or a second one stops the run here; the BuffDef lookup below makes the same demand.
SurvivorDef survivor = ContentAddition.content.OfType<SurvivorDef>().Single();
Console.WriteLine($"Body {body.name}: health {body.maxHealth}, regen {body.regen}, damage {body.damage}, armor {body.armor}, speed {body.moveSpeed}, jump {body.jumpPower}, crit {body.crit}");
Console.WriteLine($"Survivor {Text(survivor.displayNameToken)}, {Text(body.subtitleNameToken)}\n{Text(survivor.descriptionToken)}");
Console.WriteLine($"Outro: {Text(survivor.outroFlavorToken)}\nFailure: {Text(survivor.mainEndingEscapeFailureFlavorToken)}");
SkillLocator skills = body.GetComponent<SkillLocator>();
foreach (GenericSkill slot in new[] { skills.primary, skills.secondary, skills.utility, skills.special })
{
    RoR2.Skills.SkillDef skill = slot.skillDef;
    Console.WriteLine($"Skill {Text(skill.skillNameToken)}: {skill.activationState.stateType.Name} on {skill.activationStateMachineName}, stock {skill.baseMaxStock}, recharge {skill.baseRechargeInterval} s; {Text(skill.skillDescriptionToken)}");
}
BuffDef armor = ContentAddition.content.OfType<BuffDef>().Single();
Console.WriteLine($"Buff {armor.name}, hidden {armor.isHidden}; states {string.Join(", ", ContentAddition.content.OfType<Type>().Select(state => state.Name))}");
SkinDef skin = bodyObject.GetComponentInChildren<ModelSkinController>().skins.Single();
Console.WriteLine($"Skin {skin.name}: {string.Join(", ", skin.rendererInfos.Select(info => $"{info.renderer.name} shadows {info.defaultShadowCastingMode}, ignores overlays {info.ignoreOverlays}"))}");
// The implicit bool conversion drops empty bone slots; bones[0] then needs at least one bone to
// remain and to carry a Collider.
Transform[] bones = bodyObject.GetComponentInChildren<RagdollController>().bones.Where(bone => bone).ToArray();
Console.WriteLine($"Ragdoll: {bones.Count(bone => bone.GetComponent<Rigidbody>())} bones of {bones[0].GetComponent<Collider>().material.name}, {bones.Count(bone => bone.GetComponent<CharacterJoint>())} joints");
Transform punch = bodyObject.GetComponentsInChildren<Transform>().Single(child => child.name == "Punch");
Console.WriteLine($"Hitbox {punch.name} at {punch.localPosition}, size {punch.localScale}; display {survivor.displayPrefab.name}, scene prop {DBZUtils.MainPlugin.survivorSceneProps.Single().name}, {SoundAPI.SoundBanks.loaded.Count} sound bank");
DBZSurvivorDef dbz = DBZSurvivorCatalog.survivorDefs[body.baseNameToken];
Console.WriteLine($"Voice lines {dbz.attackVO} {dbz.skillVO} {dbz.killVO} {dbz.bossKillVO} {dbz.bossEncounterVO} {dbz.lightHitVO} {dbz.heavyHitVO} {dbz.deathVO}, effects {dbz.vfxColor}");
Console.WriteLine($"\nStates: Body {State("Body")}, Weapon {State("Weapon")}, NoMovement {State("NoMovement")}");

// Orb of Destruction: held while aiming along x, then released; then the stocks
InputBankTest input = body.GetComponent<InputBankTest>();
KiBehaviour ki = body.GetComponent<KiBehaviour>();
Animator animator = bodyObject.GetComponentInChildren<Animator>();
List<FireProjectileInfo> shots = ProjectileManager.instance.shots;
input.aimOrigin = new Vector3(0f, 1.5f, 0f);
input.aimDirection = new Vector3(1f, 0f, 0f);
input.skill2.down = true;
// Math.Round(0.4 / 0.02) gives 20 fixed frames with the key down.
Host.Step(0.4f);
// The cast throws if the NoMovement machine is in any other state after those frames.
DBZAreaIndicatorCast cast = (DBZAreaIndicatorCast)Host.Machine("NoMovement").state;
Console.WriteLine($"Orb held: {State("NoMovement")} after the {animator.playing} animation, Ki {ki.ki:0.###}, indicator at {cast.areaIndicatorInstance.transform.position}");
input.skill2.down = false;
Host.Step(0.04f);
foreach (FireProjectileInfo orb in shots)
{
    Console.WriteLine($"  {orb.projectilePrefab.name} of {orb.owner.name} from {orb.position} towards {orb.rotation.forward}, damage {orb.damage}");
}
Console.WriteLine($"Released: orbOver {animator.GetBool("orbOver")}, {State("NoMovement")}");
// Each pass holds the key for 20 frames and then releases it for 2, printing the orb count and the
// remaining stock after every press.
for (int press = 2; press <= 5; press++)
{
    Host.Hold(ref input.skill2, 0.4f);
    Console.WriteLine($"Press {press}: {shots.Count} orbs, stock {skills.secondary.stock}");
}
// That is 300 frames in which GenericSkill.FixedUpdate adds rechargeStock back each time its
// stopwatch reaches baseRechargeInterval, but only while stock is below the maximum.
Host.Step(6f);
Host.Hold(ref input.skill2, 0.4f);
Console.WriteLine($"After the recharge: {shots.Count} orbs");
float before = ki.ki;
Host.Step(2f);
Console.WriteLine($"Ki regained in 2 s: {before:0.###} to {ki.ki:0.###}");

// Sphere of Destruction on the server, then as a client
input.aimDirection = new Vector3(3f, -1f, 4f);
// The count taken here lets Skip list only the sounds posted by this press.
int posted = AkSoundEngine.posted.Count;
Host.Hold(ref input.skill4, Time.fixedDeltaTime);
FireProjectileInfo sphere = shots.Last();
Console.WriteLine($"\nSphere: sounds {string.Join(", ", AkSoundEngine.posted.Skip(posted).Select(sound => $"{sound.eventId} on {sound.gameObject.name}"))}, Ki {ki.ki:0.###}, aim {body.GetComponent<CameraTargetParams>().aimType}");
Console.WriteLine($"  {sphere.projectilePrefab.name} from {sphere.position} towards {sphere.rotation.forward}, damage {sphere.damage}, force {sphere.force}");
Console.WriteLine($"  armor {body.armor}, facing {body.GetComponent<CharacterDirection>().moveVector}");
Host.Step(5f);
Console.WriteLine($"After 5 s: {State("NoMovement")}, armor {body.armor}, aim {body.GetComponent<CameraTargetParams>().aimType}");
// From here on, code that checks NetworkServer.active sees a client; the flag stays false for the
// rest of the run because Spawn, which sets it, is not called again.
NetworkServer.active = false;
Host.Step(12f);
Host.Hold(ref input.skill4, Time.fixedDeltaTime);
Console.WriteLine($"As a client: {State("NoMovement")}, armor {body.armor}");
Host.Step(5f);

// Destroyer Strike, Ki Charge, then death
before = ki.ki;
Host.Hold(ref input.skill1, Time.fixedDeltaTime);
Console.WriteLine($"\nStrike: {State("Weapon")}, voice line {AkSoundEngine.posted.Last().eventId}, Ki {before:0.###} to {ki.ki:0.###}");
Host.Step(0.5f);
before = ki.ki;
Host.Hold(ref input.skill3, 1f);
Console.WriteLine($"Ki Charge held 1 s: Ki {before:0.###} to {ki.ki:0.###}, {State("NoMovement")}");
// Called directly instead of through damage; it only queues the death state, which the one-frame
// Step that follows enters.
body.GetComponent<CharacterDeathBehavior>().OnDeath();
Host.Step(Time.fixedDeltaTime);
Console.WriteLine($"Death: {State("Body")}, {bones.Count(bone => !bone.GetComponent<Rigidbody>().isKinematic)} bones to physics");

// A token with no registered text comes back unchanged, so it prints as itself.
static string Text(string token) => Language.GetString(token);

// Throws when no machine, or more than one, has that customName.
static string State(string machine) => Host.Machine(machine).state.GetType().Name;

// The host's part: loads the plugins as BepInEx does, then plays the survivor as the game would
public static class Host
{
    /// <summary>
    /// The registered prefab itself, not an instance, so every Step and Machine call acts on the
    /// object the plugin built.
    /// </summary>
    private static GameObject body;

    public static CharacterBody Spawn()
    {
        // DBZUtils first, a hard dependency; each plugin's Awake runs as it is added
        if (!body)
        {
            GameObject manager = new GameObject("BepInEx_Manager");
            manager.AddComponent<DBZUtils.MainPlugin>();
            manager.AddComponent<Beerus.MainPlugin>();
            body = ContentAddition.content.OfType<GameObject>().Single(prefab => prefab.name == "BeerusBody");
        }

        // Single-player: this game is the server, and the registered body is the live one
        NetworkServer.active = true;
        // Start refills every GenericSkill to full stock, puts every EntityStateMachine in its
        // main state and has CharacterBody compute its stats.
        body.BroadcastMessage("Start");
        return body.GetComponent<CharacterBody>();
    }

    public static void Step(float seconds)
    {
        // The quotient is rounded so that float error cannot drop a frame: 0.4 s gives 20 frames
        // and Time.fixedDeltaTime gives 1.
        for (int frame = 0; frame < Math.Round(seconds / Time.fixedDeltaTime); frame++)
        {
            body.BroadcastMessage("FixedUpdate");
        }
    }

    // Holds a key for a while, then releases it for the state to end
    public static void Hold(ref InputBankTest.ButtonState key, float seconds)
    {
        key.down = true;
        Step(seconds);
        key.down = false;
        // Two released frames are needed: in the first, a state can see the key up and queue its
        // successor, and EntityStateMachine enters that successor at the start of the second.
        Step(Time.fixedDeltaTime * 2f);
    }

    public static EntityStateMachine Machine(string customName)
    {
        return body.GetComponents<EntityStateMachine>().Single(machine => machine.customName == customName);
    }
}
