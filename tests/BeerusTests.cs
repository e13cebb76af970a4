/*
 * Tests that drive a spawned Beerus body by setting InputBankTest buttons and stepping fixed time
 * through Host, then check what came out: state machine states, Ki, fired projectile infos, posted
 * sound events and registered content. ProjectileManager's shot list, AkSoundEngine.posted and
 * ContentAddition.content are static and keep growing across tests, so a test either reads the
 * count before acting or looks only at the newest entries.
 */
using DBZUtils;
using EntityStates;
using R2API;
using RoR2;
using RoR2.Projectile;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

// The mod is loaded once, as the game does; each test starts the body afresh through the host
public class BeerusTests
{
    /// <summary>
    /// xUnit builds a new instance of the class for every test, so this initializer spawns a fresh
    /// body per test.
    /// </summary>
    private readonly CharacterBody body = Host.Spawn();
    private InputBankTest input => body.GetComponent<InputBankTest>();
    private KiBehaviour ki => body.GetComponent<KiBehaviour>();
    /// <summary>
    /// Shared by all tests; read the count before a cast and skip that many to get only the new
    /// shots.
    /// </summary>
    private List<FireProjectileInfo> shots => ProjectileManager.instance.shots;

    [Fact]
    public void LoadingThePluginsRegistersTheSurvivor()
    {
        Assert.Equal(new[] { 110f, 1.5f, 12f, 20f, 7f, 15f, 1f }, new[] { body.maxHealth, body.regen, body.damage, body.armor, body.moveSpeed, body.jumpPower, body.crit });
        SurvivorDef survivor = ContentAddition.content.OfType<SurvivorDef>().Single();
        Assert.StartsWith("Beerus, the God", Language.GetString(survivor.descriptionToken));
        Assert.StartsWith("..and so he left", Language.GetString(survivor.outroFlavorToken));
        Assert.StartsWith("..and so he vanished", Language.GetString(survivor.mainEndingEscapeFailureFlavorToken));
        // Resolves only because DBZUtils' MainPlugin registered the DBZ_KICHARGE tokens, which the
        // utility skill names.
        Assert.Equal("Ki Charge", Language.GetString(body.GetComponent<SkillLocator>().utility.skillDef.skillNameToken));

        CharacterModel.RendererInfo outline = body.gameObject.GetComponentInChildren<ModelSkinController>().skins.Single().rendererInfos[1];
        Assert.Equal(("outline", true, UnityEngine.Rendering.ShadowCastingMode.Off), (outline.renderer.name, outline.ignoreOverlays, outline.defaultShadowCastingMode));

        // Every bone has the commando's physic material, and all but the root a joint
        Transform[] bones = body.gameObject.GetComponentInChildren<RagdollController>().bones;
        PhysicMaterial commando = LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<RagdollController>().bones[1].GetComponent<Collider>().material;
        Assert.Equal(21, bones.Count(bone => bone.GetComponent<Collider>().material == commando));
        Assert.Equal(20, bones.Count(bone => bone.GetComponent<CharacterJoint>()));

        // The body starts in the mod's main state
        Assert.Equal("CharacterMain", Host.Machine("Body").state.GetType().Name);
    }

    [Fact]
    public void OrbOfDestructionFiresTwoOrbsFromTheRightHandOnRelease()
    {
        input.aimDirection = new Vector3(1f, 0f, 0f);
        int fired = shots.Count;
        // Holding for 0.4 s gets the orb through its wind-up; on release the aim cast fires.
        Host.Hold(ref input.skill2, 0.4f);

        FireProjectileInfo[] orbs = shots.Skip(fired).ToArray();
        Assert.Equal(2, orbs.Length);
        Assert.All(orbs, orb => Assert.Equal((30f, 0.5f, 1.3f, 0.3f), (orb.damage, orb.position.x, orb.position.y, orb.position.z)));
        // One orb turns towards negative z and the other towards positive z, so the pair spreads
        // on either side of the +x aim.
        Assert.True(orbs[0].rotation.forward.z < 0f && orbs[1].rotation.forward.z > 0f);
        // Full Ki minus the orb's cost, plus the 0.008 that passive regen at 0.02 per second adds
        // over the 0.4 s hold.
        Assert.Equal(0.858f, ki.ki, 3);
        Assert.True(body.gameObject.GetComponentInChildren<Animator>().GetBool("orbOver"));
    }

