/*
 * An empty MonoBehaviour with no fields, methods or behaviour.
 */
using Assets.Scripts.Games.SearchPuzzle.gameModel;
using UnityEngine;

namespace Assets.Scripts.Games.SearchPuzzle.gameUI
{
    public class SearchPuzzleUI : MonoBehaviour
    {
    }
}
