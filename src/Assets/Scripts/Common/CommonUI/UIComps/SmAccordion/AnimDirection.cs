namespace Assets.Scripts.Common.CommonUI.UIComps.SmAccordion
{
    public enum AnimDirection
    {
        Left,
        Right
    }
}
