/*
 * Subscribes a stat handler that gives any body holding the armor buff from Prefabs a flat 100
 * extra armor. The bonus applies only while the buff is present.
 */
using RoR2;
using R2API;

namespace Beerus
{
    internal class Hook
    {
        internal static void Hooks()
        {
            RecalculateStatsAPI.GetStatCoefficients += RecalculateStatsAPI_GetStatCoefficients;
        }

        internal static void RecalculateStatsAPI_GetStatCoefficients(CharacterBody sender, RecalculateStatsAPI.StatHookEventArgs args)
        {
            if (sender.HasBuff(Prefabs.armor))
            {
                args.armorAdd += 100;
            }
        }
    }
}
