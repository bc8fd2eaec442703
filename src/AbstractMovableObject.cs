/*
 * An empty MonoBehaviour; its Start and Update have no body.
 */
using UnityEngine;

public class AbstractMovableObject : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
