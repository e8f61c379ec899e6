/*
 * License check listener: success brings a LisanceReqResultModel, while connection errors and
 * wrong replies arrive as bare signals.
 */
using Assets.Scripts.Mdl.SettingsWindow.subPanels.lisansePanel.lisanceModel;

namespace Assets.Scripts.Mdl.IAP {
    public interface ILisanceKeyCheckerListener {
        void OnCheckerServiceReturnSuccess(LisanceReqResultModel result);
        void OnCheckerServiceConnectionError();
        void OnCheckerServiceReturnWrong();
        void DisposeCheckerReference();
    }
}
