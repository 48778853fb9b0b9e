/*
 * Moves the object back and forth along a line of length distance, at angle direction plus the
 * object's z rotation, one TriangularWave cycle per period, optionally spinning.
 */
using UnityEngine;

public class LineMove : SingleTweenGimmick
{
	public float period;
	public float distance;
	public float direction;
	public bool rotate = true;
	public float angularVelocity = 360f;

	private Vector3 startPosition;
	private Vector3 dist;

	protected override void Awake()
	{
		base.Awake();
		
		RegisterState(period, TweenType.TriangularWave);		
	}

	protected override void Start()
	{
		base.Start();
	}
	
	protected override void OnCreate()
	{
		base.OnCreate();

		float angleZ = transform.eulerAngles.z;
		startPosition = transform.position;
		// Example: direction 90, z rotation 0 and distance 4 give dist (0,4,0), so the object
		// travels up to 4 units above startPosition.
		dist = new Vector3(distance * Mathf.Cos((direction + angleZ) / 180 * Mathf.PI), distance * Mathf.Sin((direction + angleZ) / 180 * Mathf.PI), 0f);
	}
	
	protected override void OnClone(GameObject original)
	{
		base.OnClone(original);

		LineMove orig = original.GetComponent<LineMove>();
		// A clone's own transform has already moved, so its line is copied from the original.
		this.startPosition = orig.startPosition;
		this.dist = orig.dist;
	}

	protected override void OnUpdate(float ratio)
	{
		base.OnUpdate(ratio);
		
		transform.position = startPosition + dist * ratio;
		
		if (rotate)
		{
			transform.Rotate(0f, 0f, angularVelocity * Time.fixedDeltaTime);
		}
	}
}
