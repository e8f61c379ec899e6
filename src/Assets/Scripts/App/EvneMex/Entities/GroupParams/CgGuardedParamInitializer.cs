/*
 * Builds per-group guarded parameters: whether a demo is enabled, how many demo items it has, and
 * how LMS ads are shown. Init fills a static map keyed by game or LMS name; on PC without a
 * receipt, each listed name gets demo disabled, and otherwise the map stays empty. SetParams must
 * run after Init, because it reads the map. It looks up the group's name, falls back to a default
 * of demo on, three items and TossUp ads, and then applies the UzTargetted and PC rules before
 * passing the values to the group.
 */
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Mdl.IAP;
using UnityEngine;

namespace Assets.Scripts.App.EvneMex.Entities.GroupParams
{
    public  class CgGuardedParamInitializer
    {
        public static System.Collections.Generic.Dictionary<string, SGGuardedParams> map;

        public static void Init()
        {
            var dic =  new System.Collections.Generic.Dictionary<string, SGGuardedParams>();
                
            // Entries are added only here, so on other platforms or with a receipt, every group
            // receives the defaults from SetParams.
            if (RallarexConfig.isPc && !PaymentDm.hasReceip)
            {
                // These entries leave demoContentCount at 0.
                dic[GameName.magaradanKacis.ToString()] = new SGGuardedParams() {demoEnable = false};
                dic[GameName.bilgiYarismasi.ToString()] = new SGGuardedParams() {demoEnable = false};
                dic[GameName.cumleKurma.ToString()] = new SGGuardedParams() {demoEnable = false};
                dic[GameName.renkliYumurtalar.ToString()] = new SGGuardedParams() {demoEnable = false};
                dic[GameName.kelimeBulmaca.ToString()] = new SGGuardedParams() {demoEnable = false};
                dic[GameName.golf.ToString()] = new SGGuardedParams() {demoEnable = false};
                dic[GameName.zipZip.ToString()] = new SGGuardedParams() {demoEnable = false};
                dic[GameName.denizMacerasi.ToString()] = new SGGuardedParams() {demoEnable = false};
                dic[GameName.boyamaKitabi.ToString()] = new SGGuardedParams() {demoEnable = false};
                dic[GameName.saklambac.ToString()] = new SGGuardedParams() {demoEnable = false};
                dic[GameName.paint.ToString()] = new SGGuardedParams() {demoEnable = false};
                dic[GameName.ticTacToe.ToString()] = new SGGuardedParams() {demoEnable = false};
                dic[GameName.yapboz.ToString()] = new SGGuardedParams() {demoEnable = false};
                dic[GameName.tetris.ToString()] = new SGGuardedParams() {demoEnable = false};
                dic[GameName.patlayanToplar.ToString()] = new SGGuardedParams() {demoEnable = false};
                dic[GameName.hamHam.ToString()] = new SGGuardedParams() {demoEnable = false};
                dic[GameName.batarya.ToString()] = new SGGuardedParams() {demoEnable = false};
                dic[GameName.araziYarisi.ToString()] = new SGGuardedParams() {demoEnable = false};
                dic[GameName.okcu.ToString()] = new SGGuardedParams() {demoEnable = false};
                dic[GameName.kediFare.ToString()] = new SGGuardedParams() {demoEnable = false};
                dic[GameName.pinpon.ToString()] = new SGGuardedParams() {demoEnable = false};
                dic[GameName.resimDefteri.ToString()] = new SGGuardedParams() {demoEnable = false};
                dic[GameName.karTopu.ToString()] = new SGGuardedParams() {demoEnable = false};
                
                // lms 
                dic[LmsName.duaEtmeyiSeviyorum.ToString()] = new SGGuardedParams() {demoEnable = false};
                dic[LmsName.canimPeygamberim.ToString()] = new SGGuardedParams() {demoEnable = false};
                dic[LmsName.cocukVePeygamber.ToString()] = new SGGuardedParams() {demoEnable = false};
                dic[LmsName.peygamberlerTarihi.ToString()] = new SGGuardedParams() {demoEnable = false};
                dic[LmsName.masallar.ToString()] = new SGGuardedParams() {demoEnable = false};
            }


            map = dic;
        }

        public static void SetParams(SceneGroupDm target)
        {
            string key = target.name;
            // Groups missing from the map get a new default object each call. Mapped names reuse
            // one shared instance, which the rules below mutate in place.
            if (!map.TryGetValue(key, out SGGuardedParams val))
            {
                val = new SGGuardedParams()
                {
                    demoEnable = true,
                    demoContentCount = 3,
                    lmsAdsShowMethod = LmsAdsShowMethod.TossUp
                };
            }

            // The UzTargetted rule sets the count by group type (games 3, others 2) and turns ads
            // off. It replaces the PC count rule, but the PC ads rule below still runs.
            if (RallarexPreInitializer.UzTargetted)
            {
                if (target.type == global::App.EvneMex.GroupType.Game)
                {
                    val.demoContentCount = 3;
                }
                else
                {
                    val.demoContentCount = 2;
                }

                val.lmsAdsShowMethod = LmsAdsShowMethod.None;
            }else
            if (RallarexConfig.isPc)
            {
                // On PC a non-zero count becomes 1 and zero stays zero. For example, an unmapped
                // group's default of 3 becomes 1, while a mapped group's 0 stays 0.
                if (val.demoContentCount != 0)
                {
                    val.demoContentCount = 1;
                }
            }


            // On PC, ads are off whatever branch ran above.
            if (RallarexConfig.isPc)
            {
                val.lmsAdsShowMethod = LmsAdsShowMethod.None;
            }
            
            target.SetGuardedParams(val);
        }
    }

    public class SGGuardedParams
    {
        public bool demoEnable;
        public int demoContentCount;
        public LmsAdsShowMethod lmsAdsShowMethod;
    }
}
