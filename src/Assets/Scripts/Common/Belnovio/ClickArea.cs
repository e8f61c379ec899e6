/*
 * A UI Graphic that draws nothing, because it clears every generated mesh.
 */
using UnityEngine.UI;

namespace Assets.Scripts.Common.Belnovio
{
    public class ClickArea : Graphic
    {
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }
}
