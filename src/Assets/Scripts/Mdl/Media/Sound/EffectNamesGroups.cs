/*
 * Maps effect names to lists of bundle and file-name pairs, so each effect can play a random
 * variant. Init must run before PickRandomPair, because groupMap stays null until then. The map is
 * filled only when one of the given bundles has the key sound_fx_common; otherwise it stays empty
 * and every lookup returns the default value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using App.EvneMex;

namespace Assets.Scripts.Mdl.Media.Sound
{
    public class EffectNamesGroups
    {

        public const string bundlename_default = "sound_fx_common";
        public const string bundlename_8bit = "sound_fx_8_bit";
        public static Dictionary<string, List<BundleFileNamePair>> groupMap;
        
        public static void Init(List<BundleResDm> bundles)
        {
            // Init needs a non-empty bundle list, because First throws on an empty sequence.
            var mainBundle = bundles.First().GetBundle();
            groupMap = new Dictionary<string, List<BundleFileNamePair>>();
            if (bundles.Where(x => x.key == bundlename_default).Count() > 0)
            {
                groupMap[EffectNames.Cevap.ToString()] = CreateListPairs(new[] {"Cevap0", "Cevap1", "Cevap2", "Cevap3"}, bundlename_default);
                groupMap[EffectNames.Buldu.ToString()] = CreateListPairs(new[] {"Buldu1", "Coin_Pick_Up_03", "Buldu3"}, bundlename_default);
                groupMap[EffectNames.Dogru.ToString()] = CreateListPairs(new[] {"Dogru0", "Dogru1", "Dogru2", "DogruE0", "DogruE1"}, bundlename_default);
                groupMap[EffectNames.Kaybettin.ToString()] = CreateListPairs(new[] {"Kaybettin1", "Kaybettin2"}, bundlename_default);
                groupMap[EffectNames.Yanlis.ToString()] = CreateListPairs(new[] {"Yanlis3"}, bundlename_default);
                groupMap[EffectNames.Kazandin.ToString()] = CreateListPairs(new[] {"tebrik", "Kazandin"}, bundlename_default);
                groupMap[EffectNames.YeniOyun.ToString()] = CreateListPairs(new[] {"YeniOyun1"}, bundlename_default);
                
            }
            
        }
        
        private static List<BundleFileNamePair> CreateListPairs(string[] arr, string bundleName)
        {
            List<BundleFileNamePair> lst = new List<BundleFileNamePair>();
            foreach (var str in arr)
            {
                lst.Add(new BundleFileNamePair(){bundleName =  bundleName, name = str});
            }

            return lst;
        }

        /// <summary>
        /// Returns the lone entry directly for single-variant effects and a random entry otherwise.
        /// For example, "Kazandin" yields either "tebrik" or "Kazandin". An unknown name returns
        /// the default value, which callers have to check for.
        /// </summary>
        public static BundleFileNamePair PickRandomPair(string name)
        {
            if (groupMap.TryGetValue(name, out var list))
            {
                if (list.Count == 1)
                {
                    return list.First();
                }

                return list.PickRandom();
            }

            return default;
        }
    }
}
