/*
 * Base for every page model. It holds the page type, index, view name, display flags and the
 * reward entity handed in through SetRegEntity. Parse does nothing here, and subclasses fill it
 * in. Overrides of SetRegEntity call this version first, so regEntity is stored before they create
 * chunks.
 */
using System.Xml;
using Assets.Scripts.Common.Extensions;
using Common.Core;
using Lms.Elifba.DmHelpers;

namespace Lms.Elifba
{
    public class EbPageBaseModel : SmObject
    {
        public  EbPageType pageType;
        /// <summary>
        /// Sayfa adı,indeksi. Kag işlemlerinden hatırlanacak
        /// </summary>
        public int pageIndex;
        
        public bool sharedView; 
        public bool fixedUI; 
        public string viewName;
        public EbRewardPageEntity regEntity;
        public bool showAdFlag;
        public bool adShownOnce;

        public EbPageBaseModel()
        {
        }

        public virtual void Parse(XmlNode node)
        {
        }

        public virtual void SetRegEntity(EbRewardPageEntity entity)
        {
            regEntity = entity;
        }    
        /// <summary>
        /// Drops only the reward entity reference.
        /// </summary>
        public virtual void Destroy()
        {
            regEntity = null;
        }
    }
}
