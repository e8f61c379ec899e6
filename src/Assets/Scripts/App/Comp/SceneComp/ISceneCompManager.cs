/*
 * Contract for a scene's view registry: it is initialized with the scene's model, registers,
 * unregisters, finds, creates and destroys views by type, and exposes the scene's front and rear
 * cameras.
 */
using System.Collections.Generic;
using App.EvneMex;
using UnityEngine;

namespace Assets.Scripts.App.Comp.SceneComp
{
    public interface ISceneCompManager
    {
        void Initialize(SceneResDm sceneDm);
        void Destroy();
        void RegisterView<T>(T view) where T : Component, IViewNode;
        void UnRegisterView<T>(T view) where T : Component, IViewNode;
        void DestroyView<T>(T view) where T : Component, IViewNode;
        List<T> GetComps<T>();
        T GetOrCreateView<T>() where T : Component, IViewNode;
        Camera GetFrontCamera();
        Camera GetRearCamera();
    }
}
