/*
 * Polls every half second and destroys this object once it has no children.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CubeSpectrumAction : MonoBehaviour
{
    public virtual IEnumerator Start ()
    {
		while (0 < transform.childCount) yield return new WaitForSeconds (0.5f);

		Destroy (gameObject);
    }
}
