namespace Assets.Scripts.Common.FenbetoMvc.Core
{
    public interface IFacede
    {
    }
}
