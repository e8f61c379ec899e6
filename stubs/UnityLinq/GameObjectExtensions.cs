// Stand-in for Unity.Linq.GameObjectExtensions (LINQ to GameObject): walks the Transform hierarchy (inactive
// objects included).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Linq
{
    public static class GameObjectExtensions
    {
        public static GameObject Parent(this GameObject origin)
        {
            var parent = origin.transform.parent;
            return parent != null ? parent.gameObject : null;
        }

        // The first direct child with this name, or null.
        public static GameObject Child(this GameObject origin, string name)
        {
            var t = origin.transform;
            for (int i = 0; i < t.childCount; i++)
            {
                var child = t.GetChild(i);
                if (child.name == name) return child.gameObject;
            }
            return null;
        }

        // Every descendant, depth first, that the filter accepts (all of them when it is null).
        public static IEnumerable<GameObject> Descendants(this GameObject origin, Func<Transform, bool> filter = null)
        {
            var stack = new Stack<Transform>();
            PushChildren(stack, origin.transform);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                if (filter == null || filter(t)) yield return t.gameObject;
                PushChildren(stack, t);
            }
        }

        public static void ForEach(this IEnumerable<GameObject> source, Action<GameObject> action)
        {
            foreach (var item in source) action(item);
        }

        static void PushChildren(Stack<Transform> stack, Transform parent)
        {
            for (int i = parent.childCount - 1; i >= 0; i--) stack.Push(parent.GetChild(i));
        }
    }
}
