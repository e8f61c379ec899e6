/*
 * Choices for how often LMS ads show: None, TossUp, OneThird, Always.
 */
namespace Assets.Scripts.App.EvneMex.Entities.GroupParams
{
    public enum LmsAdsShowMethod
    {
        None,
        TossUp,
        OneThird,
        Always
    }
}
