/*
 * Declares an empty Unity component with no fields or behaviour.
 */
namespace FENBETO.PixelWorks
{
    using UnityEngine;

    public class PwGraphicImage : MonoBehaviour
    {
        
    }

}
