/*
 * Behaviour with an empty Start and nothing else.
 */
using FairyGUI;
using UnityEngine;


public class uiTest : MonoBehaviour
{
	void Start()
	{
    
    }


}
