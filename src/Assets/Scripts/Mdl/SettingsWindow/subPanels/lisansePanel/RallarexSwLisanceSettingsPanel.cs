/*
 * InitComp fills the inputs from the cached licence model and hooks up the submit button. A submit
 * writes every input back into that same model and saves it, then asks SerialKeyPaymentListener to
 * check the key with this panel as the listener, and each answer redraws the state label.
 */
using Assets.Scripts.Mdl.IAP;
using Assets.Scripts.Mdl.SettingsWindow.subPanels.lisansePanel.lisanceModel;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.SettingsWindow.subPanels.lisansePanel
{
    /// <summary>
    /// The serial key panel: the key and the owner's details go into the licence model and to the
    /// key check, and the state label shows the key's state after each answer.
    /// </summary>
    public class RallarexSwLisanceSettingsPanel : MonoBehaviour, IRallarexSWSubPanelComp, ILisanceKeyCheckerListener
    {
        public InputField keyField;
        public InputField nameField;
        public InputField surnameField;
        public InputField eMailField;
        public InputField phoneField;
        public Button submitBtn;
        public Text keyStateLabel;

        public void InitComp()
        {
            var model = UserLisanceModelHelper.GetModel();
            keyField.text = model.LisanceKey;
            nameField.text = model.Name;
            surnameField.text = model.Surname;
            eMailField.text = model.EMail;
            phoneField.text = model.PhoneNumber;
            submitBtn.onClick.AddListener(OnSubmitBtnClick);
            ShowKeyState();
        }

        void OnSubmitBtnClick()
        {
            // GetModel returns the shared cached instance, so these edits take effect for every
            // reader even before SaveModel stores them.
            var model = UserLisanceModelHelper.GetModel();
            model.LisanceKey = keyField.text;
            model.Name = nameField.text;
            model.Surname = surnameField.text;
            model.EMail = eMailField.text;
            model.PhoneNumber = phoneField.text;
            UserLisanceModelHelper.SaveModel();
            // The model is saved before the check starts, so the details entered are kept whatever
            // the check answers.
            SerialKeyPaymentListener.instance.CheckLisanceKey(this);
        }

        void ShowKeyState()
        {
            keyStateLabel.text = SerialKeyPaymentListener.instance.GetStatusText();
        }

        public void OnCheckerServiceReturnSuccess(LisanceReqResultModel result) => ShowKeyState();

        public void OnCheckerServiceConnectionError() => ShowKeyState();

        /// <summary>
        /// The key input is set back from the model, so it shows the key the model holds at this
        /// point.
        /// </summary>
        public void OnCheckerServiceReturnWrong()
        {
            keyField.text = UserLisanceModelHelper.GetModel().LisanceKey;
            ShowKeyState();
        }

        public void DisposeCheckerReference()
        {
        }
    }
}
