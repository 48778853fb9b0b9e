/*
 * Swings the object's z angle around startAngles. Init turns by +angular/2 over a quarter of
 * duration, then Left and Right alternate, each over half of duration, between +angular/2 and
 * -angular/2.
 */
using UnityEngine;

public class Pendulum : TweenGimmick<Pendulum.StateType>
{
	public enum StateType
	{
		Init, Left, Right
	}
	
	public float duration;
	public float angular;

	private Vector3 startAngles;

	protected override void Awake()
	{
		base.Awake();
		
		RegisterState(StateType.Init, duration / 4, OnUpdateInit, OnCompleteInit, TweenType.EaseOutCubic);		
		RegisterState(StateType.Left, duration / 2, OnUpdateLeft, OnCompleteLeft, TweenType.EaseOutCubic);
		RegisterState(StateType.Right, duration / 2, OnUpdateRight, OnCompleteRight, TweenType.EaseOutCubic);
	}

	protected override void OnCreate()
	{
		base.OnCreate();

		startAngles = transform.localEulerAngles;
		ChangeState(StateType.Init);
	}
	
	protected override void OnClone(GameObject original)
	{
		base.OnClone(original);

		Pendulum orig = original.GetComponent<Pendulum>();
		// A clone is already mid-swing, so its rest angle is copied from the original.
		this.startAngles = orig.startAngles;
	}

	private void OnUpdateInit(float r)
	{
		transform.localEulerAngles = new Vector3(startAngles.x, startAngles.y, startAngles.z + angular * r / 2f);
	}

	private void OnCompleteInit()
	{
		ChangeState(StateType.Left);
	}

	private void OnUpdateLeft(float r)
	{
		// Maps r to -1..1 so Left runs from +angular/2, where Init ended, to -angular/2; with
		// angular 60, from +30 to -30 degrees.
		r = 2f * (r - 0.5f);
		transform.localEulerAngles = new Vector3(startAngles.x, startAngles.y, startAngles.z - angular * r / 2f);
	}

	private void OnCompleteLeft()
	{
		ChangeState(StateType.Right);
	}	
	
	private void OnUpdateRight(float r)
	{
		r = 2f * (r - 0.5f);
		// The same remap takes Right from -angular/2 back to +angular/2.
		transform.localEulerAngles = new Vector3(startAngles.x, startAngles.y, startAngles.z + angular * r / 2f);
	}

	private void OnCompleteRight()
	{
		ChangeState(StateType.Left);
	}
}
