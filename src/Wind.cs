/*
 * Shows a wind zone with particles instead of its sprite, colouring them by whether the zone
 * points up or down and setting speed and lifetime so they cross the zone's height.
 */
using UnityEngine;

public class Wind : Gimmick
{
	public ParticleSystem particle;
	public Color upColor;
	public Color downColor;
	GameObject particleObject;

	protected override void Start ()
	{
		base.Start ();
		particleObject = particle.gameObject;
		var sr = GetComponent<SpriteRenderer> ();
		if (sr != null) {
			sr.enabled = false;
		}

		// Mathf.Sin takes radians, so eulerAngles.z is converted from degrees.
		if (Mathf.Sin (transform.eulerAngles.z * Mathf.Deg2Rad) < 0) {
			particle.startColor = downColor;
		} else {
			particle.startColor = upColor;
		}
		particleObject.SetActive (false);
		AreaEffector2D area = GetComponent<AreaEffector2D> ();
		if (area != null) {
			// With forceMagnitude 10 the speed is 5, and a y scale of 5 then gives a lifetime of
			// 1.
			particle.startSpeed = 5 * area.forceMagnitude / 10;
		}
		particle.startLifetime = transform.localScale.y / particle.startSpeed;
		particleObject.SetActive (true);
	}
}
