namespace Assets.Scripts.Common.FenbetoMvc.Core
{
    public interface IMediator
    {
        bool IsSingle { get; }
        bool IsActive { get; }
        void RegisterPrefab(UnityEngine.Object prefabRef);
        void OnRegister();
        /// <summary>
        /// The default delay applies only to calls made through this interface type.
        /// </summary>
        void DestroyView(bool delay = true);
        void Destroy();
    }
}
