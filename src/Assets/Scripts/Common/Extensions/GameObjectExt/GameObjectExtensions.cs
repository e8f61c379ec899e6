/*
 * Shortcuts on GameObject and Transform: adding a component on a new child object, getting or
 * adding a component, and setting one axis of a world, local or anchored UI position. They also
 * search up the parent chain and list or toggle direct children.
 */
using UnityEngine;

namespace Assets.Scripts.Common.Extensions.GameObjectExt
{
    static class GameObjectExtensions
    {
        public static T AddComponentAsChild<T>(this GameObject target) where T : Component
        {
            const string emptyChildName = "empty_child";
            return AddComponentAsChild<T>(target, emptyChildName);
        }
        public static T GetOrCreate<T>(this GameObject target) where T : Component
        {
            var comp = target.GetComponent<T>();
            // Uses Unity's object truth test, so a missing or destroyed component counts as absent
            // and a new one is added.
            if (comp)
            {
                return comp;
            }
            return target.AddComponent<T>();
        }

        public static T AddComponentAsChild<T>(this GameObject target, string childName) where T : Component
        {
            // Creates a new child on every call, even when one with the same name already exists.
            var controller = new GameObject(childName);
            controller.transform.SetParent(target.transform);
            return controller.AddComponent<T>();
        }

        public static RectTransform GetRectTransform(this GameObject obj)
        {
            // Null for objects with a plain Transform, so the SetAnchorPos methods need a
            // RectTransform.
            return obj.transform as RectTransform;
        }

        public static void SetAnchorPosX(this GameObject obj, float posX)
        {
            var rectTransform = GetRectTransform(obj);

            // anchoredPosition is a struct returned by value, so it is copied, changed and written
            // back; assigning .x on the property directly would not compile.
            var currPos = rectTransform.anchoredPosition;
            currPos.x = posX;
            rectTransform.anchoredPosition = currPos;
        }

        public static void SetAnchorPosY(this GameObject obj, float posY)
        {
            var rectTransform = GetRectTransform(obj);

            var currPos = rectTransform.anchoredPosition;
            currPos.y = posY;
            rectTransform.anchoredPosition = currPos;
        }

        public static void SetAnchorPos(this GameObject obj, float posX, float posY)
        {
            var rectTransform = GetRectTransform(obj);

            var currPos = rectTransform.anchoredPosition;
            currPos.y = posY;
            currPos.x = posX;
            rectTransform.anchoredPosition = currPos;
        }

        public static void SetPosX(this GameObject obj, float posX)
        {
            var currPos = obj.transform.position;
            currPos.x = posX;
            obj.transform.position = currPos;
        }

        public static void SetPosY(this GameObject obj, float posY)
        {
            var currPos = obj.transform.position;
            currPos.y = posY;
            obj.transform.position = currPos;
        }

        public static void SetLocalPosX(this GameObject obj, float posX)
        {
            var currPos = obj.transform.localPosition;
            currPos.x = posX;
            obj.transform.localPosition = currPos;
        }

        public static void SetLocalPosY(this GameObject obj, float posY)
        {
            var currPos = obj.transform.localPosition;
            currPos.y = posY;
            obj.transform.localPosition = currPos;
        }

        /// <summary>
        /// Checks the object itself first, then each parent up to the root; returns null if none
        /// has T.
        /// </summary>
        public static T FindInParents<T>(this GameObject go) where T : Component
        {
            if (go == null) return null;
            var comp = go.GetComponent<T>();

            if (comp != null)
                return comp;

            var t = go.transform.parent;
            while (t != null && comp == null)
            {
                comp = t.gameObject.GetComponent<T>();
                t = t.parent;
            }
            return comp;
        }

        /// <summary>
        /// Direct children only, in sibling order; grandchildren are not included.
        /// </summary>
        public static Transform[] GetAllChilds(this Transform target)
        {
            var childCount = target.childCount;
            var allVert = new Transform[childCount];
            for (int i = 0; i < childCount; i++)
            {
                Transform child = target.GetChild(i) as Transform;
                allVert[i] = child;
            }
            return allVert;
        }

        public static void SetActivateAllChilds(this Transform target, bool state)
        {
            int l = target.childCount;
            for (int i = 0; i < l; i++)
            {
                target.GetChild(i).gameObject.SetActive(state);
            }
        }
    }
}
