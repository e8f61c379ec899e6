/*
 * Drives the account, password-recovery and serial-key panels of the settings window against a
 * ServerApp world whose refusal.json decides how each request is refused. Each step fills fields
 * and clicks through SettingsHost. It then checks the message box text, how many times a server
 * path was requested and which sub-panel is current. Refuse rewrites the refusal, so a test must
 * set it before it submits. The protocol test calls the requests directly and checks that each
 * refusal code maps to its own exception type.
 */
using System;
using AldeVex;
using App.Dm;
using Assets.Scripts.Cyvirio.CyvirioSettingsPanels;
using Assets.Scripts.Mdl.IAP;
using Assets.Scripts.Mdl.SettingsWindow.subPanels.lisansePanel;
using Assets.Scripts.Mdl.SettingsWindow.subPanels.lisansePanel.lisanceModel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LicenceTests
{
    [Fact]
    public void TheAccountPanelsShowTheRefusalsOfTheLicenceHost()
    {
        ServerApp.With(world =>
        {
            var signIn = ShowSignIn();
            signIn.phoneMailField.text = "998901234567";
            signIn.passwordField.text = "secret1";
            SettingsHost.Click(signIn.submitBtn);
            Assert.Equal("Telefon yoki parol noto'g'ri", SettingsHost.MessageText);
            // A refused sign-in leaves no payment session id.
            Assert.Null(CyvirioPaymentListener.SessionId);

            SettingsHost.Click(signIn.signUpBtn);
            Assert.Equal(CyvirioPanelNames.SignUp, SettingsHost.Med.GetView().subPanelManager.currPanel.name);
            var signUp = SettingsHost.Panel<CyvirioSignUpPanelView>(CyvirioPanelNames.SignUp);
            signUp.phoneMailField.text = "998901234567";
            signUp.firstNameField.text = "Ali";
            signUp.lastNameField.text = "Valiyev";
            signUp.pass0Field.text = "secret1";
            signUp.pass1Field.text = "secret2";
            signUp.acceptToggle.isOn = true;
            SettingsHost.Click(signUp.submitBtn);
            Assert.Equal("Parollar bir xil emas.", SettingsHost.MessageText);
            // Mismatched passwords are caught before any request goes out, so the register path
            // has still been requested zero times.
            Assert.Equal(0, world.Requests("/newapi/site/registerphone"));
            // The message is dismissed before the next submit, so the next message can be read on
            // its own.
            SettingsHost.ClickMessageButton(0);
            signUp.pass1Field.text = "secret1";
            SettingsHost.Click(signUp.submitBtn);
            // Now that the passwords match, the host is asked once and its refusal is shown.
            AssertRefused(world, "/newapi/site/registerphone", CyvirioPanelNames.SignUp);

            // The licence info shows the app as not licensed.
            var info = Open<CyvirioLicanseInfoPanel>(CyvirioPanelNames.licanse_info);
            Assert.Equal("Litsenziya hali faol emas", info.keyStatuLabel.text);
        });
    }

    [Fact]
    public void TheForgottenPasswordPanelsShowTheRefusalsOfTheLicenceHost()
    {
        ServerApp.With(world =>
        {
            SettingsHost.Click(ShowSignIn().forgotBtn);
            var forgot = SettingsHost.Panel<CyvirioForgotPasswordPanelView>(CyvirioPanelNames.ForgotPassword);
            SettingsHost.Click(forgot.recoverBtn);
            Assert.Equal("Iltimos, barcha maydonlarni to'ldiring.", SettingsHost.MessageText);
            SettingsHost.ClickMessageButton(0);
            forgot.phoneMailField.text = "998901234567";
            SettingsHost.Click(forgot.recoverBtn);
            AssertRefused(world, "/newapi/site/forgotpassphone", CyvirioPanelNames.ForgotPassword);

            // A refusing host never leads on to the next panels, so the test opens them as a code sent earlier would.
            var code = Open<CyvirioForgotPassConfirmPanelView>(CyvirioPanelNames.ForgetCodeConfirmation);
            // The code panel's info text starts with the phone number entered on the
            // forgot-password panel, followed by a space.
            Assert.StartsWith("998901234567 ", code.infoText.text);
            code.codeField.text = "1234";
            SettingsHost.Click(code.recoverBtn);
            AssertRefused(world, "/newapi/site/confirmation", CyvirioPanelNames.ForgetCodeConfirmation);

            var reset = Open<CyvirioResetPasswordPanelView>(CyvirioPanelNames.ResetPassword);
            // Both new password fields get the same value, so only the host's refusal can stop the
            // reset.
            reset.pass0.text = reset.pass1.text = "secret2";
            SettingsHost.Click(reset.submitBtn);
            AssertRefused(world, "/newapi/site/resetpassonphone", CyvirioPanelNames.ResetPassword);
        });
    }

    [Fact]
    public void TheHostsRefusalCodesBecomeTheCodesExceptions()
    {
        ServerApp.With(world =>
        {
            // The same sign-in request is reused. Each Refused call installs a new refusal before
            // running it, so the four status codes are checked in turn.
            Action signIn = () => CyvirioProtocol.SignIn("user@mail.example", "secret1");
            Refused<InvalidCredentialsException>(world, "{\"signIn\":401}", signIn);
            Refused<DeviceLimitExceededException>(world, "{\"signIn\":402}", signIn);
            Refused<AccountBlockedException>(world, "{\"signIn\":403}", signIn);
            Refused<UnknownErrorException>(world, "{\"signIn\":500}", signIn);

            // For requests that answer with an errcode, 1 and 2 map to their own exceptions and 7
            // falls to the unknown case.
            Refused<RequredFieldsNotSpecifiedException>(world, "{\"errcode\":1}", () => CyvirioProtocol.ConfirmSignUp("+998901234567", "1234"));
            Refused<ExistingAccountException>(world, "{\"errcode\":2}", () => CyvirioProtocol.ConfirmForget("+998901234567", "1234"));
            Refused<UnknownErrorException>(world, "{\"errcode\":7}", () => CyvirioProtocol.PasswordChange("+998901234567", "secret1", "secret1"));
        });
    }

    /// <summary>
    /// Installs the refusal, then requires the request to throw. xUnit's Assert.Throws matches the
    /// exact type, so a subclass or base of T fails the test.
    /// </summary>
    static void Refused<T>(ContentWorld world, string refusal, Action request) where T : Exception
    {
        Refuse(world, refusal);
        Assert.Throws<T>(request);
    }

    // How the stand-in server refuses from now on (its content folder's refusal.json).
    static void Refuse(ContentWorld world, string refusal) => world.Bundle("", ("refusal.json", refusal));

    static CyvirioLoginPanelView ShowSignIn()
    {
        // Thirty frames let the sign-in panel finish showing before its view is fetched.
        SettingsHost.Med.ShowAndActivateSubPanel(CyvirioPanelNames.SignIn);
        EngineHost.RunFrames(30);
        return SettingsHost.Panel<CyvirioLoginPanelView>(CyvirioPanelNames.SignIn);
    }

    static T Open<T>(string name) where T : Component
    {
        // Two frames are enough for OpenSubPanel to switch panels before the view is read.
        SettingsHost.Med.GetView().OpenSubPanel(name);
        EngineHost.RunFrames(2);
        return SettingsHost.Panel<T>(name);
    }

    // The host was asked once, the panel shows its refusal as the code maps it and the user stays on the panel.
    static void AssertRefused(ContentWorld world, string path, string panel)
    {
        // Exactly one request proves that a submit sends once with no retry. The same message is
        // expected for every path, and the current panel name shows no move on to a next step.
        Assert.Equal(1, world.Requests(path));
        Assert.Equal("Bunday email/telefonli profil mavjud emas", SettingsHost.MessageText);
        Assert.Equal(panel, SettingsHost.Med.GetView().subPanelManager.currPanel.name);
    }

    [Fact]
    public void ASerialKeyEnteredInItsPanelIsSentToTheHostAndItsRefusalShown()
    {
        ServerApp.With(world =>
        {
            // The licence panel's button opens the serial key panel.
            SettingsHost.Med.ShowAndActivateSubPanel("UzLicanseInitial");
            EngineHost.RunFrames(30);
            // The initial licence panel's button must switch the current panel to
            // licanse_settings.
            SettingsHost.Click(SettingsHost.Panel<CyvirioLicanseInitialPanel>("UzLicanseInitial").enterSerialKeyBtn);
            Assert.Equal("licanse_settings", SettingsHost.Med.GetView().subPanelManager.currPanel.name);
            var panel = SettingsHost.Panel<RallarexSwLisanceSettingsPanel>("licanse_settings");
            Assert.Equal("Mahsulot kaliti tasdiqlanishini kutmoqda", panel.keyStateLabel.text);
            panel.keyField.text = "ABCD-EFGH-IJKL";
            panel.nameField.text = "Ali";
            panel.surnameField.text = "Valiyev";

            // A host that answers with an HTTP error is taken as no connection: the key waits for confirmation.
            Refuse(world, "{\"key\":403}");
            SettingsHost.Click(panel.submitBtn);
            // The request counter for a path adds up over the test: one after this submit, two
            // after the next.
            Assert.Equal(1, world.Requests("/lkk/register"));
            Assert.Equal("Internet aloqasi yo'q.", SettingsHost.MessageText);
            var model = UserLisanceModelHelper.GetModel();
            // Even with no connection, the key, name and surname are kept in the licence model and
            // can be read back through UserLisanceModelHelper.
            Assert.Equal(("ABCD-EFGH-IJKL", "Ali", "Valiyev"), (model.LisanceKey, model.Name, model.Surname));
            Assert.Equal(UserLisanceState.waitForConfirm, model.licanseState);

            // A key the host does not know is refused, banned and forgotten.
            Refuse(world, "{}");
            SettingsHost.Click(panel.submitBtn);
            Assert.Equal(2, world.Requests("/lkk/register"));
            Assert.Equal("Bunday mahsulot kaliti topilmadi.", SettingsHost.MessageText);
            Assert.Equal(UserLisanceState.banned, model.licanseState);
            // After the ban the key field is emptied, the state label changes, and
            // PaymentDm.hasReceip must be false.
            Assert.Equal("", panel.keyField.text);
            Assert.Equal("Mahsulot kaliti bekor qilingan", panel.keyStateLabel.text);
            Assert.False(PaymentDm.hasReceip);
        });
    }
}
