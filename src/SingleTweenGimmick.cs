/*
 * Runs a single tween state keyed 0 that starts on creation and restarts when complete, so
 * OnUpdate sees a repeating cycle of ratios.
 */
using UnityEngine;

public class SingleTweenGimmick : TweenGimmick<int>
{
	protected override void Awake ()
	{
		base.Awake ();
	}

	protected virtual void RegisterState(float period, TweenType tweenType)
	{
		RegisterState (0, period, OnUpdate, OnComplete, tweenType);
	}

	protected override void OnCreate ()
	{
		base.OnCreate ();
		ChangeState (0);
	}

	protected virtual void OnUpdate(float ratio){
	}

	protected virtual void OnComplete(){
		ChangeState (0);
	}
}
