/*
 * Loads the embedded asset bundle into a shared static field and registers the embedded sound bank
 * with SoundAPI. PopulateAssets must run before any code reads sprites or prefabs from
 * MainAssetBundle.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using R2API;

namespace Beerus
{
    internal class Assets
    {
        /// <summary>
        /// Stays null until PopulateAssets runs. The null check there keeps a second call from
        /// loading the bundle again.
        /// </summary>
        public static AssetBundle MainAssetBundle;

        public static void PopulateAssets()
        {
            if (MainAssetBundle == null)
            {
                using (Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Beerus.beerusassets"))
                {
                    MainAssetBundle = AssetBundle.LoadFromStream(manifestResourceStream);
                }
            }

            // Unlike the bundle, the sound bank is not guarded, so each call reads the whole
            // stream into a new array and adds it again.
            using (Stream soundBankStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Beerus.Beerus.bnk"))
            {
                byte[] soundBank = new byte[soundBankStream.Length];
                soundBankStream.Read(soundBank, 0, soundBank.Length);
                SoundAPI.SoundBanks.Add(soundBank);
            }
        }
    }
}
