/*
 * Event IDs for the Beerus sounds, each passed to AkSoundEngine.PostEvent together with the game
 * object that emits the sound. Special, for example, posts the sphere cast and skill events when
 * it starts.
 */
namespace Beerus
{
    class Sounds
    {
		public static readonly uint Play_Beerus_Sphere_Cast = 141066414u;
		public static readonly uint Play_Beerus_Sphere_Launch = 356987030u;
		public static readonly uint Play_Beerus_Sphere_Scale = 639080239u;
		public static readonly uint Play_Beerus_Encounter = 1566260186u;
		public static readonly uint Play_Beerus_Sphere_Projectile_Loop = 2807875587u;
		public static readonly uint Play_Beerus_Sphere_Explosion = 2126915244u;
		public static readonly uint Play_Beerus_Skill = 2557101062u;
		public static readonly uint Play_Beerus_DMG_Heavy = 3036606833u;
		public static readonly uint Play_Beerus_Death = 3722343195u;
		public static readonly uint Play_Beerus_ATK = 3726591663u;
		public static readonly uint Play_Beerus_Kill = 3882493711u;
		public static readonly uint Play_Beerus_DMG = 3945539401u;
		public static readonly uint Play_Beerus_BossKill = 4004932344u;

	}
}
