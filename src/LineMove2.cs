/*
 * Bobs the object vertically around startPosition. Init eases up half the distance over a quarter
 * of duration, then Down and Up alternate, each over half of duration, between plus and minus half
 * the distance.
 */
using UnityEngine;

public class LineMove2 : TweenGimmick<LineMove2.StateType>
{
	public enum StateType
	{
		Init, Down, Up
	}

	public float distance;
	public float duration;

	private Vector3 startPosition;

	protected override void Awake()
	{
		base.Awake();
		
		RegisterState(StateType.Init, duration / 4, OnUpdateInit, OnCompleteInit, TweenType.EaseOutCubic);		
		RegisterState(StateType.Down, duration / 2, OnUpdateDown, OnCompleteDown, TweenType.EaseOutCubic);
		RegisterState(StateType.Up, duration / 2, OnUpdateUp, OnCompleteUp, TweenType.EaseOutCubic);
	}

	protected override void OnCreate()
	{
		base.OnCreate();

		startPosition = transform.position;
		ChangeState(StateType.Init);
	}
	
	protected override void OnClone(GameObject original)
	{
		base.OnClone(original);
		
		LineMove2 orig = original.GetComponent<LineMove2>();
		// Copied because a clone's own position is already mid-motion.
		this.startPosition = orig.startPosition;
	}

	private void OnUpdateInit(float r)
	{
		transform.position = startPosition + Vector3.up * distance * r / 2f;
	}

	private void OnCompleteInit()
	{
		ChangeState(StateType.Down);
	}

	private void OnUpdateDown(float r)
	{
		// Maps r from 0..1 to -1..1, so Down starts at +distance/2 where Init ended and ends at
		// -distance/2; with distance 4, from +2 to -2.
		r = 2f * (r - 0.5f);
		transform.position = startPosition + Vector3.down * distance * r / 2f;
	}

	private void OnCompleteDown()
	{
		ChangeState(StateType.Up);
	}	
	
	private void OnUpdateUp(float r)
	{
		// The same remap takes Up from -distance/2 back to +distance/2.
		r = 2f * (r - 0.5f);
		transform.position = startPosition + Vector3.up * distance * r / 2f;
	}

	private void OnCompleteUp()
	{
		ChangeState(StateType.Down);
	}
}
