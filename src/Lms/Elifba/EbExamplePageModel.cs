/*
 * Page model for the example page. Parse first builds the page parameters, then the example panel,
 * which reads those parameters, and then an optional postit panel built from the panel's buttons.
 * The two playlist methods return the teacher or children sound names of enabled buttons in list
 * order. SetRegEntity sizes the reward entity's chunks by the number of active buttons.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Lms.Elifba.DmHelpers;

namespace Lms.Elifba
{
    public class EbExamplePageModel : EbPageBaseModel
    {      
        public EbExamplePanelModel exampleModel;
        public EbPostitPanelModel postitModel;
        public EbExamplePageVars vars;
        public EbExamplePageModel()
        {
            viewName = "page_example";
           
        }

        /// <summary>
        /// Disabled buttons are left out, so with 10 buttons of which 2 are disabled the playlist
        /// has 8 names.
        /// </summary>
        public List<string> GetExampleTeacherSoundPlayList()
        {
            return exampleModel.buttonVmList.Where(x => x.enable).Select(x => x.soundNameTeacher).ToList();
        }

        public List<string> GetExampleChildrenSoundPlayList()
        {
            return exampleModel.buttonVmList.Where(x => x.enable).Select(x => x.soundNameChildren).ToList();
        }

        public override void Parse(XmlNode node)
        {
            base.Parse(node);
            var postitPanelNode = node.SelectSingleNode("postitPanel");
            // vars must be assigned before the panel is built, because the panel constructor reads
            // parentModel.vars.
            vars = new EbExamplePageVars(node);
            exampleModel = new EbExamplePanelModel(this, node.SelectSingleNode("examplePanel"));
            if (postitPanelNode != null)
            {
                // The postit panel is built from buttonVmList, so it has to come after the example
                // panel.
                postitModel = new EbPostitPanelModel(postitPanelNode, exampleModel.buttonVmList);
            }
        }

        /// <summary>
        /// Must run after Parse, because exampleModel is null until then.
        /// </summary>
        public override void SetRegEntity(EbRewardPageEntity entity)
        {
            base.SetRegEntity(entity);
            var chnkLen = exampleModel.activeButtonCount;
            entity.CreateChunks(chnkLen);
        }
    }
}
