// Stand-in for UnityEngine.U2D.SpriteShapeRenderer (Unity 2D SpriteShape package): a renderer that draws nothing.
namespace UnityEngine.U2D
{
    public partial class SpriteShapeRenderer : Renderer
    {
    }
}
