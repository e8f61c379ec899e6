/*
 * Builds the race's stage list from the AraziYarisiLevelData XML in the game_arazi_yarisi_data
 * bundle. Each /main/levels/level node becomes a stage. Its index is the node's position in the
 * document, and its timeLimit comes from the node's timeLimit attribute; the manager later loads
 * prefab "Level index+1" and sets the timer from that limit. The result is registered as the
 * current game model and then completed by the shared base from the scene group.
 */
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.GameXml;
using App.EvneMex;
using App.Dm;
using DG.Tweening;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Games.AraziYarisi
{
    public class AraziYarisiXmlParser : GameDataParserBase<AraziYarisiGameDm>
    {
        public override GameAbsDm Parse(SceneGroupDm groupDm)
        {
            var textAsset = ResManager.ins.LoadAsset<TextAsset>("AraziYarisiLevelData", "game_arazi_yarisi_data");

            Debug.Log("xml yüklendi");
            Debug.Log(textAsset);

            var gm_dm = ParseXmlData(textAsset.text);

            InitializeDataParams(gm_dm, groupDm);

            return gm_dm;
        }


        public override AraziYarisiGameDm ParseXmlData(string xmlData)
        {
            #region XmlToClassObject
            XmlDocument xdoc = new XmlDocument();
            // With no resolver set, external entities and DTDs referenced by the XML are not
            // fetched.
            xdoc.XmlResolver = null;
            xdoc.LoadXml(xmlData);
            AraziYarisiGameDm ins = new AraziYarisiGameDm();

            XmlNodeList modelNodes = xdoc.SelectNodes("/main/levels/level");
            int length = modelNodes.Count;
            GameRegDm reg_dm = CGReg.ins.currentGameReg;
            for (int i = 0; i < length; i++)
            {
                XmlNode modelNode = modelNodes[i];
                AraziYarisiGameStageDm model = new AraziYarisiGameStageDm();
                model.timeLimit = modelNode.Attributes["timeLimit"].Int32Value();
                model.accessible = true;
                model.index = i;
                model.iconName = "startSign";
                if (reg_dm != null)
                {
                    model.reg = reg_dm.GetLevelReg(i);

                    // Only the first level is forced open; the others keep the lock state stored
                    // in the registry, and without a registry no reg is attached.
                    if (model.index == 0)
                    {
                        model.reg.locked = false;
                    }
                }
                ins.stageList.Add(model);

                Debug.Log("level " + modelNode.Attributes["timeLimit"].Value);
            }
            GameAbsDm.SetCurrentDm(ins);

            #endregion
            GameAbsDm.SetCurrentDm(ins);

            return ins;
        }
    }
}
