namespace Assets.Scripts.Common.RallarexProgressQueue.Core
{
    public interface IXmlLoader
    {
        string GetData();
        void Load(string path);
    }
}
