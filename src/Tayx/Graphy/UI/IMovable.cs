/*
 * Moves a module to a given GraphyManager.ModulePosition.
 */
using UnityEngine;

namespace Tayx.Graphy.UI {
    public interface IMovable {
        void SetPosition(GraphyManager.ModulePosition newModulePosition);

    }
}
