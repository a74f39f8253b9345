/*
 * Empty Unity component whose Start and Update hooks do nothing.
 */
using UnityEngine;

public class stringContainer : MonoBehaviour
{
	void Start()
	{
	}
	
	void Update()
	{		
	}
}
