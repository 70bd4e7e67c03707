/*
 * Plays every AudioSource under this object together and fades them as a group. Start records each
 * source's volume, and SetVolumeLevel scales all of them by one shared rate from 0 to 1. itsPhase
 * is 0 when idle, 1 while fading in, 2 while playing and 3 while fading out. PlayAudio and
 * StopAudio only set the phase and speed; the PlaySequence coroutine advances the rate each frame
 * and stops the sources once a fade-out reaches zero.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class ConcurrentAudio : MonoBehaviour
{
	private AudioSource[] itsAudioSource;

	private float[] itsBaseVolume;

	private int itsAudioCount;

	private float itsVolumeRate;

	private float itsVolumeSpeed;

	private int itsPhase;

	private bool isActive;

	public virtual void Start()
	{
		int i = default(int);
		itsAudioSource = GetComponentsInChildren<AudioSource>();
		itsAudioCount = itsAudioSource.Length;
		itsBaseVolume = new float[itsAudioCount];
		i = 0;
		while (i < itsAudioCount)
		{
			itsBaseVolume[i] = itsAudioSource[i].volume;
			i++;
		}
		itsPhase = 0;
	}

	public virtual void PlayAudio(float theDelay)
	{
		if (itsPhase == 0)
		{
			if (0 < theDelay)
			{
				itsPhase = 1;
				itsVolumeRate = 0f;
				// Speed is rate per second, so a delay of 2 gives 0.5 and a full fade-in takes two
				// seconds.
				itsVolumeSpeed = 1f / theDelay;
			}
			else
			{
				itsPhase = 2;
				itsVolumeRate = 1f;
			}
			SetVolumeLevel();
			StartCoroutine(PlaySequence());
		}
		else if (itsPhase == 3)
		{
			// A fade-out keeps its current rate, so fading back in resumes from that level and
			// reuses the running coroutine.
			if (0 < theDelay)
			{
				itsPhase = 1;
				itsVolumeSpeed = 1f / theDelay;
			}
			else
			{
				itsPhase = 2;
				itsVolumeRate = 1f;
				SetVolumeLevel();
			}
		}
	}

	public virtual void StopAudio(float theDelay)
	{
		if (itsPhase == 2 || itsPhase == 1)
		{
			itsPhase = 3;
			if (0 < theDelay)
			{
				itsVolumeSpeed = 1f / theDelay;
			}
			else
			{
				// With no delay the rate is already zero, and the coroutine's next subtraction
				// takes it below zero, ending playback.
				itsVolumeRate = 0f;
				itsVolumeSpeed = 1f;
			}
		}
	}

	private IEnumerator PlaySequence()
	{
		foreach (AudioSource theAudioSource in itsAudioSource)
		{
			theAudioSource.Play();
		}
		isActive = true;
		while (isActive)
		{
			if (itsPhase == 1)
			{
				itsVolumeRate += itsVolumeSpeed * Time.deltaTime;
				if (1f < itsVolumeRate)
				{
					itsVolumeRate = 1f;
					itsPhase = 2;
				}
				SetVolumeLevel();
			}
			else if (itsPhase == 3)
			{
				itsVolumeRate -= itsVolumeSpeed * Time.deltaTime;
				if (itsVolumeRate < 0f)
				{
					itsVolumeRate = 0f;
					isActive = false;
				}
				SetVolumeLevel();
			}
			// Skipping the yield lets the loop condition end the coroutine in the same frame.
			if (!isActive)
			{
				continue;
			}
			yield return null;
		}
		foreach (AudioSource theAudioSource in itsAudioSource)
		{
			theAudioSource.Stop();
		}
		itsPhase = 0;
	}

	private void SetVolumeLevel()
	{
		int i = default(int);
		i = 0;
		while (i < itsAudioCount)
		{
			itsAudioSource[i].volume = itsBaseVolume[i] * itsVolumeRate;
			i++;
		}
	}
}
