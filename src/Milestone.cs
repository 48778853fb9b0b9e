/*
 * Acts once as a checkpoint: its first activation restarts the particle by toggling its object and
 * hands the body to physics.
 */
using UnityEngine;

public class Milestone : Gimmick
{
	public ParticleSystem particle;

	private bool isPassed;

	// Use this for initialization
	protected override void Start()
	{
		base.Start();

		isPassed = false;
	}
	
	protected override void OnActivate()
	{
		base.OnActivate();

		if (!isPassed)
		{
			isPassed = true;
			particle.gameObject.SetActive(false);
			particle.gameObject.SetActive(true);
			
			Unpin();
			Rig2D.isKinematic = false;
		}
	}
}
