/*
 * Page model for a quiz page. Parse reads the quiz parameters and, for non-random quizzes, also
 * reads the defined questions along with any options they carry. GenerateDm builds the quiz data
 * from one of two sources. Random quizzes draw from a range of example-page buttons, while defined
 * quizzes draw from the parsed questions. GenerateDm then sizes the reward chunks by the final
 * question count. It needs Parse and SetRegEntity to have run, and it needs an example page model
 * to be reachable through ElifbaContentTree.
 */
using System.Collections.Generic;
using System.Xml;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Common.Belnovio;
using Lms.Elifba.Dm;
using Lms.Elifba.DmHelpers;
using Lms.Elifba.EbQuiz;
using System.Text.RegularExpressions;
using System.Linq;

using UnityEngine;

namespace Lms.Elifba
{
    public class EbQuizPageModel : EbPageBaseModel
    {
        public EbQuizPageParams vars;
        public List<EbQuizEntityDm> definedQuestions;
        
        public EbQuizPageModel()
        {
            viewName = "page_quiz";
            fixedUI = true;
        }

        public override void Parse(XmlNode node)
        {
            base.Parse(node);
            vars = EbQuizPageParams.CreateInstance(node);
            // definedQuestions is created only for non-random quizzes, and stays null otherwise.
            if (!vars.randomQuiz)
            {
                definedQuestions = new List<EbQuizEntityDm>();
                var dataNodeList = node.SelectNodes("list/data");
                var dataCount = dataNodeList.Count;
                for (int k = 0; k < dataCount; k++)
                {
                    var dataNode = dataNodeList[k];
                    var q = new EbQuizEntityDm();
                    q.questionImg = dataNode.Attributes["questionImg"].ValueNN();
                    q.soundName = dataNode.Attributes["sound"].ValueNN();
                    q.letterName = dataNode.Attributes["harf"].ValueNN();
                    // -1 is passed to Int32Value as the fallback when correctIndex is absent.
                    q.correctIndex = dataNode.Attributes["correctIndex"].Int32Value(-1);
                    var headerTrNode = dataNode.SelectSingleNode("tr");
                    if (headerTrNode != null)
                    {
                        q.headerTrText = headerTrNode.InnerText;
                    }
                    var headerArNode = dataNode.SelectSingleNode("ar");
                    if (headerArNode != null)
                    {
                        q.headerArText = headerArNode.InnerText;
                    }

                    var optionNodeList = dataNode.SelectNodes("options/option");
                    // Each option's index is its position among the options of its question. A
                    // question without options is marked as having none.
                    if(optionNodeList != null && optionNodeList.Count > 0)
                    {
                        q.hasDefinedOptions = true;
                        q.options = new List<EbQuizOptDm>();

                        var optionCount = optionNodeList.Count;
                        for (var p = 0; p < optionCount; p++)
                        {
                            var optionNode = optionNodeList[p];
                            var options = new EbQuizOptDm();
                            options.imgName = optionNode.Attributes["imgName"].ValueNN();

                            var trNode = optionNode.SelectSingleNode("tr");
                            var arNode = optionNode.SelectSingleNode("ar");
                            if (trNode != null)
                            {
                                options.trText = trNode.InnerText;
                            }
                            if (arNode != null)
                            {
                                options.arText = arNode.InnerText;
                            }
                            options.index = p;
                            q.options.Add(options);
                        }
                    }
                    else
                    {
                        q.hasDefinedOptions = false;
                    }
                    definedQuestions.Add(q);
                }
            }
        }

        /// <summary>
        /// regEntity must be set before this call. The chunk count equals the number of generated
        /// questions.
        /// </summary>
        public EbQuizDm GenerateDm()
        {
            var res = new EbQuizDm();
            if (vars.randomQuiz)
            {
                GenerateRandomQuiz(res);
            }
            else
            {
                GenerateDefinedQuiz(res);
            }

            var chunkLen = res.entityList.Count;
            regEntity.CreateChunks(chunkLen);
            return res;
        }

        void GenerateDefinedQuiz(EbQuizDm res)
        {
            var exampleModel = ElifbaContentTree.GetPageModel<EbExamplePageModel>();
            definedQuestions.Shuffle();
            // Take returns fewer than questionCount questions when fewer are defined.
            var dList = definedQuestions.Take(vars.questionCount).ToList();
            if(exampleModel)
            {
                var exampleData = exampleModel.exampleModel.buttonVmList;              
                foreach(var  d in dList)
                {
                    // Only questions whose sound is null take a sound from the example page. The
                    // first run of digits in letterName selects the zero-based button, so "x12"
                    // selects button 12. A letterName without digits makes int.Parse throw.
                    if (d.soundName==null)
                    {
                        var n = int.Parse(Regex.Match(d.letterName ,@"\d+").Value);
                        var edvm = exampleData[n];
                        d.soundName = edvm.soundNameTeacher;
                    }
                }
            }
            res.entityList = dList;
            res.Prepare();
        }

        void GenerateRandomQuiz(EbQuizDm res)
        {
            var examplePageList = ElifbaContentTree.GetPageModel<EbExamplePageModel>().exampleModel.buttonVmList;
            //Generate Question List
            var totalQuestionList = new List<EbQuizEntityDm>();
            // startIndex is inclusive and endIndex is exclusive. With 3 and 7 this gives buttons
            // 3, 4, 5 and 6, each named letterPrefix plus its index and voiced by the button's
            // teacher sound.
            for (var i = vars.startIndex; i < vars.endIndex; i++)
            {
                var p = examplePageList[i];
                var q = new EbQuizEntityDm();
                q.index = i;
                q.letterName = vars.letterPrefix + i;
                q.soundName = p.soundNameTeacher;
                totalQuestionList.Add(q);
            }
            //Shuffle 
            totalQuestionList.Shuffle();
            // After shuffling, at most questionCount questions are kept. Shorter lists are kept
            // whole.
            if (totalQuestionList.Count > vars.questionCount)
            {
                totalQuestionList = totalQuestionList.Take(vars.questionCount).ToList();
            }
            res.entityList = totalQuestionList;
            res.Prepare();
        }

        public override void SetRegEntity(EbRewardPageEntity entity)
        {
            base.SetRegEntity(entity);
        }
    }
}
