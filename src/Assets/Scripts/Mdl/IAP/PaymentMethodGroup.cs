/*
 * Payment families valued -1 for None, then 1 to 4.
 */
namespace Assets.Scripts.Mdl.IAP {
    public enum PaymentMethodGroup {
        None = -1,
        SerialKey = 1,
        MobileStore = 2,
        CyvirioPay = 3,
        GsPay = 4,
    }
}