    [Fact]
    public void OrbRulesStockInterruptPriorityAndExecutableSlot()
    {
        GenericSkill secondary = body.GetComponent<SkillLocator>().secondary;
        input.skill2.down = true;
        Host.Step(0.4f);
        // The orb cast is still running with the secondary slot as the only executable one, so the
        // primary press must not start.
        Host.Hold(ref input.skill1, 0.1f);

        // The held key does not start the running orb again, and no other slot may start
        Assert.Equal(3, secondary.stock);
        Assert.IsType<Idle>(Host.Machine("Weapon").state);

        // Four stocks: the fifth press is refused, one is back after the recharge
        input.skill2.down = false;
        // Releasing skill2 fires the held orb and ends the cast, whose OnExit sets the executable
        // slot back to -1.
        Host.Step(0.04f);
        for (int press = 2; press <= 4; press++)
        {
            Host.Hold(ref input.skill2, 0.4f);
        }
        int fired = shots.Count;
        Host.Hold(ref input.skill2, 0.4f);
        // With all four stocks spent, stock stays at 0 and no shot is added, so the shot count is
        // unchanged.
        Assert.Equal((0, fired), (secondary.stock, shots.Count));
        Host.Step(6f);
        Assert.Equal(1, secondary.stock);
    }

    [Fact]
    public void SphereOfDestructionOnTheServerHoldsArmorAimAndFacingUntilItEnds()
    {
        CameraTargetParams camera = body.GetComponent<CameraTargetParams>();
        // Flattened to (3, 0, 4), whose length is 5, this aim gives the facing (0.6, 0, 0.8)
        // checked below.
        input.aimDirection = new Vector3(3f, -1f, 4f);
        Host.Hold(ref input.skill4, Time.fixedDeltaTime);

        FireProjectileInfo sphere = shots.Last();
        Assert.Equal(("BeerusSphereProjectile", 4f, 144f, 2000f), (sphere.projectilePrefab.name, sphere.position.y, sphere.damage, sphere.force));
        // The sound log is shared by all tests, so only its last two entries belong to this cast.
        Assert.Equal(new uint[] { 141066414, 2557101062 }, AkSoundEngine.posted.TakeLast(2).Select(sound => sound.eventId));
        // Full Ki minus baseSpecialCost 0.5; one tick of regen is below the two-digit precision.
        Assert.Equal(0.5f, ki.ki, 2);
        // Base armor 20 plus 100 while the sphere lasts, on the server only; the client test
        // expects 20.
        Assert.Equal((120f, CameraTargetParams.AimType.Aura), (body.armor, camera.aimType));
        Assert.Equal("(0.6, 0, 0.8)", body.GetComponent<CharacterDirection>().moveVector.ToString());

        Host.Step(5f);
        // After the sphere ends, armor, camera aim and the executable slot (-1, any skill) are
        // back to their starting values.
        Assert.Equal((20f, CameraTargetParams.AimType.Standard, -1), (body.armor, camera.aimType, body.GetComponent<SkillBehaviour>().executableSkill));
    }

    [Fact]
    public void SphereOfDestructionAsAClientAddsNoArmor()
    {
        // The flag is static and this test does not set it back.
        NetworkServer.active = false;
        Host.Hold(ref input.skill4, Time.fixedDeltaTime);
        Assert.Equal(("Special", 20f), (Host.Machine("NoMovement").state.GetType().Name, body.armor));
        Host.Step(5f);
    }

    [Fact]
    public void KiRegainsUpToFull()
    {
        ki.ConsumeKi(0.5f);
        Host.Step(1f);
        // ConsumeKi leaves 0.5; one second of regen at 0.02 per second gives 0.52.
        Assert.Equal(0.52f, ki.ki, 3);
        // Thirty more seconds would add 0.6, but AddKi caps Ki at 1.
        Host.Step(30f);
        Assert.Equal(1f, ki.ki);
    }

    [Fact]
    public void DestroyerStrikePostsTheAttackVoiceLineAndGivesBackKi()
    {
        ki.ConsumeKi(0.5f);
        Host.Hold(ref input.skill1, Time.fixedDeltaTime);
        Assert.Equal(3726591663u, AkSoundEngine.posted.Last().eventId);
        // 0.5 plus the strike's kiGain of 0.05.
        Assert.Equal(0.55f, ki.ki, 2);
        Host.Step(0.5f);
        Assert.IsType<Idle>(Host.Machine("Weapon").state);
    }

    [Fact]
    public void KiChargeRaisesKiWhileHeld()
    {
        ki.ConsumeKi(0.5f);
        Host.Hold(ref input.skill3, 1f);
        // 0.5 plus a chargeRate of 0.3 for one second, plus 0.02 from passive regen over the same
        // second.
        Assert.Equal(0.82f, ki.ki, 2);
        Assert.IsType<Idle>(Host.Machine("NoMovement").state);
    }

    [Fact]
    public void DeathRagdollsTheBones()
    {
        // The Body machine is the death state machine, so one step later it should hold the death
        // state.
        body.GetComponent<CharacterDeathBehavior>().OnDeath();
        Host.Step(Time.fixedDeltaTime);
        Assert.IsType<EntityStates.Commando.DeathState>(Host.Machine("Body").state);
        Assert.All(body.gameObject.GetComponentInChildren<RagdollController>().bones, bone => Assert.False(bone.GetComponent<Rigidbody>().isKinematic));
    }
}
