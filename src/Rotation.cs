/*
 * While the gimmick is active, sets the body's angular velocity to velocity on each update, and
 * sets it to zero on deactivation.
 */
using UnityEngine;

public class Rotation : Gimmick
{
	public float velocity;

	protected override void Start ()
	{
		base.Start ();
	}

	protected override void OnActivate ()
	{
		base.OnActivate ();
	}

	protected override void OnInActivate ()
	{
		base.OnInActivate ();
		Rig2D.angularVelocity = 0;
	}

	protected override void ActiveUpdate ()
	{
		Rig2D.angularVelocity = velocity;
	}
	
}
