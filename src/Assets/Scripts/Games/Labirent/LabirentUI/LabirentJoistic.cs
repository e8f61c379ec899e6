/*
 * Declares a MonoBehaviour with no members, so attaching it adds no behavior.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Games.Labirent.LabirentUI
{
    public class LabirentJoistic : MonoBehaviour {

    }
}
