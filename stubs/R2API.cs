// Stand-in for the R2API library: a small working replacement of the APIs the mod and DBZUtils call.
// What is added to the game is kept in ContentAddition.content, where the host finds it.
using System;
using System.Collections.Generic;
using System.Reflection;
using EntityStates;
using RoR2;
using RoR2.Skills;
using UnityEngine;

namespace R2API
{
    public static class SoundAPI
    {
        public static class SoundBanks
        {
            /// <summary>
            /// Only keeps the bank's bytes; R2API's SoundBanks.Add loads the bank into the Wwise
            /// engine.
            /// </summary>
            public static readonly List<byte[]> loaded = new List<byte[]>();

            public static void Add(byte[] bank)
            {
                loaded.Add(bank);
            }
        }
    }

    public static class RecalculateStatsAPI
    {
        public class StatHookEventArgs
        {
            public float armorAdd;
        }

        // Run by CharacterBody.RecalculateStats
        public static Action<CharacterBody, StatHookEventArgs> GetStatCoefficients;
    }

    public static class ContentAddition
    {
        public static readonly List<object> content = new List<object>();

        /// <summary>
        /// Takes every object, repeats included, and always returns true; R2API's ContentAddition
        /// refuses some content, such as an entry already added, and returns false.
        /// </summary>
        private static bool Add(object added)
        {
            content.Add(added);
            return true;
        }

        public static bool AddBuffDef(BuffDef buffDef) => Add(buffDef);

        public static bool AddSkillDef(SkillDef skillDef) => Add(skillDef);

        public static bool AddSkillFamily(SkillFamily skillFamily) => Add(skillFamily);

        public static bool AddBody(GameObject bodyPrefab) => Add(bodyPrefab);

        public static bool AddSurvivorDef(SurvivorDef survivorDef) => Add(survivorDef);

        public static bool AddProjectile(GameObject projectilePrefab) => Add(projectilePrefab);

        public static SerializableEntityStateType AddEntityState<T>(out bool wasAdded) where T : EntityState
        {
            wasAdded = Add(typeof(T));
            return new SerializableEntityStateType(typeof(T));
        }
    }

    public static class LanguageAPI
    {
        internal static readonly Dictionary<string, string> tokens = new Dictionary<string, string>();

        public static void Add(string key, string value)
        {
            tokens[key] = value;
        }
    }

    public static class LoadoutAPI
    {
        public struct SkinDefInfo
        {
            public SkinDef[] BaseSkins;
            public SkinDef.MinionSkinReplacement[] MinionSkinReplacements;
            public SkinDef.ProjectileGhostReplacement[] ProjectileGhostReplacements;
            public SkinDef.GameObjectActivation[] GameObjectActivations;
            public SkinDef.MeshReplacement[] MeshReplacements;
            public Sprite Icon;
            public string Name, NameToken;
            public CharacterModel.RendererInfo[] RendererInfos;
            public GameObject RootObject;
            public UnlockableDef UnlockableDef;
        }

        /// <summary>
        /// Copies only Name and RendererInfos; R2API's CreateNewSkinDef also fills the skin from
        /// the info's other fields.
        /// </summary>
        public static SkinDef CreateNewSkinDef(SkinDefInfo skin)
        {
            SkinDef skinDef = ScriptableObject.CreateInstance<SkinDef>();
            skinDef.name = skin.Name;
            skinDef.rendererInfos = skin.RendererInfos;
            return skinDef;
        }

        // A blank icon: there is nothing here to draw the four colours with
        public static Sprite CreateSkinIcon(Color top, Color right, Color bottom, Color left)
        {
            return new Sprite();
        }
    }

    public static class PrefabAPI
    {
        /// <summary>
        /// registerNetwork is ignored here; R2API registers the clone for networking when it is
        /// true.
        /// </summary>
        public static GameObject InstantiateClone(GameObject g, string nameToSet, bool registerNetwork = true)
        {
            GameObject clone = UnityEngine.Object.Instantiate(g);
            clone.name = nameToSet;
            return clone;
        }
    }
}

namespace R2API.Utils
{
    public enum CompatibilityLevel
    {
        NoNeedForSync,
        EveryoneMustHaveMod
    }

    public enum VersionStrictness
    {
        DifferentModVersionsAreOk,
        EveryoneNeedSameModVersion
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class NetworkCompatibility : Attribute
    {
        public NetworkCompatibility(CompatibilityLevel compatibility, VersionStrictness versionStrictness)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class R2APISubmoduleDependency : Attribute
    {
        public R2APISubmoduleDependency(params string[] submodules)
        {
        }
    }

    public static class Reflection
    {
        public static void SetFieldValue<T>(object instance, string fieldName, T value)
        {
            instance.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(instance, value);
        }
    }
}
