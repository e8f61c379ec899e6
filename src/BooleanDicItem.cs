/*
 * Unity component whose Start and Update hooks are empty, so it has no effect.
 */
using UnityEngine;
public class BooleanDicItem : MonoBehaviour
{
    void Start()
    {
        
    }
    
    void Update()
    {
        
    }
}
