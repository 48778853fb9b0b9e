/*
 * Plays a two-step burst. PreAction shrinks the object towards preActionSize of its start scale
 * over preTime; its completion hides the object's sprite, shows the bomb object and starts
 * Explosion, which grows the bomb over explodeTime. Explosion is registered without a completion
 * callback, so the sequence stops there. The bomb is hidden in Start until PreAction ends.
 */
using UnityEngine;

public class Explosion : TweenGimmick<Explosion.StateType>
{
	public enum StateType
	{
		PreAction, Explosion
	}

	public GameObject bomb;
	public float preTime = 0.1f;
	public float preActionSize = 0.6f;
	public float explodeTime = 0.4f;
	public float explodeSize = 1.4f;

	private Vector3 startScale;
	private Vector3 startBombScale;

	protected override void Awake()
	{
		base.Awake();
		
		RegisterState(StateType.PreAction, preTime, OnUpdatePreAction, OnCompletePreAction, TweenType.EaseOutBack);
		RegisterState(StateType.Explosion, explodeTime, OnUpdateExplosion, TweenType.EaseOutBack);
	}
	
	protected override void Start()
	{
		base.Start();

		startScale = transform.localScale;
		
		if (bomb != null)
		{
			startBombScale = bomb.transform.localScale;
			bomb.SetActive(false);
		}
	}

	protected override void OnCreate()
	{
		base.OnCreate();

		ChangeState(StateType.PreAction);
	}
	
	private void OnUpdatePreAction(float r)
	{
		// s runs from 1 down to preActionSize; with preActionSize 0.6 and r 0.5, s is 0.8 of the
		// start scale. z is left unscaled.
		float s = 1f - r * (1 - preActionSize);
		transform.localScale = new Vector3(startScale.x * s, startScale.y * s, startScale.z);
	}
	
	private void OnCompletePreAction()
	{
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		if (spriteRenderer != null)
		{
			spriteRenderer.enabled = false;
		}

		if (bomb != null)
		{
			bomb.SetActive(true);
		}
		ChangeState(StateType.Explosion);
	}
	
	private void OnUpdateExplosion(float r)
	{
		// The bomb grows from its authored scale towards a uniform explodeSize.
		if (bomb != null)
		{
			// Example: bomb start scale (0.5,0.5,1) and explodeSize 1.4 give d (0.9,0.9,0.4); at r
			// 0.5 the bomb is (0.95,0.95,1.2).
			Vector3 d = Vector3.one * explodeSize - startBombScale;
			bomb.transform.localScale = startBombScale + d * r;
		}
	}
}
