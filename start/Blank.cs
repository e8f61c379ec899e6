// The host's part for prefabs and scene objects, which Unity would read from its asset files: a component gets
// every unset serialized reference that the inspector shows filled with a blank object of the referenced type (a child
// object holding that component, an empty child, a blank 2x2 sprite or texture, an empty event), as a prefab built in
// the editor would hold them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Blank
{
    // A prefab: an asset GameObject holding T, its references filled.
    public static T Prefab<T>(string name) where T : Component =>
        EngineHost.NewPrefab(name, go => Fill(go.AddComponent<T>()), rectTransform: true).GetComponent<T>();

    // An object of the scene being built, holding T, its references filled.
    public static T SceneObject<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        return Fill(go.AddComponent<T>());
    }

    public static T Fill<T>(T component, int depth = 0) where T : Component
    {
        for (var type = component.GetType(); type != null && type != typeof(MonoBehaviour) && type.Assembly != typeof(Component).Assembly; type = type.BaseType)
        {
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (field.IsInitOnly || field.IsNotSerialized) continue;
                if (!field.IsPublic && !field.GetCustomAttributes(false).Any(a => a is SerializeField)) continue;
                if (field.GetCustomAttributes(false).Any(a => a is HideInInspector)) continue;
                var value = field.GetValue(component);
                if (value is UnityEngine.Object o ? o : value != null) continue;
                var made = Make(field.FieldType, field.Name, component.transform, depth);
                if (made != null) field.SetValue(component, made);
            }
        }
        return component;
    }

    static object Make(Type type, string name, Transform parent, int depth)
    {
        if (type == typeof(GameObject)) return Child(name, parent);
        if (type == typeof(Transform) || type == typeof(RectTransform)) return Child(name, parent).transform;
        if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
        {
            if (typeof(MonoBehaviour).IsAssignableFrom(type) && type.Assembly != typeof(Component).Assembly && depth >= 2) return null;
            var c = Child(name, parent).AddComponent(type);
            return type.Assembly == typeof(Component).Assembly ? c : Fill(c, depth + 1);
        }
        if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
        if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(2, 2);
        if (type.IsArray) return Array.CreateInstance(type.GetElementType(), new int[type.GetArrayRank()]);
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
        if (typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(type) && !type.IsAbstract) return Activator.CreateInstance(type);
        return null;
    }

    static GameObject Child(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        return go;
    }
}
