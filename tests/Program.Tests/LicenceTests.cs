using System;
using AldeVex;
using App.Dm;
using Assets.Scripts.Cyvirio.CyvirioSettingsPanels;
using Assets.Scripts.Mdl.IAP;
using Assets.Scripts.Mdl.SettingsWindow.subPanels.lisansePanel.lisanceModel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LicenceTests
{
    // The licence and account host as it stands here: it refuses every sign-in and account request, and it
    // reports the product as not bought.
    static (int, string) Refuse(string path, string form)
    {
        if (path.Contains("/login")) return (401, "");
        if (path.Contains("/allbookwithpurchased"))
            return (200, Data("{\"books\":[{\"title\":\"t\",\"author\":\"a\",\"price\":0,\"purchased\":0,\"ID\":363}]}"));
        return (200, Data("{\"status\":[{\"errcode\":3,\"msg\":\"\"}]}"));
    }

    static string Data(string json) => "{\"data\":\"" + json.Replace("\"", "\\\"") + "\"}";

    static void WithLicenceHost(Func<string, string, (int, string)> answer, Action test)
    {
        using (var host = new LocalHost(answer))
        {
            CyvirioProtocol.baseuri = host.Url;
            try { test(); }
            finally { CyvirioProtocol.baseuri = Host.ServerUrl; }
        }
    }

    [Fact]
    public void TheAccountPanelsShowTheRefusalsOfTheLicenceHost()
    {
        SettingsHost.StartApp();
        WithLicenceHost(Refuse, () =>
        {
            SettingsHost.Med.ShowAndActivateSubPanel(CyvirioPanelNames.SignIn);
            EngineHost.RunFrames(30);
            var signIn = SettingsHost.Panel<CyvirioLoginPanelView>(CyvirioPanelNames.SignIn);
            signIn.phoneMailField.text = "998901234567";
            signIn.passwordField.text = "secret1";
            SettingsHost.Click(signIn.submitBtn);
            Assert.Equal("Telefon yoki parol noto'g'ri", SettingsHost.MessageText);
            Assert.Null(CyvirioPaymentListener.SessionId);

            SettingsHost.Click(signIn.signUpBtn);
            Assert.Equal(CyvirioPanelNames.SignUp, SettingsHost.Med.GetView().subPanelManager.currPanel.name);
            var signUp = SettingsHost.Panel<CyvirioSignUpPanelView>(CyvirioPanelNames.SignUp);
            signUp.phoneMailField.text = "998901234567";
            signUp.firstNameField.text = "Ali";
            signUp.lastNameField.text = "Valiyev";
            signUp.pass0Field.text = signUp.pass1Field.text = "secret1";
            signUp.acceptToggle.isOn = true;
            SettingsHost.Click(signUp.submitBtn);
            Assert.Equal("Bunday email/telefonli profil mavjud", SettingsHost.MessageText);
            Assert.Equal(CyvirioPanelNames.SignUp, SettingsHost.Med.GetView().subPanelManager.currPanel.name);

            // The licence info shows the app as not licensed.
            SettingsHost.Med.GetView().OpenSubPanel(CyvirioPanelNames.licanse_info);
            EngineHost.RunFrames(2);
            var info = SettingsHost.Panel<CyvirioLicanseInfoPanel>(CyvirioPanelNames.licanse_info);
            Assert.Equal("Lisans Henüz Aktif Değil", info.keyStatuLabel.text);
        });
    }

    [Fact]
    public void TheHostsRefusalCodesBecomeTheCodesExceptions()
    {
        SettingsHost.StartApp();
        var status = 0;
        var errcode = 0;
        WithLicenceHost((path, form) => (status, Data("{\"status\":[{\"errcode\":" + errcode + ",\"msg\":\"\"}]}")), () =>
        {
            status = 401;
            Assert.Throws<InvalidCredentialsException>(() => CyvirioProtocol.SignIn("user@mail.example", "secret1"));
            status = 402;
            Assert.Throws<DeviceLimitExceededException>(() => CyvirioProtocol.SignIn("user@mail.example", "secret1"));
            status = 403;
            Assert.Throws<AccountBlockedException>(() => CyvirioProtocol.SignIn("user@mail.example", "secret1"));
            status = 500;
            Assert.Throws<UnknownErrorException>(() => CyvirioProtocol.SignIn("user@mail.example", "secret1"));

            status = 200;
            errcode = 1;
            Assert.Throws<RequredFieldsNotSpecifiedException>(() => CyvirioProtocol.ConfirmSignUp("+998901234567", "1234"));
            errcode = 2;
            Assert.Throws<ExistingAccountException>(() => CyvirioProtocol.ConfirmForget("+998901234567", "1234"));
            errcode = 7;
            Assert.Throws<UnknownErrorException>(() => CyvirioProtocol.PasswordChange("+998901234567", "secret1", "secret1"));
        });
    }

    [Fact]
    public void AStoredReceiptThatFailsValidationIsCleared()
    {
        // The Cyvirio session cannot be stored here (its prefs cipher needs the scene's secret), so the
        // receipt is one bought with a serial key, which the host no longer validates.
        ApiHost.With((path, form) => path.Contains("/lkk/validateKey")
            ? (200, "{\"success\":false,\"message\":\"banned\",\"keyState\":\"keyBanned\"}")
            : (403, ""), host =>
        {
            UserLisanceModelHelper.GetModel().LisanceKey = "ABCD-EFGH-IJKL";
            PurchaseHost.SetStoredReceipt(PaymentMethod.UzSerialKey);
            Assert.True(PaymentDm.hasReceip);

            EngineHost.RunFrames(3);

            Assert.Contains(host.Requests, x => x.Contains("/lkk/validateKey"));
            Assert.False(PaymentDm.hasReceip);
            Assert.Equal(0, PlayerPrefs.GetInt("hsrpt"));
            Assert.Equal(-1, PlayerPrefs.GetInt("alcpymthd"));
            Assert.Equal(UserLisanceState.banned, UserLisanceModelHelper.GetModel().licanseState);
        });
    }

    [Fact]
    public void TheSerialKeyIsRefused()
    {
        var refusal = "";
        ApiHost.With((path, form) => refusal == "" ? (403, "") : (200, refusal), host =>
        {
            var model = UserLisanceModelHelper.GetModel();
            model.LisanceKey = "ABCD-EFGH-IJKL";
            var panel = new KeyPanel();

            // A host that answers with an error is taken as no connection: the key waits for confirmation.
            SerialKeyPaymentListener.instance.CheckLisanceKey(panel);
            EngineHost.RunFrames(2);
            Assert.Equal("connection", panel.result);
            Assert.Equal(UserLisanceState.waitForConfirm, model.licanseState);
            Assert.Contains(host.Requests, x => x.Contains("/lkk/register"));

            // A key the host does not know is banned and forgotten.
            refusal = "{\"success\":false,\"message\":\"not found\",\"keyState\":\"keyNotFound\"}";
            SerialKeyPaymentListener.instance.CheckLisanceKey(panel);
            EngineHost.RunFrames(2);
            Assert.Equal("wrong", panel.result);
            Assert.Equal(UserLisanceState.banned, model.licanseState);
            Assert.Equal("", model.LisanceKey);
            Assert.False(PaymentDm.hasReceip);
        });
    }

    class KeyPanel : ILisanceKeyCheckerListener
    {
        public string result;
        public void OnCheckerServiceReturnSuccess(LisanceReqResultModel result) => this.result = "success";
        public void OnCheckerServiceConnectionError() => result = "connection";
        public void OnCheckerServiceReturnWrong() => result = "wrong";
        public void DisposeCheckerReference() { }
    }
}
