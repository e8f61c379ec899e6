/*
 * Builds an about screen from a JSON config. The config is parsed into AboutPanelVm, and its
 * title, slogan, headers and rows are localized. Runtime entries are appended: app version, data
 * version, product key, register codes and platform. Each entry is then rendered as a cloned
 * separator, header text and row text under holderRect. The template objects are hidden at the
 * end, and the animation listener methods do nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.SettingsWindow.subPanels
{
    public class RallarexSwfAboutPanelView : MonoBehaviour, IRallarexSWSubPanelComp, IRallarexSWSubPanelAnimListener
    {


        public Text bigTextPrefab;
        public Text smallTextPrefab;
        public GameObject seperatorObj;

        public AboutPanelVm vm;
        public RectTransform holderRect;

        public void InitComp()
        {

            var jsonTxt = RallarexSettingsWindowDm.GetJsonText("about");
            vm = JsonUtility.FromJson<AboutPanelVm>(jsonTxt);

            // A null view model ends init here, so nothing is built and the templates are not
            // hidden.
            if (vm == null)
            {
                return;
            }

            vm.title = global::App.Dm.LangDm.ins.Rpl(vm.title);
            vm.slogan = global::App.Dm.LangDm.ins.Rpl(vm.slogan);

            AddBigText(vm.title);
            AddSmallText(vm.slogan);

            holderRect.ForceUpdateRectTransforms();

            {
                var _list = new List<AboutPanelListItemVm>();

                // Returns null off PC, which makes TryAdd drop the product key row; on PC it
                // returns the key from UserLisanceModelHelper's model.
                string GetVisibleProcuctKey()
                {
                    if (!global::App.Dm.AlcConfig.isPc)
                    {
                        return null;
                    }
                    var model = Assets.Scripts.Mdl.SettingsWindow.subPanels.lisansePanel.lisanceModel.UserLisanceModelHelper.GetModel();
                    return model.LisanceKey;
                }

                // Returns null off PC or when the stored dbKey is 0; otherwise it returns dbKey
                // plus 1048576 as text. For example, a dbKey of 5 yields "1048581".
                string GetVisibleDbId()
                {
                    if (!global::App.Dm.AlcConfig.isPc)
                    {
                        return null;
                    }

                    var now = System.DateTime.Now;
                    var val = Assets.Scripts.App.Dm.Cookies.AlcPlayerPrefs.dbKey;
                    if (val == 0)
                    {
                        return null;
                    }
                    val += 1048576;

                    return val.ToString(); //reg key

                }

                GetVisibleDbId();

                // Items from the JSON keep their order and come first. Each header and row is
                // replaced in place by its LangDm.Rpl result, and the runtime entries follow after
                // them.
                if (vm.list != null)
                {
                    foreach (var item in vm.list)
                    {
                        item.header = global::App.Dm.LangDm.ins.Rpl(item.header);
                        if (item.rows != null)
                        {
                            int rowIndex = 0;
                            foreach (var row in item.rows)
                            {
                                // Writes back by index because the foreach variable can't be
                                // assigned; replacing elements of an array while iterating it is
                                // allowed.
                                item.rows[rowIndex] = global::App.Dm.LangDm.ins.Rpl(row);
                                rowIndex++;
                            }
                        }
                        _list.Add(item);
                    }
                }

                // Adds a one-row item whose header is localized from header_key, with default_txt
                // as the fallback. A null or blank value adds nothing, so rows such as the product
                // key vanish off PC.
                void TryAdd(string header_key, string default_txt, string row)
                {
                    if (string.IsNullOrWhiteSpace(row))
                    {
                        return;
                    }
                    _list.Add(AboutPanelListItemVm.Create(Lcl(header_key, default_txt), row));
                }

                TryAdd("app_version", "Uygulama Versiyonu", Application.version);
                TryAdd("app_data_version", "Uygulama Veri Versiyonu", global::App.EvneMex.Helpers.ResVersionController.localResVersion);
                TryAdd("product_key", "Ürün Anahtarı", GetVisibleProcuctKey());
                TryAdd("app_register_code", "Uygulama Kayıt Kodu", GetVisibleDbId());
                TryAdd("key_register_code", "Ürün Anahtarı Kayıt Kodu", Assets.Scripts.App.Dm.Cookies.AlcPlayerPrefs.keyRegisterId);
                TryAdd("current_platform", "Platform", GetPlatformTitle());


                // The combined list replaces the parsed one, so vm.list is non-null from here on.
                vm.list = _list.ToArray();
            }


            if (vm.list != null)
            {
                foreach (var item in vm.list)
                {
                    // Every item gets a separator first; a blank header or row gets no text
                    // element.
                    AddSeperator();
                    if (!string.IsNullOrWhiteSpace(item.header))
                    {
                        AddBigText(item.header);
                    }
                    foreach (var row in item.rows)
                    {
                        if (!string.IsNullOrWhiteSpace(row))
                        {
                            AddSmallText(row);
                        }
                    }
                }
            }


            // The templates are hidden only after all clones exist; each clone was activated on
            // its own, so it stays visible.
            bigTextPrefab.gameObject.SetActive(false);
            smallTextPrefab.gameObject.SetActive(false);
            seperatorObj.gameObject.SetActive(false);

            // Forces layout and canvas updates so the holder reflects the new children in this
            // frame.
            holderRect.ForceUpdateRectTransforms();
            Canvas.ForceUpdateCanvases();
        }

        /// <summary>
        /// Android, Windows editor or player, and iPhone get short names, and any other platform
        /// uses its enum name. The device model is appended unless Unity reports "n/a"; on Windows,
        /// for example, the result is "Windows - " followed by the model.
        /// </summary>
        string GetPlatformTitle()
        {
            var txt = "";
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    txt = "Android";
                    break;
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.WindowsPlayer:
                    txt = "Windows";
                    break;
                case RuntimePlatform.IPhonePlayer:
                    txt = "IOS";
                    break;
                default:
                    txt = Application.platform.ToString();
                    break;
            }

            if (SystemInfo.deviceModel != "n/a")
            {
                txt += " - " + SystemInfo.deviceModel;
            }
            return txt;
        }


        string Lcl(string key, string defaultVal = null)
        {
            return global::App.Dm.LangDm.ins.Lcl(key, defaultVal);
        }

        private void AddSeperator()
        {
            // The clone is parented to holderRect and activated, since the template itself ends up
            // inactive.
            var seperator = Object.Instantiate(seperatorObj, holderRect);
            seperator.gameObject.SetActive(true);
        }

        /// <summary>
        /// Skips null or blank text, so empty rows never create an element.
        /// </summary>
        void AddSmallText(string txt)
        {
            if (string.IsNullOrWhiteSpace(txt))
            {
                return;
            }

            var child = Instantiate(smallTextPrefab, holderRect);
            child.gameObject.SetActive(true);
            child.text = txt;
        }

        void AddBigText(string txt)
        {
            if(string.IsNullOrWhiteSpace(txt))
            {
                return;
            }

            var child = Instantiate(bigTextPrefab, holderRect);
            child.gameObject.SetActive(true);
            child.text = txt;
        }

        public void ShowAnimEnded()
        {
            
        }

        public void ShowAnimStarted()
        {
            
        }

        public void HideAnimEnded()
        {
            
        }

        public void HideAnimStarted()
        {
            
        }
    }


    /// <summary>
    /// Serializable with public fields so JsonUtility can fill it from the "about" JSON.
    /// </summary>
    [System.Serializable]
    public class AboutPanelVm
    {
        public string title;
        public string slogan;
        public AboutPanelListItemVm[] list;
    }

    [System.Serializable]
    public class AboutPanelListItemVm
    {
        public string header;
        public string[] rows;

        /// <summary>
        /// Wraps the given rows in one item; TryAdd passes a single row.
        /// </summary>
        public static AboutPanelListItemVm Create(string header, params string[] rows)
        {
            return new AboutPanelListItemVm
            {
                header = header,
                rows = rows
            };
        }

    }


}
