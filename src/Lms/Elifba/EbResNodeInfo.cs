/*
 * Describes one lesson resource entry; maxHeight is the reference height for sprite scale factors.
 */
using Assets.Scripts.Common.FlashToUnity.F2UTexture;
using UnityEngine;
using Assets.Scripts.Common.Extensions;
using Lms.Elifba.EbSound;

namespace Lms.Elifba
{
    public class EbResNodeInfo
    {
        public int maxHeight;
        public string key;	
        public string name;
        public EbResNodeType nodeType;
    }
}
