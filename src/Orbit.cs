/*
 * Spins the object about z while active, by angularVelocity full turns per second; clockwise
 * negates the angle.
 */
using UnityEngine;

public class Orbit : Gimmick
{
	public float angularVelocity;
	public bool clockwise = true;

	// Use this for initialization
	protected override void Start()
	{
		base.Start();
	}

	protected override void OnActivate()
	{
		base.OnActivate();
	}
	
	protected override void OnInActivate()
	{
		base.OnInActivate();
	}
	
	protected override void ActiveUpdate()
	{
		// Runs per physics step, so e.g. angularVelocity 0.5 gives 180 degrees per second.
		base.transform.Rotate(0f, 0f, 360f * angularVelocity * Time.fixedDeltaTime * (clockwise ? -1 : 1));
	}
}
