/*
 * Wraps a singleton with an optional async part; IsReady is true with no async object and
 * otherwise asks that object.
 */
using UnityEngine;

namespace App.Core
{
    public class SingletionItem
    {
        public ISingletion obj;
        public float progressRatio;
        public IAsySingletion asyObj;

        internal bool IsReady()
        {
            if (asyObj == null)
            {
                return true;
            }

            return asyObj.IsReady();
        }
    }
}
