/*
 * Pauses a game object by disabling enabled Behaviour components on it and its children and
 * stopping its own Rigidbody2D, then restores them on resume. Each instance joins a static
 * registry in Awake and leaves it in OnDestroy or Freeze, so PauseAll and ResumeAll reach every
 * registered instance. Disabled components are kept in behaviours until Resume re-enables and
 * clears them, and the body's velocity, angular velocity and kinematic flag are kept in fields
 * that Resume writes back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Pausable : MonoBehaviour
{
	static List<Pausable> pausableObjects = new List<Pausable>();
	/// <summary>
	/// Types no pause ever disables, so this component stays enabled and can still resume the
	/// object.
	/// </summary>
	static List<System.Type> excludeTypes = new List<System.Type>{ typeof(Pausable), typeof(D2D_DestructibleSprite) };


	Vector2 velocity;
	float angularVelocity;
	bool kinematic;
	Rigidbody2D rig2d;

	List<Behaviour> behaviours;
	
	public PauseStatus status;
	
	void Awake()
	{
		pausableObjects.Add (this);
		behaviours = new List<Behaviour>();
	}

	void OnDestroy(){
		pausableObjects.Remove (this);
	}
	
	void Start () {
	
	}
	
	void Update () {
	
	}

	public void Pause(){
		if (status != PauseStatus.Paused) {
			PauseImpl(o => o.enabled && !excludeTypes.Contains(o.GetType())) ;
			status = PauseStatus.Paused;
		}
	}

	/// <summary>
	/// Matches by exact GetType, so a subclass of a listed type is not disabled.
	/// </summary>
	public void SelectivePause(params System.Type[] components){
		if (status != PauseStatus.Paused) {
			List<System.Type> include = new List<System.Type> (components);
			PauseImpl (o => o.enabled && include.Contains(o.GetType()) && !excludeTypes.Contains(o.GetType()));
			status = PauseStatus.PartlyPaused;
		}
	}

	/// <summary>
	/// Disables every enabled component except the listed types and the fixed exclusions.
	/// </summary>
	public void ExclusivePause(params System.Type[] components){
		if (status != PauseStatus.Paused) {
			List<System.Type> exclude = new List<System.Type> (components);
			exclude.AddRange (excludeTypes);
			PauseImpl (o => o.enabled && !exclude.Contains (o.GetType ()));
			status = PauseStatus.PartlyPaused;
		}
	}

	/// <summary>
	/// Pauses, then forgets the disabled components and leaves the registry, so neither Resume nor
	/// ResumeAll re-enables them, and status reads UnPaused while they stay disabled.
	/// </summary>
	public void Freeze(){
		Pause ();
		behaviours.Clear ();
		status = PauseStatus.UnPaused;
		pausableObjects.Remove (this);
	}

	public void Resume(){
		if (status != PauseStatus.UnPaused) {
			foreach (var b in behaviours)
				b.enabled = true;
			behaviours.Clear ();
			ResumeRig2D ();
			status = PauseStatus.UnPaused;
		}
	}

	/// <summary>
	/// Adds to behaviours rather than replacing it, so a partial pause followed by another pause is
	/// undone in full by one Resume.
	/// </summary>
	void PauseImpl(Func<Behaviour, bool> behaviourPred){
		behaviours.AddRange (new List<Behaviour> (gameObject.GetComponentsInChildren<Behaviour> ())
			.FindAll (o => behaviourPred (o)));
		foreach(var b in behaviours)
			b.enabled = false;
		PauseRig2D ();
	}

	void PauseRig2D(){
		// Only this object's own body is saved; bodies on children are not. A body already
		// stopped by an earlier partial pause keeps the values saved then.
		rig2d = GetComponent<Rigidbody2D> ();
		if (rig2d != null && status == PauseStatus.UnPaused) {
			velocity = rig2d.velocity;
			angularVelocity = rig2d.angularVelocity;
			kinematic = rig2d.isKinematic;
			rig2d.velocity = Vector3.zero;
			rig2d.angularVelocity = 0;
			rig2d.Sleep ();
			rig2d.isKinematic = true;
		}
	}

	void ResumeRig2D(){
		if (rig2d != null) {
			rig2d.isKinematic = kinematic;
			rig2d.WakeUp ();
			rig2d.velocity = velocity;
			rig2d.angularVelocity = angularVelocity;
		}
	}

	public static void PauseAll(){
		foreach (var pausable in pausableObjects){
			pausable.Pause();
		}
	}

	public static void ResumeAll(){
		foreach (var pausable in pausableObjects){
			pausable.Resume();
		}
	}
}
