using System.IO;
using System.Reflection;
using UnityEngine;
using R2API;

namespace Beerus
{
    internal class Assets
    {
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

            using (Stream manifestResourceStream2 = Assembly.GetExecutingAssembly().GetManifestResourceStream("Beerus.Beerus.bnk"))
            {
                byte[] array = new byte[manifestResourceStream2.Length];
                manifestResourceStream2.Read(array, 0, array.Length);
                SoundAPI.SoundBanks.Add(array);
            }
        }
    }
}
