/*
 * Sets the four UVs of this object's mesh so a texture rectangle, given with y measured from the
 * top, fills the mesh. itsUvDirection chooses one of four assignments of corners to vertices, and
 * any value other than 0 to 2 uses the last one. Awake applies the inspector values, and SetUV
 * replaces them and reapplies.
 */
using UnityEngine;

[System.Serializable]
public class UnitPlaneUtil : MonoBehaviour
{
	public Rect itsUvRect;

	public int itsUvDirection;

	private Mesh itsMesh;

	public UnitPlaneUtil()
	{
		itsUvRect = new Rect(0f, 0f, 1f, 1f);
	}

	public virtual void Awake()
	{
		itsMesh = GetComponent<MeshFilter>().mesh;
		SetupUV();
	}

	public virtual void SetUV(Rect theRect, int theDirection)
	{
		itsUvRect = theRect;
		itsUvDirection = theDirection;
		SetupUV();
	}

	private void SetupUV()
	{
		float uMin = Mathf.Clamp(itsUvRect.xMin, 0f, 1f);
		float uMax = Mathf.Clamp(itsUvRect.xMax, 0f, 1f);
		// Rect y runs downward while v runs upward, so yMin gives the top: a rect with y 0.25 and
		// height 0.5 gives vTop 0.75 and vBottom 0.25.
		float vBottom = 1 - Mathf.Clamp(itsUvRect.yMax, 0f, 1f);
		float vTop = 1 - Mathf.Clamp(itsUvRect.yMin, 0f, 1f);
		Vector2[] uvs = new Vector2[4];
		if (itsUvDirection == 0)
		{
			uvs[0] = new Vector2(uMin, vTop);
			uvs[1] = new Vector2(uMax, vTop);
			uvs[2] = new Vector2(uMin, vBottom);
			uvs[3] = new Vector2(uMax, vBottom);
		}
		else if (itsUvDirection == 1)
		{
			uvs[2] = new Vector2(uMin, vTop);
			uvs[0] = new Vector2(uMax, vTop);
			uvs[3] = new Vector2(uMin, vBottom);
			uvs[1] = new Vector2(uMax, vBottom);
		}
		else if (itsUvDirection == 2)
		{
			uvs[3] = new Vector2(uMin, vTop);
			uvs[2] = new Vector2(uMax, vTop);
			uvs[1] = new Vector2(uMin, vBottom);
			uvs[0] = new Vector2(uMax, vBottom);
		}
		else
		{
			uvs[1] = new Vector2(uMin, vTop);
			uvs[3] = new Vector2(uMax, vTop);
			uvs[0] = new Vector2(uMin, vBottom);
			uvs[2] = new Vector2(uMax, vBottom);
		}
		itsMesh.uv = uvs;
	}
}
