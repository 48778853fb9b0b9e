/*
 * Pulses the object's scale between peakScale1 and peakScale2, both taken as multipliers of the
 * scale read in Awake. The Expand and Shrink states each last half of period and hand over to each
 * other on completion, so the pulse loops without end. Awake snaps the object to peakScale1 so the
 * first Expand starts there.
 */
using UnityEngine;

public class Expansion : TweenGimmick<Expansion.StateType>
{
	public enum StateType
	{
		Expand, Shrink
	}
	
	public float period;
	public Vector2 peakScale1;
	public Vector2 peakScale2;

	private Vector3 scale;

	protected override void Awake()
	{
		base.Awake();

		RegisterState(StateType.Expand, period / 2, OnUpdateExpand, OnCompleteExpand, TweenType.EaseInOutSine);
		RegisterState(StateType.Shrink, period / 2, OnUpdateShrink, OnCompleteShrink, TweenType.EaseInOutSine);

		scale = transform.localScale;
		transform.localScale = new Vector3(peakScale1.x * scale.x, peakScale1.y * scale.y, 1f);
	}

	protected override void OnCreate()
	{
		base.OnCreate();

		ChangeState(StateType.Expand);
	}
	
	protected override void OnClone(GameObject original)
	{
		base.OnClone(original);

		Expansion orig = original.GetComponent<Expansion>();
		this.peakScale1 = orig.peakScale1;
		this.peakScale2 = orig.peakScale2;
		// A clone's own Awake reads the already tweened scale, so the base scale is copied from
		// the original instead.
		this.scale = orig.scale;
	}

	private void OnUpdateExpand(float ratio)
	{
		// Example: peakScale1 (1,1), peakScale2 (2,1), base scale (3,3), ratio 0.5 gives vec
		// (0.5,0) and localScale (4.5, 3, 1); z is always forced to 1.
		Vector3 vec = (Vector3)(peakScale2 - peakScale1) * ratio;
		transform.localScale = new Vector3((peakScale1.x + vec.x) * scale.x, (peakScale1.y + vec.y) * scale.y, 1f);
	}

	private void OnCompleteExpand()
	{
		ChangeState(StateType.Shrink);
	}

	private void OnUpdateShrink(float ratio)
	{
		Vector3 vec = (Vector3)(peakScale2 - peakScale1) * (1f - ratio);
		transform.localScale = new Vector3((peakScale1.x + vec.x) * scale.x, (peakScale1.y + vec.y) * scale.y, 1f);
	}

	private void OnCompleteShrink()
	{
		ChangeState(StateType.Expand);
	}
}
