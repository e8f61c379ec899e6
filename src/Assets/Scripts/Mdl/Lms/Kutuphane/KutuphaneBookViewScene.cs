/*
 * Book viewer scene. SetSceneDm records this object in the static Instance, takes the scene's
 * first bundle, and loads the book named by the scene's "bookName" parameter. Loading destroys the
 * book view already shown, maps the name to KutuphaneBookName, instantiates the bundle prefab of
 * the same name, and parents it under the object named CanvasBook. The page methods find the
 * AutoFlip or Book component in the scene and forward to it.
 */
using App.EvneMex;
using Assets.Scripts.Mdl.IAP;
using Assets.Scripts.Mdl.Lms.lmsComp.lmsUI.lmsNav;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Lms.Kutuphane
{
    public class KutuphaneBookViewScene : MonoBehaviour, global::App.Core.IScene
    {
        AutoFlip autoFlip;
        Book book;
        public static KutuphaneBookViewScene Instance;
        private GameObject currentBookView;
        public BundleResDm dataBundle;
        private GameObject canvasBook;
        private SceneResDm sceneDm;
        public KutuphaneBookName currentBookName;
        public enum KutuphaneBookName
        {
            None,
            DuaEtmeyiSeviyorum,
            CanimPeygamberim,
            CocukVePeygamber,
            Masallar,
            PeygamberimizinArkadaslari,
            ElifBa,
            Hac,
            Hikayeler,
            NamazHocasi,
            RabbimiCokSeviyorum,
            Ramazan,
            PeygamberlerTarihi,
            SurelerVeDualar
        }



        public void SetSceneDm(SceneResDm sceneDm)
        {
            // Instance is set here rather than in Awake, so it stays null until the scene data
            // arrives.
            Instance = this;
            // Only the first bundle is used, so every book prefab must be in it.
            this.dataBundle = sceneDm.GetAllBundleDm()[0];
            this.sceneDm = sceneDm;
            Debug.Log("dataBundle: " + dataBundle);
            LoadBook(sceneDm.sceneParams.GetStringValue("bookName"));
        }

        private void LoadBook(string bookName)
        {
            // The old view is destroyed before the name is checked, so an unknown name leaves no
            // book shown.
            if (currentBookView)
            {
                Destroy(currentBookView);
            }

            GameObject newBookView;

            // Only the thirteen listed names are accepted, and each one equals both an enum member
            // and the prefab asset name loaded below. Any other string, including null, returns
            // without loading anything or changing currentBookName.
            switch (bookName)
            {
                case "DuaEtmeyiSeviyorum":
                    currentBookName = KutuphaneBookName.DuaEtmeyiSeviyorum;
                    break;
                case "CanimPeygamberim":
                    currentBookName = KutuphaneBookName.CanimPeygamberim;
                    break;
                case "CocukVePeygamber":
                    currentBookName = KutuphaneBookName.CocukVePeygamber;
                    break;
                case "Masallar":
                    currentBookName = KutuphaneBookName.Masallar;
                    break;
                case "PeygamberimizinArkadaslari":
                    currentBookName = KutuphaneBookName.PeygamberimizinArkadaslari;
                    break;
                case "ElifBa":
                    currentBookName = KutuphaneBookName.ElifBa;
                    break;
                case "Hac":
                    currentBookName = KutuphaneBookName.Hac;
                    break;
                case "Hikayeler":
                    currentBookName = KutuphaneBookName.Hikayeler;
                    break;
                case "NamazHocasi":
                    currentBookName = KutuphaneBookName.NamazHocasi;
                    break;
                case "RabbimiCokSeviyorum":
                    currentBookName = KutuphaneBookName.RabbimiCokSeviyorum;
                    break;
                case "Ramazan":
                    currentBookName = KutuphaneBookName.Ramazan;
                    break;
                case "PeygamberlerTarihi":
                    currentBookName = KutuphaneBookName.PeygamberlerTarihi;
                    break;
                case "SurelerVeDualar":
                    currentBookName = KutuphaneBookName.SurelerVeDualar;
                    break;
                default:
                    return;
            }

            // Example: bookName "Hac" sets currentBookName to Hac and loads the GameObject asset
            // named "Hac" from dataBundle.
            newBookView = dataBundle.LoadAsset<GameObject>(bookName);
            Debug.Log("newBookView inst oldu" + newBookView);


            canvasBook = GameObject.Find("CanvasBook");


            currentBookView = Instantiate(newBookView);
            // Passing false keeps the prefab's local layout relative to CanvasBook instead of
            // preserving its world position.
            currentBookView.transform.SetParent(canvasBook.transform, false);

            Debug.Log($"book {book} \n autoFlip {autoFlip}");
            Debug.Log(currentBookView);
        }


        public void RightPage()
        {
            // AutoFlip is looked up on every call rather than cached at load time, so it finds
            // whichever book view exists at that moment.
            autoFlip = FindObjectOfType<AutoFlip>();
            autoFlip.FlipRightPage();
        }

        public void LeftPage()
        {
            autoFlip = FindObjectOfType<AutoFlip>();
            autoFlip.FlipLeftPage();
        }

        public void interactablePageTrue()
        {
            // The Book component is looked up on every call in the same way.
            book = FindObjectOfType<Book>();
            book.interactableTrue();
        }






        public SceneResDm GetSceneResDm()
        {
            return sceneDm;
        }

        public GameObject GetGameObject()
        {
            return this.gameObject;
        }

        public void DestroyScene()
        {
        }
    }
}
