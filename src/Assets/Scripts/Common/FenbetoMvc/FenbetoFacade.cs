/*
 * Bundles a command processor, a prefab lookup and a mediator registry behind one object. It
 * forwards handler registration, command firing and mediator lookup to them, and gives subclasses
 * prefab lookup. PrefabContainer keeps a reference to the prefab list passed to the constructor,
 * so its Destroy also clears the caller's list. Fire and lookups pass straight through, with no
 * checks of their own.
 */
using Assets.Scripts.Common.FenbetoMvc.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Common.FenbetoMvc
{
    public class FenbetoFacade : IFacede
    {
        protected CommandProcessor commandBus;
        public PrefabContainer prefabContainer { get; private set; }
        public MediatorContainer medContainer { get; private set; }


        public FenbetoFacade(List<GameObject> _prefabs)
        {
            commandBus = new CommandProcessor();
            prefabContainer = new PrefabContainer(_prefabs);
            medContainer = new MediatorContainer();
        }

        public void RegisterHandler<T, K>(bool asSingle = true, bool nonLazy = false) where T : HandlerBase, IHandler<K>, new() where K : ICommand, new()
        {
            commandBus.RegisterHandler<T,K>(asSingle:asSingle,nonLazy:nonLazy);
        }

        public object Fire<T>(T command) where T : ICommand
        {
           return commandBus.Fire<T>(command);
        }

        public T GetMediator<T>() where T : IMediator
        {
            return medContainer.GetMediator<T>();
        }

        protected T GetPrefab<T>() where T : UnityEngine.Object
        {
            return prefabContainer.GetPrefab<T>();
        }

        /// <summary>
        /// Each part is destroyed and then nulled, so a second call skips them all. The facade
        /// cannot serve commands or lookups after this.
        /// </summary>
        public virtual void Destroy()
        {
            if (commandBus!=null)
            {
                commandBus.Destroy();
                commandBus = null;
            }

            if (prefabContainer!=null)
            {
                prefabContainer.Destroy();
                prefabContainer = null;
            }

            if (medContainer!=null)
            {
                medContainer.Destroy();
                medContainer = null;
            }
        }
    }
}
