/*
 * Page model for a lecture page. Parse walks the node's direct children in document order. mc and
 * text children become lecture items. spot, title and logo each set a single field, so a later
 * duplicate overwrites an earlier one. Other children are ignored. SetRegEntity creates one reward
 * chunk per lecture item and skips chunk creation when there are none.
 */
using System.Collections.Generic;
using System.Xml;
using Assets.Scripts.Common.Extensions;
using Lms.Dm;
using Lms.Elifba.DmHelpers;
using UnityEngine;

namespace Lms.Elifba
{
    public class EbLecturePageModel : EbPageBaseModel
    {
        public List<EbLectureMcTextVM> mcList;
        public string spotImgName;
        public string titleText;
        public string logoImgName;

        public EbLecturePageModel()
        {
            viewName = "page_lecture";         
        }

        public override void Parse(XmlNode node)
        {
            var xmlNodeList = node.ChildNodes;
            var count = xmlNodeList.Count;
            // ChildNodes also counts non-element nodes. mcList is therefore created whenever the
            // node has any child, and stays empty if none of them is mc or text. A node with no
            // children leaves mcList null.
            if (count > 0)
            {
                mcList = new List<EbLectureMcTextVM>();
                for (var i = 0; i < count; i++)
                {
                    var n = xmlNodeList[i];
                    if (n.Name == "mc" || n.Name == "text")
                    {
                        var vm = new EbLectureMcTextVM(n);
                        mcList.Add(vm);
                    }
                    else if (n.Name == "spot")
                    {
                        // spot and logo children must carry an img attribute, since Value is read
                        // directly.
                        spotImgName = n.Attributes["img"].Value;
                    }
                    else if (n.Name == "title")
                    {
                        titleText = n.InnerText.Trim();
                    }
                    else if (n.Name == "logo")
                    {
                        logoImgName = n.Attributes["img"].Value;
                    }
                }
            }
        }

        public override void SetRegEntity(EbRewardPageEntity entity)
        {
            base.SetRegEntity(entity);
            // If Parse found no children, mcList is null and counts as 0, so no chunks are
            // created.
            var mcCount = mcList?.Count ?? 0;
            if (mcCount > 0)
            {
                entity.CreateChunks(mcCount);
            }
        }
    }
}
