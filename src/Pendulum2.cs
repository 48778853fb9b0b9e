/*
 * Swings the object about its z axis around its starting angle with three linear tween states.
 * Init turns from the start to half the amplitude in half the duration, then Left and Right
 * alternate, each sweeping the full angular range in duration. startAngles is captured in OnCreate
 * and copied from the original on clone, so a copy swings around the same centre.
 */
using UnityEngine;

public class Pendulum2 : TweenGimmick<Pendulum2.StateType> {
	public enum StateType
	{
		Init,
		Left,
		Right
	}

	public float duration;
	public float angular;

	private Vector3 startAngles;

	protected override void Awake()
	{
		base.Awake ();
		RegisterState (StateType.Init, duration/2, OnUpdateInit, OnCompleteInit, TweenType.Linear);
		RegisterState (StateType.Left, duration, OnUpdateLeft, OnCompleteLeft, TweenType.Linear);
		RegisterState (StateType.Right, duration, OnUpdateRight, OnCompleteRight, TweenType.Linear);
	}

	protected override void OnCreate ()
	{
		base.OnCreate ();
		startAngles = transform.localEulerAngles;
		ChangeState (StateType.Init);
	}

	protected override void OnClone(GameObject original)
	{
		base.OnClone (original);
		var originalScript = original.GetComponent<Pendulum2>();
		startAngles = originalScript.startAngles;
	}

	void OnUpdateInit(float r){
		transform.localEulerAngles = new Vector3 (startAngles.x, startAngles.y, startAngles.z + angular * r/2);
	}
	void OnCompleteInit(){
		ChangeState (StateType.Left);
	}
	void OnUpdateLeft(float r){
		// Maps r from 0..1 onto -1..1, so the angle runs from startAngles.z + angular/2, where
		// Init ended, to startAngles.z - angular/2, where Right begins.
		r = 2 * (r - 0.5f);
		transform.localEulerAngles = new Vector3 (startAngles.x, startAngles.y, startAngles.z + (-angular * r/2));
	}
	void OnCompleteLeft(){
		ChangeState (StateType.Right);
	}
	void OnUpdateRight(float r){
		r = 2 * (r - 0.5f);
		transform.localEulerAngles = new Vector3 (startAngles.x, startAngles.y, startAngles.z + angular * r/2);
	}
	void OnCompleteRight(){
		ChangeState (StateType.Left);
	}
	
}
