/*
 * An empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class ButtonLeader : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }

}
