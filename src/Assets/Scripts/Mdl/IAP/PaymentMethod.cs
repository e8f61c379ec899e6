namespace Assets.Scripts.Mdl.IAP {
    /// <summary>
    /// Thousands digit is not the PaymentMethodGroup value; CyvirioPay is 2xxx here, 3 there.
    /// </summary>
    public enum PaymentMethod {
        None=-1,

        TrSerialKey=1001,
        UzSerialKey=1002,

        CyvirioPayPc=2001,
        CyvirioPayMobile=2002,

        GooglePaymentTr=3001,
        GooglePaymentUz=3002,

        IosPaymentTr=4001,
        IosPaymentUz=4002,

        GsPayPc=5001,
        GsPayMobile=5002

    }
}
