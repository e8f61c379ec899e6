/*
 * Creates the data parser for a game from its name. A lazily built dictionary maps each GameName
 * enum value, lowercased, to its parser type. The incoming name is lowercased too, so the lookup
 * ignores case. Every successful call returns a new instance. An unknown name is logged and yields
 * null, so callers must handle null.
 */
using System;
using System.Collections.Generic;
using App.Dm;
using Assets.Scripts.Games.Common.GameModel.GameXml;
using Assets.Scripts.Games.Crossword;
using Assets.Scripts.Games.FarkBulmaca.FBModel;
using Assets.Scripts.Games.Golf;
using Assets.Scripts.Games.Labirent.LabirentModel;

namespace Assets.Scripts.Games.Common.GameModel.GameDataParse
{
    public class GameXmlParserFactory
    {
        private static Dictionary<string, Type> dic;
        public static GameDataAbsParser CreateParser(string gameName)
        {
            // A null gameName throws NullReferenceException here.
            gameName = gameName.ToLower();
            // The table is built on the first call and reused after that.
            if(dic==null){
                initDic();
            }
            if(!dic.ContainsKey(gameName)){
                UnityEngine.Debug.Log(gameName + " isminde parser bulunamadı");
                return null;

            }
            // Activator.CreateInstance needs a public parameterless constructor on each registered
            // type, and the result is cast to the common parser base.
            return (GameDataAbsParser) Activator.CreateInstance(dic[gameName]);
        }

        private static void initDic()
        {
            // Keys are lowercased enum names, so boyamaKitabi is stored as "boyamakitabi". A
            // repeated key would overwrite the earlier type.
            dic = new Dictionary<string, Type>();
            dic[GameName.labirent.ToString().ToLower()] = typeof(LabirentXmlParser);
            dic[GameName.saklambac.ToString().ToLower()] = typeof(Saklambac.SaklambacXmlParser);
            dic[GameName.boyamaKitabi.ToString().ToLower()] = typeof(ColoringBook.CBModel.ColoringBookXmlParser);
            dic[GameName.gizliResim.ToString().ToLower()] = typeof(GizliResim.GRDataModel.GizliResimXmlParser);
            dic[GameName.noktaBirlestirme.ToString().ToLower()] = typeof(NoktaBirlestirme.NBModel.NoktaBirlestirmeXmlParser);
            dic[GameName.hafiza.ToString().ToLower()] = typeof(Hafiza.HafizaModel.HafizaXmlParser);
            dic[GameName.farkBul.ToString().ToLower()] = typeof(FarkBulXmlParser);
            dic[GameName.kareYapboz.ToString().ToLower()] = typeof(KareYapboz.KareYapbozXmlParser);
            dic[GameName.yapboz.ToString().ToLower()] = typeof(JigsawPuzzle.gameModel.JigsawXmlParser);
            dic[GameName.sapan.ToString().ToLower()] = typeof(Sapan.GameModel.SapanXmlParser);
            dic[GameName.araziYarisi.ToString().ToLower()] = typeof(AraziYarisi.AraziYarisiXmlParser);
            dic[GameName.ballBalance.ToString().ToLower()] = typeof(BallBalance.BallBalanceXmlParser);
            dic[GameName.brickBreaker.ToString().ToLower()] = typeof(BrickBreaker.BrickBreakerXmlParser);
            dic[GameName.batarya.ToString().ToLower()] = typeof(Batarya.BataryaXmlParser);
            dic[GameName.kediFare.ToString().ToLower()] = typeof(KediFare.KediFareXmlParser);
            dic[GameName.okcu.ToString().ToLower()] = typeof(Okcu.OkcuXmlParser);
            dic[GameName.zipZip.ToString().ToLower()] = typeof(ZipZip.ZipZipXmlParser);
            dic[GameName.crossword.ToString().ToLower()] = typeof(CrosswordXmlParser);
            dic[GameName.golf.ToString().ToLower()] = typeof(GolfXmlParser);
        }
    }
}
