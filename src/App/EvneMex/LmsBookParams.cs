/*
 * Book-level settings that GroupParamsBase.Parse fills by matching prop keys to these property
 * names; published starts true unless a prop overrides it.
 */
using UnityEngine;

namespace App.EvneMex
{
    public class LmsBookParams : GroupParamsBase
    {
        public bool hasIntro { get; set; }
        public bool published { get; set; } = true;
        public string menuScene { get; set; }
        public string backScene { get; set; }
        public string pcAssignedScene { get; set; }
        
        public bool forceDownloadAllBundles { get; set; }
    }
}
