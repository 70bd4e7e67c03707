using UnityEngine;
using System.Collections;

/// <summary>
/// Turns the board a quarter turn at a time, or back to 0°, firing the jets under it while it turns.
/// </summary>
public class BaseMotor : MonoBehaviour
{
//  BaseMotor

	public float		itsTurnTime = 0.6f;			// must end within GameController's 0.9 s wait

	Transform			itsTransform;
	JetController[]		itsJets;
	float				itsAngle;
	bool				isBusy;

	public void Awake()
	{
		itsTransform = transform;
		itsAngle = 0;
		isBusy = false;
	}

	public void Start()
	{
		itsJets = GetComponentsInChildren<JetController>();
	}

	/// <summary>
	/// Clockwise as seen from the camera: the cube in cell (c, r) ends in cell (r, 9 - c).
	/// </summary>
	public IEnumerator TurnRight()
	{
		return TurnBase(-90);
	}

	public IEnumerator TurnLeft()
	{
		return TurnBase(90);
	}

	/// <summary>
	/// Back to 0° the shorter way; nothing turns when the board stands at 0° already.
	/// </summary>
	public IEnumerator ResetBase()
	{
		return TurnBase((itsAngle <= 180) ? -itsAngle : 360 - itsAngle);
	}

	public bool RefBusy()
	{
		return isBusy;
	}

	IEnumerator TurnBase(float theTurn)
	{
		float startAngle = itsAngle;
		float rate = 0;

		if (theTurn == 0) yield break;

		isBusy = true;
		foreach (JetController jet in itsJets) jet.StartJet();

		while (rate < 1) {
			yield return null;
			rate = Mathf.Min(rate + Time.deltaTime / itsTurnTime, 1);
			itsTransform.rotation = Quaternion.Euler(0, 0, startAngle + theTurn * rate);
		}

		// Ends exactly on the multiple of 90°, so the cubes stand on the grid again.
		itsAngle = Mathf.Repeat(startAngle + theTurn, 360);
		itsTransform.rotation = Quaternion.Euler(0, 0, itsAngle);

		foreach (JetController jet in itsJets) jet.StopJet();
		isBusy = false;
	}
}
