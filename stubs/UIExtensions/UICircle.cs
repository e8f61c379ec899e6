// Stand-in for UICircle (Unity UI Extensions): a UI graphic holding its progress value (not clamped).
namespace UnityEngine.UI.Extensions
{
    public class UICircle : MaskableGraphic
    {
        public float Progress;

        public void SetProgress(float progress)
        {
            Progress = progress;
            SetVerticesDirty();
        }
    }
}
