/*
 * Builds the list of example buttons, either by generating them from the page parameters or by
 * reading list/data nodes. Sound names and postit keys that are missing are filled from pattern
 * helpers indexed by each button's zero-based position. The constructor also adds speaker modes to
 * the page parameters, reads optional groups, and finally counts the enabled buttons. The parent
 * page's vars must be built before this constructor runs.
 */
using Assets.Scripts.Common.Extensions;
using Lms.Elifba.DmHelpers;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using Lms.Elifba;

namespace Lms.Elifba
{
    public class EbExamplePanelModel : EbBaseXmlSerializable
    {
        public List<EbExampleButtonVM> buttonVmList;

        public int activeButtonCount;

        public List<EbExampleGroupModel> groupList;
        public float panelWidthRatio
        {
            get;
            set;
        }

        public float buttonVerticalPadding
        {
            get;
            set;
        } = 15f;

        public float soundDelay
        {
            get;
            set;
        } = 0.0001f;

        public int buttonType { get; set; }

        public int hButtonNum { get; set; }

        public int vButtonNum { get; set; }
        /// <summary>
        /// elifgen dizisi ayarlaması için ön ek
        /// </summary>
        public string arabicNormalLetterSourcePrefix { get; set; } = "an";
        public string arabicHoverLetterSourcePrefix { get; set; } = "ah";


        /// <summary>
        /// Precondition: parentModel.vars is not null, since most settings are read from it.
        /// </summary>
        public EbExamplePanelModel(EbExamplePageModel parentModel, XmlNode node) : base(node)
        {
            buttonVmList = new List<EbExampleButtonVM>();
            // A null node returns early. buttonVmList is then empty, groupList stays null and
            // activeButtonCount stays 0.
            if (node == null)
            {
                return;
            }
            var buttonNodeList = node.SelectNodes("list/data");
            int btnCount = 0;
            //xmlden gelmiyorsa default 0
            var startSoundNumber = parentModel.vars.GetDicInt("soundStartNumber", 0);
            var patternHelper = new EbPatternNameHelper(parentModel.vars.spread_pattern);
            var fxTeacherHelper = new EbPatternNameHelper(parentModel.vars.fx_teacher);
            var fxChildrenHelper = new EbPatternNameHelper(parentModel.vars.fx_children);
            var disabledButtonCount = parentModel.vars.GetDicInt("disabledButtonNumber", 0);
            // Unlike the other settings, buttonBeginIndex comes from this panel's own params. For
            // example, a value of 3 gives imgNo values of 3, 4, 5 and so on.
            var startImgNumber = GetDicInt("buttonBeginIndex", 0);
            //xmlden dosyası okunamıyorsa
            if (buttonNodeList == null || buttonNodeList.Count == 0)
            {
                // In the generated path there are buttonNumber buttons, with ids btn_1 to btn_n,
                // zero-based indexes, and every button starts enabled.
                btnCount = parentModel.vars.buttonNumber;
                for (int i = 0; i < btnCount; i++)
                {
                    var btnNo = i + 1;
                    var btn = new EbExampleButtonVM();
                    btn.id = "btn_" + btnNo;
                    btn.index = i;
                    btn.imgNo = startImgNumber + i;
                    // Each helper maps the zero-based button index to a name.
                    btn.soundNameTeacher = fxTeacherHelper.GetName(i);
                    btn.soundNameChildren = fxChildrenHelper.GetName(i);
                    btn.postitKey = patternHelper.GetName(i);
                    btn.enable = true;
                    buttonVmList.Add(btn);
                }

                // Buttons are disabled from the end of the list. With 10 buttons and 2 disabled,
                // indexes 9 and 8 are disabled. disabledButtonNumber must not exceed buttonNumber,
                // or the list indexing throws.
                if (disabledButtonCount > 0)
                {
                    for (var i = 0; i < disabledButtonCount; i++)
                    {
                        var buttonIndex = btnCount - 1 - i;
                        buttonVmList[buttonIndex].enable = false;
                    }
                    activeButtonCount -= disabledButtonCount;
                }
            }
            else
            {
                //xml verisinden oluştur                
                btnCount = buttonNodeList.Count;

                for (int i = 0; i < btnCount; i++)
                {
                    // In the XML path, the node's own attributes take precedence. The helpers fill
                    // only the postit keys and sound names that are still empty.
                    var btn = new EbExampleButtonVM(buttonNodeList[i]);
                    btn.index = i;
                    btn.imgNo = startImgNumber + i;
                    if (string.IsNullOrEmpty(btn.postitKey))
                    {
                        btn.postitKey = patternHelper.GetName(i);
                    }
                    if (string.IsNullOrEmpty(btn.soundNameTeacher))
                    {
                        btn.soundNameTeacher = fxTeacherHelper.GetName(i);
                    }
                    if (string.IsNullOrEmpty(btn.soundNameChildren))
                    {
                        btn.soundNameChildren = fxChildrenHelper.GetName(i);
                    }
                    buttonVmList.Add(btn);
                }

                //fx_teacher & fx_children sound mode
                var firstBtn = buttonVmList.First();
                // Only the first button decides the modes: a non-empty name adds that mode even
                // when the page's fx pattern was empty. The Contains checks keep duplicates out of
                // the list. First is safe here because this branch has at least one button.
                if (!string.IsNullOrEmpty(firstBtn.soundNameTeacher))
                {
                    if (!parentModel.vars.soundModeList.Contains(EbSpeakerMode.teacher))
                    {
                        parentModel.vars.soundModeList.Add(EbSpeakerMode.teacher);
                    }
                }
                if (!string.IsNullOrEmpty(firstBtn.soundNameChildren))
                {
                    if (!parentModel.vars.soundModeList.Contains(EbSpeakerMode.children))
                    {
                        parentModel.vars.soundModeList.Add(EbSpeakerMode.children);
                    }
                }
            }


            // groupList stays null unless a groups child exists and has child nodes. Only its
            // direct group elements are read.
            var groupNode = node.SelectSingleNode("groups");
            if (groupNode != null)
            {
                if (groupNode.HasChildNodes)
                {
                    groupList = new List<EbExampleGroupModel>();
                    var groupNodeList = groupNode.SelectNodes("group");
                    int gCount = groupNodeList.Count;
                    for (int k = 0; k < gCount; k++)
                    {
                        var g = new EbExampleGroupModel(groupNodeList[k]);
                        groupList.Add(g);
                    }
                }
            }
            // Only enabled buttons are counted. For example, 10
            // buttons with 2 disabled gives 8.
            activeButtonCount = buttonVmList.Count(b => b.enable);
        }
    }
}
