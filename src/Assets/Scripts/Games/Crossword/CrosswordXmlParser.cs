/*
 * Loads the crossword XML from the game_crossword_data bundle and turns it into a CrosswordGameDm.
 * It reads the word list whose lang matches the current language into wordSource, then reads each
 * level node into a stage with its difficulty counts, its index and its registry entry. Words with
 * missing text, missing info or an unknown difficulty are dropped with a warning, and a repeated
 * word keeps only its first entry.
 */
namespace Assets.Scripts.Games.Crossword {
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using global::App.EvneMex;
    using Assets.Scripts.Common.Extensions;
    using Assets.Scripts.Games.Common.GameModel;
    using Assets.Scripts.Games.Common.GameModel.GameXml;
    using Assets.Scripts.Games.Common.GameModel.LevelModel;
    using UnityEngine;
    using global::App.Dm;

    public class CrosswordXmlParser : GameDataParserBase<CrosswordGameDm>
    {
        public override GameAbsDm Parse(SceneGroupDm groupDm) {
            var xmlData = (TextAsset) ResManager.ins.LoadAsset<TextAsset>("CrosswordLevelData", "game_crossword_data");
            Debug.Log("xml yüklendi");
            Debug.Log(xmlData);
            var gameDm = ParseXmlData(xmlData.text);
            InitializeDataParams(gameDm, groupDm);
            return gameDm;
        }

        public override CrosswordGameDm ParseXmlData(string xmlData) {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external resources that the XML refers to are not fetched.
            doc.XmlResolver = null;
            doc.LoadXml(xmlData);
            CrosswordGameDm gameDm = new CrosswordGameDm();
            gameDm.wordSource = new List<WordNodeDm>();

            // Kelimeleri tanımladığımız wordlist'i alalım
            XmlNodeList wordlist = doc.SelectNodes("/main/wordlist");
            var currLang = LangDm.ins.lang;

            XmlNode searchedWordList = null;
            foreach (XmlNode wordListNode in wordlist) {
                // Enum.Parse throws if a wordlist lang value is not a RallarexLang name, even one
                // before the matching list.
                RallarexLang wordListLang = (RallarexLang) Enum.Parse(typeof(RallarexLang), wordListNode.Attributes["lang"].GetStringVal());

                // The first matching list wins. If no list matches, gameLang keeps its default
                // value.
                if (currLang == wordListLang) {
                    searchedWordList = wordListNode;
                    gameDm.gameLang = wordListLang;
                    break;
                }
            }

            if (searchedWordList != null) {
                XmlNodeList words = searchedWordList.SelectNodes("word");

                foreach (XmlNode wordNode in words) {
                    string word = wordNode.InnerText.ToString();
                    string info = wordNode.Attributes["info"].GetStringVal();
                    WordDifficulty difficulty = WordDifficulty.None;

                    // Any other value, like "default", leaves the difficulty at None, so that node
                    // is dropped below.
                    switch (wordNode.Attributes["difficulty"].GetStringVal()) {
                        case "easy": difficulty = WordDifficulty.Easy; break;
                        case "medium": difficulty = WordDifficulty.Medium; break;
                        case "hard": difficulty = WordDifficulty.Hard; break;
                        case "default": difficulty = WordDifficulty.None; break;
                    }

                    if (!string.IsNullOrEmpty(word) && !string.IsNullOrEmpty(info) && difficulty != WordDifficulty.None) {
                        // Example: a word listed twice keeps the info and difficulty of its first
                        // node.
                        if (gameDm.wordSource.Find(node => node.word == word) == null) {
                            gameDm.wordSource.Add(new WordNodeDm(word, info, difficulty));
                        }
                    } else {
                        Debug.LogWarning("Crossword wordlist data has empty word node or difficulty not set");
                    }
                }
            } else {
                // The levels below are still parsed, so the game loads with an empty word pool.
                Debug.LogError($"Crossword {currLang} dilinde bir word list bulunamadi.");
            }

            GameRegDm regDm = CGReg.ins.currentGameReg;

            XmlNodeList levels = doc.SelectNodes("/main/levels/level");
            for (int i = 0; i < levels.Count; i++) {
                XmlNode levelNode = levels[i];

                CrosswordGameStageDm levelDm = new CrosswordGameStageDm();

                levelDm.easyCount = levelNode.Attributes["easyCount"].Int32Value(0);
                levelDm.mediumCount = levelNode.Attributes["mediumCount"].Int32Value(0);
                levelDm.hardCount = levelNode.Attributes["hardCount"].Int32Value(0);
                levelDm.accessible = true;
                // The index is the level's position among the level nodes, which LoadLevel uses
                // for its range check.
                levelDm.index = i;
                levelDm.iconName = "hulehule";

                // A registry entry is optional. When there is one, the first level is always
                // unlocked.
                if (regDm != null) {
                    levelDm.reg = regDm.GetLevelReg(index: i);
                    if (levelDm.index == 0) {
                        levelDm.reg.locked = false;
                    }
                }
                gameDm.stageList.Add(levelDm);
            }
            GameAbsDm.SetCurrentDm(gameDm);

            GameAbsDm.SetCurrentDm(gameDm);
            return gameDm;
        }
    }
}
