/*
 * Builds a question bank from XML and draws random quizzes from it. ParseXmlData reads the root's
 * soundsReady flag and then each set element as a category, skipping keys not in catFilter. It
 * adds every data item under the set's level-tagged subSet elements to one flat list, and each
 * item keeps its category id. catFilter and level must be set before parsing and selecting for
 * them to apply. SelectEntity shuffles the list, optionally narrowed to one level, takes a slice
 * and wraps it as quiz items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Assets.Scripts.Common.Extensions;
using App.EvneMex.Helpers;
using Unity.Linq;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.Games.BlgiYarismasi
{
    public class  BYSoundText
    {
        public string text;
        public string soundName;
    }

    public class BilgiYarismasiEntity
    {
        public int answer;
        public int level;
        public int catId;
        public BYSoundText question;
        public List<BYSoundText> options;
        internal int index; 
    }
    
    public class BilgiYarisMasiCat
    {
        public int id;
        public string title;
        public string key;
        public string headLineText;
    }

    public class BYGDm
    {
        //zorluk seviyesi, 1,2,3 olarak tanımlanacak
        public int level = -1;
        //hangi kategoriler oynanacaksa onların key leri
        public string[] catFilter { get; internal set; }
        public List<BilgiYarisMasiCat> catList; 
        public List<BilgiYarismasiEntity> list;
        // konuşma indikatörlerinin dönmesi için config geriden geliyor
        public bool lmsSoundsPublished = true;
        

        
        public BYGDm()
        {
            catList = new List<BilgiYarisMasiCat>();
            list = new List<BilgiYarismasiEntity>();
        }

        public void LoadByPath(string xmlName)
        {
            string xmlString = PerResIO.GetGameXmlText(xmlName);
            Debug.Log(xmlString);
            ParseXmlData(xmlString);
        }

        public void ParseXmlData(string txt)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(txt);
            var root = doc.SelectSingleNode("/root");
            // soundsReady is read with true passed to BoolValue as the fallback.
            lmsSoundsPublished = root.Attributes["soundsReady"].BoolValue(true);
            var setList = root.SelectNodes("set");
            for (int i = 0; i < setList.Count; i++)
            {
                var set = setList[i];
                var catKey = set.Attributes["key"].Value; 
                // With no filter every set is kept, and with a filter only sets whose key is
                // listed.
                if(catFilter != null && catFilter.Contains(catKey) == false)  continue;
                var aCat = new BilgiYarisMasiCat();
                // The id is the number of categories already kept, so kept sets get 0, 1, 2… even
                // when sets in between are skipped; entity.catId and GetCat rely on this.
                aCat.id = catList.Count;
                var headLineNode = set.SelectSingleNode("headline");
                if (headLineNode != null && headLineNode.InnerText != null)
                {
                    aCat.headLineText = headLineNode.InnerText.Trim();
                }
                aCat.key = catKey;
                aCat.title = set.Attributes["title"].ValueNN();
                catList.Add(aCat);
                
                Debug.Log("len 0");
                
                var subSetList = set.SelectNodes("subSet");
                for (int m = 0; m < subSetList.Count; m++)
                {
                    var subSet = subSetList[m];
                    // One level value from the subSet applies to every data item inside it.
                    var level = subSet.Attributes["level"].Int32Value();
                    var dataList = subSet.SelectNodes("data");
                    for (int j = 0; j < dataList.Count; j++)
                    {
                        BilgiYarismasiEntity entity = new BilgiYarismasiEntity();
                        var data = dataList[j];
                        var ans = data.Attributes["answer"].Int32Value();
                        entity.answer = ans;
                        entity.catId = aCat.id;
                        var questionNode = data.SelectSingleNode("question");
                        var questionText = questionNode.InnerText.Trim();
                        entity.question = new BYSoundText()
                        {
                            text = questionText,
                            soundName = questionNode.Attributes["sound"].ValueNN()
                        };
                        entity.options = new List<BYSoundText>();
                        entity.level = level;
                        // The index is the item's position in the flat list and keeps counting
                        // across sets and subsets.
                        entity.index = list.Count;
                        var optionList = data.SelectNodes("option");
                        for (int k = 0; k < optionList.Count; k++)
                        {
                            var option = optionList[k];
                            var optionText = option.InnerText.Trim();
                            entity.options.Add(new BYSoundText()
                            {
                                text = optionText,
                                soundName = option.Attributes["sound"].ValueNN()
                            });
                        }

                        list.Add(entity);
                    }
                }

                
            }
       
        }

        public BilgiYarisMasiCat GetCat(int id)
        {
            // Returns null when no category has this id.
            return catList.SingleOrDefault(x => x.id == id);
        }
        
        public List<BYGQuizItem> SelectEntity(int take = 10)
        {
            // With the default take of 10, at most 10 items come back, fewer if the pool is
            // smaller.
            List<BilgiYarismasiEntity> source = RandomSelect(list, take);

            var quizItemList = CreateQuizItemList(source);
            return quizItemList;
        }
        
        
        private List<BYGQuizItem> CreateQuizItemList(List<BilgiYarismasiEntity> source) 
        {
            var list = new List<BYGQuizItem>();
            foreach (var bilgiYarismasiEntity in source)
            {
                // Every item starts Passive.
                BYGQuizItem itm = new BYGQuizItem()
                {
                    entity = bilgiYarismasiEntity,
                    state = QuizItemState.Passive
                };
                list.Add(itm);
            }
            
            return list;
        }

        private List<BilgiYarismasiEntity> RandomSelect(List<BilgiYarismasiEntity> source, int takeCount = 10)
        {
            // With level at its default of -1 (any value up to 0), no level filter applies and the
            // whole list is the pool.
            var tmpList = source;
            if (level > 0)
            {
                tmpList = source.Where(x => x.level == level).ToList();
            }
            // Ordering by a fresh Guid shuffles the pool before Take, then a stable sort by level
            // puts lower levels first while same-level items keep their shuffled order. For
            // example, picking levels 3, 1, 2, 1 returns 1, 1, 2, 3.
            var quizList = tmpList.OrderBy(x => Guid.NewGuid()).Take(takeCount).ToList().OrderBy(x => x.level).ToList();
            return quizList;
        }
    }
}
