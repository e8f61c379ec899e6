/*
 * Builds one image item per print page inside a scroll view, each sized to the mask's width. The
 * print button exports every shown image as a PNG into the temporary cache. It then opens the
 * native share sheet, titled with the current scene's parent title.
 */
using System.Collections.Generic;
using App.EvneMex;
using UnityEngine;
using UnityEngine.UI;

namespace Lms.Elifba.EbPrint
{
    public class EbPrintPageView : EbBaseDmPageView<EbPrintPageModel>
    {
        public EbPrintImgItem itemPrefab;
        List<EbPrintImgItem> viewList;
        public RectTransform scrollContent,scrollMask;
        public override void InitPageView(EbPageBaseModel model)
        {
            base.InitPageView(model);

            viewList = new List<EbPrintImgItem>();
            float panelWidth = 0;
     
            // The width is read once at init, so items keep the width the mask had at that moment.
            panelWidth = scrollMask.rect.width;

            foreach (var item in this.model.printPages)
            {
                // The prefab is a scene object used as a template; each clone is activated and the
                // template is hidden afterwards.
                var view = Instantiate(itemPrefab, scrollContent, false);
                view.gameObject.SetActive(true);
                viewList.Add(view);

                view.InitView(item, panelWidth);
            }

            itemPrefab.gameObject.SetActive(false);
        }

        public override void RegisterHeaderSection(EbHeaderPageSection headerSection)
        {
            base.RegisterHeaderSection(headerSection);
            var navSection = headerSection.GetComponent<EbPrintNavSection>();
            navSection.printBtn.onClick.AddListener(OnPrintAction);
           
        }

        void OnSaveAction()
        {
           

        }
        public override void DidShowTranSitionEnd()
        {
            base.DidShowTranSitionEnd();
          
        }



        protected override void OnPageReady()
        {
         
        }

     

        void OnPrintAction()
        {
            NativeShare nativeShare = new NativeShare();
           
            foreach (var item in viewList)
            {
                // Names are prefixed with the current scene name; ".png" is added only when the
                // name has no dot.
                var fileName = SceneMediator.ins.currentSceneDm.name + "_" + item.model.fileName;
                var srcTex = item.img.sprite.texture;
                var cloneTex = FENBETO.PixelWorks.PwTextureCropper.CloneTexure(srcTex);
                // A failed clone or encoding returns from the whole method, so no share sheet
                // opens, even for files already added.
                if (cloneTex == null)
                {
                    return;
                }
                if (!fileName.Contains("."))
                {
                    fileName += ".png";
                }
                var saveFileName = System.IO.Path.Combine(Application.temporaryCachePath, fileName);
                Debug.Log(saveFileName);
              
                var bytes = cloneTex.EncodeToPNG();
              
                if (bytes == null)
                {
                    return;
                }

                System.IO.File.WriteAllBytes(saveFileName, bytes);
                nativeShare.AddFile(saveFileName);
               
            
                // The clone exists only to be encoded and is destroyed once its file is written.
                Object.Destroy(cloneTex);
            }
            
            var title = SceneMediator.ins.currentSceneDm.parent.title;
            nativeShare.SetTitle(title);
            nativeShare.Share();
        }
    }
}
