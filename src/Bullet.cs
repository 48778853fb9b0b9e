/*
 * A projectile gimmick that stays kinematic until its first activation, then unpins and launches
 * with its velocity, spinning while airborne if rotate is set. After touching Ground it waits
 * lifeTime, shrinks to nothing, destroys itself and asks its launcher to load the next bullet.
 * Tasting it disables the launcher instead. SetLauncher also makes the launcher's bulletTrigger
 * this bullet's trigger.
 */
using UnityEngine;
using System.Collections;

public class Bullet : Gimmick
{
	public Vector2 velocity;
	public bool rotate;
	public float lifeTime = 4f;
	public float angularVelocity = 720f;

	/// <summary>
	/// Guards the launch so repeated activations fire the bullet only once.
	/// </summary>
	private bool isFired;
	private bool isGrounded;
	private Launcher launcher;

	public void SetLauncher(Launcher launcher)
	{
		this.launcher = launcher;
		this.trigger = launcher.bulletTrigger;
	}
	
	protected override void OnCreate()
	{
		base.OnCreate();

		Rig2D.isKinematic = true;
		isFired = false;
	}

	protected override void OnClone(GameObject original)
	{
		base.OnClone(original);
		// Pieces left by a break keep their current physics; only an intact clone is reset to the
		// unfired, kinematic state.
		if (!IsBroken)
		{
			Rig2D.isKinematic = true;
			isFired = false;
		}
	}
	
	protected override void OnActivate()
	{
		base.OnActivate();

		if (!isFired)
		{
			isFired = true;

			Unpin();
			Rig2D.velocity = velocity;
			isGrounded = false;
		}
	}

	protected override void ActiveUpdate()
	{
		base.ActiveUpdate();

		// The spin is forced on every active physics step until landing, after which
		// angularVelocity is left alone.
		if (rotate && !isGrounded)
		{
			Rig2D.angularVelocity = angularVelocity;
		}
	}
	
	protected override void OnInActivate()
	{
		base.OnInActivate();
	}
	
	protected override void OnCollisionEnter2D(Collision2D col)
	{
		base.OnCollisionEnter2D(col);

		if (this.IsActivated && col.gameObject.tag == "Ground")
		{
			isGrounded = true;
			// A lifeTime of zero or less leaves a landed bullet in place with no reload. Each new
			// ground contact while activated starts another timer.
			if (lifeTime > 0f)
			{
				StartCoroutine(Ground(lifeTime));
			}
		}
	}
	
	private IEnumerator Ground(float lifeTime)
	{
		yield return StartCoroutine(Taste.WaitForSeconds(lifeTime));

		iTween.ScaleTo(gameObject, iTween.Hash(
			"x", 0f, "y", 0f,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeOutBounce,
			"oncomplete", "OnGround",
			"oncompletetarget", gameObject));
	}
	
	/// <summary>
	/// Reached through iTween's oncomplete message once the 0.5 second shrink ends; launcher is
	/// null for bullets not set up by a Launcher.
	/// </summary>
	private void OnGround()
	{
		Destroy(gameObject);

		if (launcher != null)
		{
			launcher.Load();
		}
	}

	protected override void OnTaste()
	{
		base.OnTaste();

		if (launcher != null)
		{
			launcher.Disable();
		}
	}
}
