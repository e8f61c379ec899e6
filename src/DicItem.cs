/*
 * Serializable pair of strings that Unity stores as a key and its value.
 */
using UnityEngine;
[System.Serializable]
public class DicItem
{

    public string key;
    public string value;

}
