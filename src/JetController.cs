/*
 * Switches a jet effect on and off by toggling a child particle emitter's emission and starting or
 * stopping two child sounds. Start looks up children named JetEmitter, FireSound and JetSound, so
 * StartJet and StopJet work only after Start has run.
 */
using UnityEngine;

public class JetController : MonoBehaviour
{
//  JetController

	ParticleEmitter 	itsEmitter;
	AudioSource			itsFireSound;
	ConcurrentAudio		itsJetSound;

	public void Start()
	{
		Transform fxObject = transform;
		itsEmitter = fxObject.Find("JetEmitter").GetComponent<ParticleEmitter>();
		itsFireSound = fxObject.Find("FireSound").GetComponent<AudioSource>();
		itsJetSound = fxObject.Find("JetSound").GetComponent<ConcurrentAudio>();
	}

	public void StartJet()
	{
		itsEmitter.emit = true;
		itsFireSound.Play();
		itsJetSound.PlayAudio(0f);
	}

	public void StopJet()
	{
		itsEmitter.emit = false;
		itsFireSound.Stop();
		itsJetSound.StopAudio(0f);
	}
}
