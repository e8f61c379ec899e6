/*
 * Base for command handlers. Subclasses supply Destroy, and Fire sends another command through the
 * application's shared facade instance.
 */
using UniRx;
using UnityEngine;

namespace Assets.Scripts.Common.FenbetoMvc.Core
{
    public abstract class HandlerBase
    {

        public abstract void Destroy();

        public object Fire<T>(T command) where T : ICommand
        {
            return global::App.EvneMex.Facade.ins.Fire<T>(command);
        }
    }
}
