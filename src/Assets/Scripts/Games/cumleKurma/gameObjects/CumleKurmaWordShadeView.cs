using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.cumleKurma.gameObjects
{
    /// <summary>
    /// Empty component, kept so it can be attached in scenes.
    /// </summary>
    public class CumleKurmaWordShadeView : MonoBehaviour
    {
    }
}
