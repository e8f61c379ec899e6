/*
 * Menu list item that shows one LMS chapter. InitView stores the chapter and writes its group
 * title into the label.
 */
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.Lms.sureDua.SureDuaModel;
using Lms.Dm;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Lms.sureDua.menu
{
    public class SureDuaMenuListItemView : MonoBehaviour
    {
        public Text label;
        public LmsContentChapter model;

        public void InitView(LmsContentChapter model)
        {
            this.model = model;
            // The chapter's groupDm is read directly, so it must be set before InitView is called.
            label.text = model.groupDm.title;
        }
    }
}
