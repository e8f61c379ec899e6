/*
 * Editor settings asset, created from the Data asset menu, that holds one switch to simulate
 * bundle loading.
 */
using UnityEngine;

namespace Assets.Scripts.App.Installers
{
    [CreateAssetMenu(fileName = "Data", menuName = "Data/Editor Settings Dosyası Olustur", order = 1)]
    public class RallarexEditorSettings : ScriptableObject
    {
        [Header("Bundle Yüklemeyi Simüle Et")]
        public bool simulateBundleLoad;
    }
}
