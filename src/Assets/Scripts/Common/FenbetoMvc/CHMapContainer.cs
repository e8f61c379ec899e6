/*
 * Holds one registry entry for CommandProcessor. It pairs a command type with a handler type and
 * holds the handler instance when that instance is reused. Destroy clears the types and destroys
 * any held handler.
 */
using Assets.Scripts.Common.FenbetoMvc.Core;
using System;

namespace Assets.Scripts.Common.FenbetoMvc
{
   internal class CHMapContainer
    {
        public HandlerBase handler;
        public bool asSingle;
        public bool nonLazy;
        public Type commandType;
        public Type handlerType;

        public CHMapContainer(bool asSingle = true, bool nonLazy = false)
        {
            this.asSingle = asSingle;
            this.nonLazy = nonLazy;
        }

        public void Destroy()
        {
            commandType = null;
            handlerType = null;
            if (handler!=null)
            {
                handler.Destroy();
                handler = null;
            }
        }
    }

}
