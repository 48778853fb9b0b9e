/*
 * Drives a state machine of timed tweens for a gimmick: subclasses register each state's period,
 * update callback, optional completion callback and easing type, then call ChangeState to start
 * one. On each ActiveUpdate while a state runs, elapsed time grows by the fixed timestep, the raw
 * ratio elapsed/period is eased by CalcRatio and passed to the update callback, and once the
 * period is reached the state is stopped before its completion callback runs, so that callback can
 * start the next state. Clones copy the running state and its elapsed time from the original.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TweenGimmick<StateType> : Gimmick where StateType : struct
{
	bool isStateEnabled;
	float currentTime;
	StateType state = default(StateType);
	public StateType State{
		get{ return state; }
	}

	/// <summary>
	/// Each state can be registered only once; Dictionary.Add throws on a duplicate key.
	/// </summary>
	Dictionary<StateType, StateInfo> states = new Dictionary<StateType, StateInfo>();

	protected void RegisterState(StateType state, float period, Action<float> onStateUpdate, TweenType type)
	{
		RegisterState (state, period, onStateUpdate, null, type);
	}
	protected void RegisterState(StateType state, float period, Action<float> onStateUpdate, Action onStateComplete, TweenType type)
	{
		states.Add (state, new StateInfo(){
			statePeriod = period,
			onStateUpdate = onStateUpdate,
			onStateComplete = onStateComplete,
			tweenType = type,
		});
	}

	protected override void Awake ()
	{
		base.Awake ();
		ResetState ();
	}

	protected void ResetState(){
		isStateEnabled = false;
		currentTime = 0;
	}

	/// <summary>
	/// Restarts timing from zero even when the same state is chosen again, which is how a
	/// completion callback loops a state.
	/// </summary>
	protected void ChangeState(StateType state){
		isStateEnabled = true;
		this.state = state;
		currentTime = 0;
	}

	protected override void OnClone(GameObject original)
	{
		base.OnClone (original);
		var originalScript = original.GetComponent<TweenGimmick<StateType>> ();
		if (originalScript != null) {
			isStateEnabled = originalScript.isStateEnabled;
			state = originalScript.state;
			currentTime = originalScript.currentTime;
		}
	}

	protected override void ActiveUpdate ()
	{
		base.ActiveUpdate ();
		if (isStateEnabled) {
			// Uses fixedDeltaTime, so timing assumes one ActiveUpdate per physics step. The raw
			// ratio is not clamped: with period 1 and timestep 0.3 the last update sees 1.2 before
			// completion. A state that was never registered throws KeyNotFoundException here.
			currentTime += Time.fixedDeltaTime;
			OnUpdate (state, currentTime / states [state].statePeriod);
	
			if (currentTime >= states [state].statePeriod) {
				OnComplete (state);
			}
		}
	}

	private void OnUpdate(StateType state, float ratio){
		if (states.ContainsKey (state)) {
			var stateInfo = states [state];
			var onStateUpdate = stateInfo.onStateUpdate;
			if (onStateUpdate != null) {
				onStateUpdate (CalcRatio(stateInfo.tweenType, ratio));
			}
		}
	}

	private void OnComplete(StateType state){
		// Resetting first lets a ChangeState made inside the callback take effect instead of being
		// cleared afterwards.
		ResetState ();
		if (states.ContainsKey (state)) {
			var onStateComplete = states [state].onStateComplete;
			if (onStateComplete != null) {
				onStateComplete ();
			}
		}
	}


	/// <summary>
	/// Maps a linear ratio onto an eased one; each Out variant mirrors its In curve and each InOut
	/// joins two half-size copies. At 0.5, EaseInQuad gives 0.25 and EaseOutQuad gives 1 - 0.5*0.5
	/// = 0.75.
	/// </summary>
	static float CalcRatio(TweenType type, float r){
		switch (type) {
		case TweenType.Linear:
			return r;
		case TweenType.EaseInQuad:
			return r * r;
		case TweenType.EaseOutQuad:
			return CalcRatioOut (TweenType.EaseInQuad, r);
		case TweenType.EaseInOutQuad:
			return CalcRatioInOut (TweenType.EaseInQuad, r);

		case TweenType.EaseInCubic:
			return r * r * r;
		case TweenType.EaseOutCubic:
			return CalcRatioOut (TweenType.EaseInCubic, r);
		case TweenType.EaseInOutCubic:
			return CalcRatioInOut (TweenType.EaseInCubic, r);

		case TweenType.EaseInQuart:
			return r * r * r * r;
		case TweenType.EaseOutQuart:
			return CalcRatioOut (TweenType.EaseInQuart, r);
		case TweenType.EaseInOutQuart:
			return CalcRatioInOut (TweenType.EaseInQuart, r);

		case TweenType.EaseInQuint:
			return r * r * r * r * r;
		case TweenType.EaseOutQuint:
			return CalcRatioOut (TweenType.EaseInQuint, r);
		case TweenType.EaseInOutQuint:
			return CalcRatioInOut (TweenType.EaseInQuint, r);

		case TweenType.EaseInSine:
			return -Mathf.Cos(r * Mathf.PI * 0.5f) + 1;
		case TweenType.EaseOutSine:
			return CalcRatioOut (TweenType.EaseInSine, r);
		case TweenType.EaseInOutSine:
			return CalcRatioInOut (TweenType.EaseInSine, r);

		case TweenType.EaseInExpo:
			return Mathf.Pow(2, 10 * (r - 1));
		case TweenType.EaseOutExpo:
			return CalcRatioOut (TweenType.EaseInExpo, r);
		case TweenType.EaseInOutExpo:
			return CalcRatioInOut (TweenType.EaseInExpo, r);

		case TweenType.EaseInCirc:
			return -Mathf.Sqrt(1.0f - r * r) + 1;
		case TweenType.EaseOutCirc:
			return CalcRatioOut (TweenType.EaseInCirc, r);
		case TweenType.EaseInOutCirc:
			return CalcRatioInOut (TweenType.EaseInCirc, r);

		case TweenType.EaseInBack:
			// This overshoot constant dips the curve below zero before it rises, and at r = 1 the
			// result is exactly 1.
			float s = 1.70158f;
			return r * r * ((s + 1) * r - s);
		case TweenType.EaseOutBack:
			return CalcRatioOut (TweenType.EaseInBack, r);
		case TweenType.EaseInOutBack:
			return CalcRatioInOut (TweenType.EaseInBack, r);

		case TweenType.EaseOutBounce:
			if( r < (1 / 2.75f) ) {
				return 7.5625f * r * r;
			} else if(r < (2/2.75f) ) {
				r -= 1.5f / 2.75f;
				return 7.5625f * r * r + 0.75f;
			} else if(r < (2.5f/2.75f) ) {
				r -= 2.25f / 2.75f;
				return 7.5625f*r * r + 0.9375f;
			} else {
				r -= (2.625f/2.75f);
				return 7.5625f*r * r + 0.984375f;
			}
		case TweenType.EaseInBounce:
			return CalcRatioOut (TweenType.EaseOutBounce, r);
		case TweenType.EaseInOutBounce:
			return CalcRatioInOut (TweenType.EaseInBounce, r);
		// Both waves return values from -1 to 1 rather than 0 to 1, in the same phase: at r = 0,
		// 0.25, 0.5 and 0.75 each gives 0, 1, 0 and -1.
		case TweenType.SineWave:
			return Mathf.Sin(2 * Mathf.PI * r);
		case TweenType.TriangularWave:
			float r2 = -2 * (r - 0.5f);
			float abs = Mathf.Abs (r2);
			return 2 * Mathf.Min (abs, 1 - abs) * Mathf.Sign(r2);
		default:
			return r;
		}
	}

	static float CalcRatioOut(TweenType typeIn, float r){
		return 1 - CalcRatio (typeIn, 1 - r);
	}
	/// <summary>
	/// With EaseInQuad, r = 0.25 gives CalcRatio(0.5)/2 = 0.125, and r = 0.75 gives 1 - 0.125 =
	/// 0.875.
	/// </summary>
	static float CalcRatioInOut(TweenType typeIn, float r){
		if (r < 0.5f) {
			return CalcRatio (typeIn, 2 * r) / 2;
		} else {
			return 1 - CalcRatio (typeIn, -2 * r + 2) / 2;
		}
	}

	/// <summary>
	/// Per-state settings stored in the states dictionary.
	/// </summary>
	class StateInfo
	{
		public float statePeriod;
		public Action<float> onStateUpdate;
		public Action onStateComplete;
		public TweenType tweenType;
	}
}
