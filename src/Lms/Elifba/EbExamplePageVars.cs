/*
 * Parameters of the example page, read from its params child. After base construction has parsed
 * them, the constructor records one speaker mode for each non-empty sound pattern, teacher first
 * and then children. The panel model can add more modes later.
 */
using Assets.Scripts.Common.Extensions;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Lms.Elifba.DmHelpers;

namespace Lms.Elifba
{
    public class EbExamplePageVars : EbBaseXmlSerializable
    {
        public List<EbSpeakerMode> soundModeList;

        /// <summary>
        /// This initial value applies only if Parse does not set soundDelay.
        /// </summary>
        public float soundDelay
        {
            get;
            set;
        } = 0.0001f;
        public string fx_teacher { get; set; }
        public string fx_children { get; set; }
        public string spread_pattern { get; set; }
        public int buttonNumber { get; set; }

        public EbExamplePageVars(XmlNode node) : base(node)
        {
            soundModeList = new List<EbSpeakerMode>();
            // fx_teacher and fx_children already hold their parsed values here, because base(node)
            // ran first.
            if (!string.IsNullOrEmpty(fx_teacher))
            {
                soundModeList.Add(EbSpeakerMode.teacher);
            }
            if (!string.IsNullOrEmpty(fx_children))
            {
                soundModeList.Add(EbSpeakerMode.children);
            }
        }
    }
}
