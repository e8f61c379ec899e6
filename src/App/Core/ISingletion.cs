namespace App.Core
{
    /// <summary>
    /// A service brought up by the startup queue and destroyed on restart.
    /// </summary>
    public interface ISingletion
    {
        void Initialize();
        void Destroy();
    }
}
