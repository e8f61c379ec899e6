/*
 * Shows the lesson number and holds a fixed set of header sections, all of which InitHeader hides.
 * GetSection picks the section for a page type.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Lms.Elifba
{
    public class EbHeaderView : MonoBehaviour
    {
        public Text lectureNoText;
        public Button backButton;

        public EbHeaderPageSection[] sections;


        void Start()
        {

        }

        public void InitHeader(EbLessonModel lessonModel)
        {
            if (lectureNoText)
            {
                lectureNoText.text = lessonModel.index.ToString();
            }

            foreach (var section in sections)
            {
                section.gameObject.SetActive(false);
            }

        }

        public EbHeaderPageSection GetSection(EbPageType pageType)
        {
            // Returns null when no section has this page type. SingleOrDefault throws if two
            // sections share one.
            return sections.SingleOrDefault(x => x.pageType == pageType);
        }

    }

}
