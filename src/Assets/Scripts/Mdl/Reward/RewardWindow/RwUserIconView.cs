/*
 * An empty MonoBehaviour with no fields or behavior.
 */
using UnityEngine;

namespace Assets.Scripts.Mdl.Reward.RewardWindow
{
    public class RwUserIconView : MonoBehaviour
    {
    }
}
