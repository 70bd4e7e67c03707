using UnityEngine;

/// <summary>
/// Turns the jet particle emitter and its two sounds on and off together.
/// </summary>
public class JetController : MonoBehaviour
{
//  JetController

	ParticleEmitter 	itsEmitter;
	AudioSource			itsAudio0;
	ConcurrentAudio		itsAudio1;

	public void Start()
	{
		Transform fxObject = transform;
		// These child names must exist under this object, or Start throws.
		itsEmitter = fxObject.Find("JetEmitter").GetComponent<ParticleEmitter>();
		itsAudio0 = fxObject.Find("FireSound").GetComponent<AudioSource>();
		itsAudio1 = fxObject.Find("JetSound").GetComponent<ConcurrentAudio>();
	}

	public void StartJet()
	{
		itsEmitter.emit = true;
		itsAudio0.Play();
		itsAudio1.PlayAudio(0f);
	}

	public void StopJet()
	{
		itsEmitter.emit = false;
		itsAudio0.Stop();
		itsAudio1.StopAudio(0f);
	}
}
