/*
 * Moves a cube down and lands it on the grid. StartFalling arms the cube, and MoveFalling steps it
 * down on each call. TestFalling stops it once something other than a still-falling cube lies
 * within 0.6 units below, then snaps it to a cell center.
 */
using UnityEngine;

[System.Serializable]
public class CubeMotor : MonoBehaviour
{
	public float itsFallSpeed;

	Transform itsTransform;

	bool isFalling;
	bool isMoved;

	static Vector3 itsTestVector = Vector3.zero;

    public virtual void Awake ()
    {
    	if (itsTestVector == Vector3.zero) itsTestVector = - Vector3.up;

		itsTransform = transform;

		isFalling = false;
		isMoved = false;
    }

	public virtual void TestFalling ()
	{
		RaycastHit h = new RaycastHit ();
		bool flag;
		Vector3 p;

		if (isFalling && Physics.Raycast (itsTransform.position, itsTestVector, out h, 0.6f)) {
			flag = false;
			if (h.transform.tag == "GameCube") {
				// A falling cube below does not stop this one, so a stack falls together.
				if (! h.transform.parent.GetComponent<CubeMotor>().RefFalling ()) flag = true;
			} else {
				flag = true;
			}

			if (flag == true) {
				if (isMoved) GetComponent<AudioSource>().Play ();
				p = itsTransform.position;
				// Snaps to cell centers: for example, y 2.93 becomes 2.5.
				p.x = Mathf.Floor (itsTransform.position.x) + 0.5f;
				itsTransform.position = p;
				p = itsTransform.position;
				p.y = Mathf.Floor (itsTransform.position.y) + 0.5f;
				itsTransform.position = p;

				isFalling = false;
				isMoved = false;
			}
		}
	}

	public virtual void MoveFalling ()
	{
		float c;

		if (isFalling) {
			// Capped at 0.5 units per call, below the 0.6 probe length of TestFalling.
			c = Mathf.Min (itsFallSpeed * Time.deltaTime, 0.5f);
			itsTransform.Translate (itsTestVector * c, Space.World);
			isMoved = true;
		}
	}

	public virtual void StartFalling ()
	{
		isFalling = true;
		isMoved = false;
	}

	public virtual bool RefFalling ()
	{
		return isFalling;
	}
}
