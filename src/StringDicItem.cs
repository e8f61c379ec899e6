/*
 * Unity component whose Start and Update hooks are empty, so it has no effect.
 */
using UnityEngine;
public class StringDicItem : MonoBehaviour
{
    void Start()
    {
        
    }
    
    void Update()
    {
        
    }
}
