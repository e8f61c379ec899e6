namespace Assets.Scripts.Common.CommonUI.UIComps.SmAccordion
{
    public enum SmAccordionPageState
    {
        Open,
        Close,
        ShowAnimPlaying,
        HideAnimPlaying
    }
}
