namespace Assets.Scripts.Common.FenbetoMvc.Core
{
    public interface IWindowMediator
    {
        void ShowWindow();
        void HideWindow();
    }
}
