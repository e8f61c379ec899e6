/*
 * Point style: None or RoundedCorner.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace Fenmenia {
    public enum PointType {
        None,
        RoundedCorner
    }
}
