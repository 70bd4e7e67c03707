/*
 * Prints a fixed message to the console when it starts.
 */
using UnityEngine;

public class PlaneRemover : MonoBehaviour
{
//  PlaneRemover

	public float	itsLifetime;

	public void Start()
	{
		print("PlaneRemover");
	}
}
