/*
 * Routes each command to a handler chosen by the command's runtime type. RegisterHandler adds one
 * CHMapContainer per call and, when nonLazy is set, creates the handler at once. Fire finds the
 * container whose command type equals the command's exact runtime type. A single container reuses
 * its cached handler, creating it on first use; any other container gets a fresh handler on every
 * call. Fire then returns the result of Handle. Destroy empties the list and destroys each cached
 * handler.
 */
using Assets.Scripts.Common.FenbetoMvc.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Common.FenbetoMvc
{
    public class CommandProcessor
    {

        private List<CHMapContainer> commandPool;


        public CommandProcessor()
        {
            commandPool = new List<CHMapContainer>();
        }

        public object Fire<T>(T command) where T : ICommand
        {
            var commandType = command.GetType();
            // The match is on the exact runtime type, so a subclass of a registered command does
            // not match. SingleOrDefault throws if two containers share that type.
            var handlerContainer = commandPool.SingleOrDefault(x => x.commandType == commandType);

            HandlerBase baseHandler = null;
            if (handlerContainer.asSingle)
            {
                if (handlerContainer.handler == null)
                {
                    baseHandler = (HandlerBase)Activator.CreateInstance(handlerContainer.handlerType);
                    handlerContainer.handler = baseHandler;
                }
                else
                {
                    baseHandler = handlerContainer.handler;
                }
            }
            else
            {
                baseHandler = (HandlerBase)Activator.CreateInstance(handlerContainer.handlerType);
            }

            return ((baseHandler as IHandler<T>).Handle(command));
        }

        public void RegisterHandler<T, K>(bool asSingle = true, bool nonLazy = false) where T : HandlerBase, IHandler<K>, new() where K : ICommand, new()
        {
            // The container always receives false here; eager creation is done just below by
            // building the handler directly.
            var mapContainer = new CHMapContainer(asSingle: asSingle, nonLazy: false);
            if (nonLazy)
            {
                var handler = new T();
                mapContainer.handler = handler;
            }

            mapContainer.commandType = typeof(K);
            mapContainer.handlerType = typeof(T);
            commandPool.Add(mapContainer);

         }


        public void Destroy()
        {
            if (commandPool != null)
            {
                // Each container is removed from the list before it is destroyed, so each one is
                // taken off exactly once.
                while (commandPool.Count > 0)
                {
                    CHMapContainer i = commandPool[0];
                    commandPool.RemoveAt(0);
                    i.Destroy();
                }
            }
        }


    }
}
