/*
 * Shows the stored user's name and character icon in a row and wires the row to the enclosing
 * panel's name field and icon selector. Name edits update the label and the in-memory user data.
 * Icon choices change the sprite and save the user cookie. Clicking the row toggles a selected
 * state that tints the background and fades the delete button in or out.
 */
using App.Dm;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.SettingsWindow.subPanels.userPanel
{
    public class RallarexSwUPVListItem : MonoBehaviour, IRallarexSWSubPanelComp
    {
        public Sprite boyIcon;
        public Sprite girlIcon;
        public Sprite defaultIcon;
        public Image iconImg;
        public Text label;

        public Button delBtn;
        public RallarexCookies dm;
        public UserCookieDm userData;

        public Image bgImage;
        public bool isSelected;

        void Start()
        {

        }

        /// <summary>
        /// The user panel shows the current user in this row when it first opens: the panel's name
        /// field renames the user, its icon selector sets the icon, and a click on the row selects it.
        /// </summary>
        public void InitComp()
        {
            // Must run first, because the code below reads userData and relies on dm.
            InitView(RallarexCookies.ins);
            var panel = GetComponentInParent<RallarexSettingsSubPanelView>().transform;
            var nameField = panel.GetComponentInChildren<RallarexSwUPNameInputField>(true).GetComponent<InputField>();
            // The text is set before the listener is added, so this initial value does not run
            // OnNameChanged.
            nameField.text = userData.userName;
            nameField.onValueChanged.AddListener(OnNameChanged);
            var iconSelect = panel.GetComponentInChildren<RallarexSwUPIconSelectView>(true);
            iconSelect.SetIcon(userData.selectedCharacter);
            // Assignment replaces any earlier handler, so this row becomes the selector's only
            // listener.
            iconSelect.onSelect = SetIcon;
            GetComponent<Button>().onClick.AddListener(() => SetSelectState(!isSelected));
        }


        public void InitView(RallarexCookies dm)
        {
            this.dm = dm;
            userData = dm.GetData<UserCookieDm>();
            Debug.Log(userData.ToString());
            label.text = userData.userName;

            Sprite sprite = null;

            // Boy and girl get their own sprites, and any other character, including none, gets
            // defaultIcon.
            if (userData.selectedCharacter == UserCharacter.boy)
            {
                sprite = boyIcon;
            }
            else if (userData.selectedCharacter == UserCharacter.girl)
            {
                sprite = girlIcon;
            }
            else
            {
                sprite = defaultIcon;
            }

            iconImg.sprite = sprite;
        }


        public void SetIcon(UserCharacter val)
        {
            userData.selectedCharacter = val;
            Sprite sprite = null;

            if (userData.selectedCharacter == UserCharacter.boy)
            {
                sprite = boyIcon;
            }
            else if (userData.selectedCharacter == UserCharacter.girl)
            {
                sprite = girlIcon;
            }
            else
            {
                sprite = defaultIcon;
            }

            iconImg.sprite = sprite;
            // Saves the whole user cookie, which also stores any name already changed by
            // OnNameChanged.
            dm.SaveData(userData);
        }


        public void SetSelectState(bool state)
        {
            if (!gameObject)
            {
                return;
            }

            // Repeating the current state is ignored, so tweens don't restart.
            if (isSelected == state)
            {
                return;
            }

            isSelected = state;

            if (state)
            {
                delBtn.gameObject.SetActive(true);
                // The delete button is activated before its fade so it can be seen during the
                // tween.
                delBtn.GetComponent<CanvasGroup>().DOFade(0.0f, 1.0f, 1.0f);

                var colorVal = Color.white;

                ColorUtility.TryParseHtmlString("#B9FF92", out colorVal);

                // The selected row tints toward a light green over one second.
                bgImage.DOColor(colorVal, 1.0f);
            }
            else
            {
                bgImage.DOColor(Color.white, 1.0f);
                delBtn.GetComponent<CanvasGroup>().DOFade(1.0f, 0.0f, 1.0f).OnComplete(() =>
                {
                    // Guards against the button being destroyed before the one-second fade
                    // completes.
                    if (delBtn && delBtn.gameObject)
                    {
                        delBtn.gameObject.SetActive(false);
                    }
                });
            }


        }

        public void OnNameChanged(string nameVal)
        {
            label.text = nameVal;
            // The label follows every edit, but userData keeps the last non-empty name. Nothing
            // here saves it; it reaches storage when SetIcon saves userData.
            if (!string.IsNullOrEmpty(nameVal))
            {
                userData.userName = nameVal;
            }
        }

    }
}
