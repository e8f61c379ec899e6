/*
 * Shows the quiz progress by counting Correct and Wrong entities and taking the question number as
 * currIndex + 1 out of the list's length.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Lms.Elifba.EbQuiz
{
    public class EbQuizHeaderSection : MonoBehaviour
    {
        public Text correctNoLabel;
        public Text wrongNoLabel;
        public Text questionNoLabel;
        public Text questionCountLabel;

        void Start()
        {
        }

        void Awake()
        {
        }

        public void UpdateFields(EbQuizDm dm)
        {
            int correctNo = dm.entityList.Where(x => x.state == EbQuizEntityState.Correct).Count();
            int wrongNo = dm.entityList.Where(x => x.state == EbQuizEntityState.Wrong).Count();
            int noOfQuestion = dm.currIndex + 1;
            int noOfQuestionTotal = dm.entityList.Count;
            // Once GetNext has run past the last question, the number exceeds the total and none
            // of the labels change, so they keep their last values.
            if (noOfQuestion <= noOfQuestionTotal)
            {
                questionNoLabel.text = noOfQuestion.ToString();
                correctNoLabel.text = correctNo.ToString();
                wrongNoLabel.text = wrongNo.ToString();
                questionCountLabel.text = noOfQuestionTotal.ToString();
            }
        }
    }
}
