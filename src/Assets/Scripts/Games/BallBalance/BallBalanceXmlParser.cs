/*
 * Builds the ball game's stage list from the BallBalanceLevelData XML in the
 * game_ball_balance_data bundle. Parse loads the text asset. ParseXmlData turns each
 * /main/levels/level node into a stage numbered in document order, and the shared base then fills
 * in the scene-group data. No attributes are read, so only the number of level nodes matters.
 */
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.GameXml;
using UnityEngine;
using System.Xml;
using App.EvneMex;
using App.Dm;

namespace Assets.Scripts.Games.BallBalance
{
    public class BallBalanceXmlParser : GameDataParserBase<BallBalanceGameDm>
    {
        public override GameAbsDm Parse(SceneGroupDm groupDm)
        {
            var textAsset = ResManager.ins.LoadAsset<TextAsset>("BallBalanceLevelData", "game_ball_balance_data");

            Debug.Log("xml yüklendi");
            Debug.Log(textAsset);

            var gm_dm = ParseXmlData(textAsset.text);

            InitializeDataParams(gm_dm, groupDm);

            return gm_dm;
        }


        public override BallBalanceGameDm ParseXmlData(string xmlData)
        {
            #region XmlToClassObject
            XmlDocument xdoc = new XmlDocument();
            // With no resolver set, external entities and DTDs referenced by the XML are not
            // fetched.
            xdoc.XmlResolver = null;
            xdoc.LoadXml(xmlData);
            BallBalanceGameDm ins = new BallBalanceGameDm();

            XmlNodeList modelNodes = xdoc.SelectNodes("/main/levels/level");
            int length = modelNodes.Count;
            GameRegDm reg_dm = CGReg.ins.currentGameReg;
            for (int i = 0; i < length; i++)
            {
                XmlNode modelNode = modelNodes[i];
                BallBalanceGameStageDm model = new BallBalanceGameStageDm();
                model.accessible = true;
                model.index = i;
                model.iconName = "stone";
                if (reg_dm != null)
                {
                    model.reg = reg_dm.GetLevelReg(i);

                    // Only the first stage is force-unlocked; the others keep the registry's lock
                    // state, and without a registry no reg is attached.
                    if (model.index == 0)
                    {
                        model.reg.locked = false;
                    }
                }
                ins.stageList.Add(model);
            }
            GameAbsDm.SetCurrentDm(ins);

            #endregion
            GameAbsDm.SetCurrentDm(ins);

            return ins;
        }
    }
}
