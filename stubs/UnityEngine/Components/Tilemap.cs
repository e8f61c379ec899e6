// Stand-in for UnityEngine.Tilemaps.Tilemap (Unity engine): a component that is only referenced, holding nothing.
namespace UnityEngine.Tilemaps
{
    public partial class Tilemap : Behaviour
    {
    }
}
