/*
 * Keeps a volume setting as a position from 0 to 1000, loads it from PlayerPrefs on Awake when a
 * key is set, applies it to AudioListener.volume on an exponential curve, and SavePrefs writes it
 * back.
 */
using UnityEngine;
using System;

[System.Serializable]
public class AudioVolumeManager : MonoBehaviour
{
	public string itsPrefsKey;

	public int itsDefaultPosition;

	private int itsCurrentPosition;

	public virtual void Awake()
	{
		if (0 < itsPrefsKey.Length)
		{
			itsCurrentPosition = Mathf.Clamp(PlayerPrefs.GetInt(itsPrefsKey, itsDefaultPosition), 0, 1000);
		}
		else
		{
			itsCurrentPosition = Mathf.Clamp(itsDefaultPosition, 0, 1000);
		}
		SetAudioVolume(itsCurrentPosition);
	}

	public virtual void SetVolumePosition(int thePosition)
	{
		itsCurrentPosition = Mathf.Clamp(thePosition, 0, 1000);
		SetAudioVolume(itsCurrentPosition);
	}

	public virtual int LinearToPosition(float theLinearPosition)
	{
		// Inverse of the curve in SetAudioVolume: linear 1 gives position 1000 and linear 0 gives
		// 0.
		return Mathf.RoundToInt(Mathf.Log(theLinearPosition * 100f + 1f, 101f) * 1000f);
	}

	public virtual int RefVolumePosition()
	{
		return itsCurrentPosition;
	}

	public virtual void SavePrefs()
	{
		if (0 < itsPrefsKey.Length)
		{
			PlayerPrefs.SetInt(itsPrefsKey, itsCurrentPosition);
		}
	}

	private void SetAudioVolume(int thePosition)
	{
		// Position 500 gives (101^0.5 - 1) / 100, about 0.09; position 0 gives 0 and position 1000
		// gives 1.
		AudioListener.volume = Mathf.Clamp01((Mathf.Pow(101f, thePosition * 0.001f) - 1f) / 100f);
	}
}
