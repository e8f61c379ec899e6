/*
 * Holds the settings menu model. It is read with JsonUtility from a per-language resource, then
 * pruned and reshaped by region and payment state, and only then localised. Sub-panel vms form a
 * tree: InitVm sets parent links and depth, and the panel manager uses parentVm for back
 * navigation. Vm names are the keys used to find panel GameObjects and to delete or replace
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.EvneMex;
using App.EvneMex.Helpers;
using App.Dm;
using Assets.Scripts.Mdl.IAP;
using Assets.Scripts.Mdl.Lms.LmsDownload;
using Assets.Scripts.Mdl.Lms.Services;
using UnityEngine;

namespace Assets.Scripts.Mdl.SettingsWindow
{
    /// <summary>
    /// One node of the sub-panel tree. name must match a child GameObject of the panel manager,
    /// because OpenPanel finds the panel with transform.Find(name). A non-empty action makes
    /// OpenPanel run a registered action instead of showing a panel.
    /// </summary>
    [Serializable]
    public class RallarexSettingsSubPanelVm
    {
        public string label;

        public string name;

        public bool visible = true;

        public string bottomLabel;

        public string action;

        /// <summary>
        /// 0 for top-level items and the parent's value plus 1 below it, so a child of a top-level
        /// item gets 1.
        /// </summary>
        public int deepIndex = 0;

        public string icon;

        public RallarexSettingsSubPanelVm parentVm;

        public List<RallarexSettingsSubPanelVm> subPanels;
        
        /// <summary>
        /// Recurses through subPanels, setting each child's parent and depth. It also overwrites
        /// label with its translation, so it runs once per vm from InitLangLabels.
        /// </summary>
        public void InitVm(RallarexSettingsSubPanelVm _parent)
        {
            parentVm = _parent;
            if (parentVm != null)
            {
                deepIndex = parentVm.deepIndex + 1;
            }
            
            if (!String.IsNullOrEmpty(label))
                label = LangDm.ins.Rpl(this.label);

            if (subPanels != null && subPanels.Count() > 0)
            {
                foreach (var child in subPanels)
                {
                    child.InitVm(this);
                }
            }
        }

        public override string ToString()
        {
            return name;
        }
    }

    [Serializable]
    public class RallarexSettingsLinkVm
    {
        public string label;

        public string icon;

        public string url;

        public string action;
    }

    [Serializable]
    public class RallarexSettingsWindowDm
    {

        /// <summary>
        /// The action key that the panel manager maps to restoring store purchases.
        /// </summary>
        public const string RESTORE_PURCHASE = "restore_purchase";
        
        [SerializeField] public RallarexSettingsSubPanelVm[] menuPanelItems;

        [SerializeField] public RallarexSettingsLinkVm[] menuLinkItems;

        /// <summary>
        /// Reads the resource named prefix, underscore and the current language from the
        /// Json/settingsPanel path. For a language of "en" that is "settingsPanel_en".
        /// </summary>
        public static string GetJsonText(string filePrefixName)
        {
            var perPath = "Json/settingsPanel";

            return PerResIO.GetText(filePrefixName + "_" + LangDm.GetLang(), perPath);
        }

        public static RallarexSettingsWindowDm CreateInstance()
        {
            var text = GetJsonText("settingsPanel");
            RallarexSettingsWindowDm dm = null;
            // A parse exception is only logged, and dm keeps its null value.
            try
            {
                dm = JsonUtility.FromJson<RallarexSettingsWindowDm>(text);
            }
            catch (Exception e)
            {
                Debug.LogWarning(e.Message + " deserializede hata olustu");
            }


            // In the Uz-targeted case, once a purchase is recorded, the "UzLicanseInitial" item
            // takes over one of its children. A SerialKey payment group picks licanse_settings,
            // and any other group picks licanse_info.
            if (RallarexPreInitializer.UzTargetted)
            {
                var hasMediaInf = CyvirioPaymentListener.instance.hasMedInf;

                var usePaymentMethod = PaymentDm.instance.GetPaidMethod().GetGroup();
                
                Debug.Log("has med inf : ::: " + hasMediaInf);
                
                if (hasMediaInf || PaymentDm.hasReceip)
                {
                    
                    var zentezaUsed = usePaymentMethod == PaymentMethodGroup.SerialKey; 

                    if (zentezaUsed)
                    {
                        ReplaceParent(dm, "UzLicanseInitial", "licanse_settings");
                    }

                    else  if (usePaymentMethod == PaymentMethodGroup.MobileStore)
                    {
                        ReplaceParent(dm, "UzLicanseInitial", "licanse_info");
                    }

                    else
                    {
                        ReplaceParent(dm, "UzLicanseInitial", "licanse_info");
                    }
                    
                }
            }
            else
            {
                // Outside the Uz-targeted case, licanse_settings is dropped from the top level
                // whenever IAP is supported.
                if (PaymentDm.IAPSupported)
                    DeletePanelItemDm(dm, "licanse_settings");
            }
            
            // buy_product stays in the editor. Outside it, the item is removed once a purchase
            // exists, or when IAP is unsupported outside the Uz-targeted case.
            if (!Application.isEditor)
            {
                if (RallarexPreInitializer.UzTargetted)
                {
                    bool hasMediaInf = CyvirioPaymentListener.instance.hasMedInf;
                    if (PaymentDm.hasReceip || hasMediaInf)
                    {
                        DeletePanelItemDm(dm, "buy_product");
                    }
                }
                else
                {
                    if (!PaymentDm.IAPSupported || PaymentDm.hasReceip)
                    {
                        DeletePanelItemDm(dm, "buy_product");
                    }
                }
            }

            if (!LangDm.multiLangSupported)
            {
                DeletePanelItemDm(dm, "lang_selection");
            }


            // Localising runs last, so labels copied by ReplaceParent are translated and deleted
            // items are skipped.
            dm.InitLangLabels();
            return dm;
        }

        /// <summary>
        /// Merges a child into its parent: the child is removed from parent.subPanels, and its
        /// name, label and a non-empty icon are copied onto the parent. The parent row then opens
        /// the child's panel. Nothing changes when the parent is missing or has no subPanels.
        /// </summary>
        private static void ReplaceParent(RallarexSettingsWindowDm ins, string parentName, string childName)
        {
            var parent = ins.GetSubPanelVm(parentName);
            var child = ins.GetSubPanelVm(childName);
            if (parent == null) return;


            var subList = parent.subPanels?.ToList();
            if (subList == null) return;
            subList.Remove(child);
            parent.subPanels = subList;

            parent.name = child.name;
            parent.label = child.label;

            if (!string.IsNullOrEmpty(child.icon))
            {
                parent.icon = child.icon;
            }
        }
        
        

        /// <summary>
        /// Removes only a top-level item. SingleOrDefault throws if two items share the key.
        /// </summary>
        private static void DeletePanelItemDm(RallarexSettingsWindowDm ins, String key)
        {
            var removed = ins.menuPanelItems.SingleOrDefault(x => x.name == key);
            if (removed != null)
            {
                var newList = ins.menuPanelItems.ToList();
                newList.Remove(removed);
                ins.menuPanelItems = newList.ToArray();
            }
        }

        /// <summary>
        /// Panel labels are translated through the recursive InitVm, and link labels directly.
        /// </summary>
        private void InitLangLabels()
        {
            if (menuPanelItems != null)
            {
                foreach (var parentVm in menuPanelItems)
                {
                    parentVm.InitVm(null);
                }
            }

            if (menuLinkItems != null)
            {
                foreach (var item in menuLinkItems)
                {
                    item.label = LangDm.ins.Rpl(item.label);
                }
            }
        }


        /// <summary>
        /// Searches top-level items and their direct children only, so deeper vms are not found.
        /// Each parent is checked before its children, and the first match wins.
        /// </summary>
        public RallarexSettingsSubPanelVm GetSubPanelVm(string name)
        {
            foreach (var item in menuPanelItems)
            {
                if (item.name == name)
                    return item; 
                
                var sub = item.subPanels;
                if (sub != null)
                {
                    foreach (var sub2 in sub)
                    {
                        if (sub2.name == name) return sub2; 
                    }   
                }
            }

            return null;
        }
        
        public void Destroy()
        {
            menuLinkItems = null; 
            menuPanelItems = null; 
        }
    }
}
