/*
 * Start compares this object's tag with Friend; neither method acts on anything.
 */
using GameBuilders.FPSBuilder.Core.Player;
using UnityEngine;

public class FCamera : MonoBehaviour
{
    void Start()
    {
        if(gameObject.tag == "Friend")
        {

        }
    }

    void Update()
    {
    }
}
