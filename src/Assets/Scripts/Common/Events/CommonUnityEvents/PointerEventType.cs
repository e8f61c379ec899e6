namespace Assets.Scripts.Common.Events.CommonUnityEvents
{
    public enum PointerEventType
    {
        Down,
        Up,
        Enter
    }
}
