namespace Assets.Scripts.Mdl.IAP
{
    /// <summary>
    /// A payment method: it sets itself up, verifies a stored payment and describes its state.
    /// </summary>
    public interface IPaymentListener
    {
        void InitListener();
        void VerifyPayment();
        string GetStatusText();
        string GetUserInfo();
        void Destroy();
    }
}
