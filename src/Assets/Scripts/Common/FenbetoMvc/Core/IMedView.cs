namespace Assets.Scripts.Common.FenbetoMvc.Core
{
    public interface IMedView
    {
        bool ViewReady();
    }
}
