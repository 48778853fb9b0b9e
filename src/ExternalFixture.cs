/*
 * Anchors gimmicks to a destructible surface found up the hierarchy. Fixtures that share an
 * ownerId sit together in a static registry; when the last one of a group is removed, every
 * gimmick registered on that fixture is unpinned and disabled. Destructible events only set a
 * dirty flag; the next Update then samples the surface alpha under the fixture and destroys it
 * when the alpha falls below Threshold.
 */
#pragma warning disable 618
using UnityEngine;
using System.Collections.Generic;

public class ExternalFixture : MonoBehaviour
{
	/// <summary>
	/// Shared by all instances and kept until Clear is called.
	/// </summary>
	private static Dictionary<int, List<ExternalFixture>> fixtures = new Dictionary<int, List<ExternalFixture>>();
	public static void Clear()
	{
		fixtures.Clear();
	}

	[SerializeField]
	public List<Gimmick> fixGimmick;

	/// <summary>
	/// Zero means no shared owner: Start substitutes the instance ID, making a group of one. Equal
	/// nonzero ids put several fixtures in one group.
	/// </summary>
	[SerializeField] private int ownerId;
	private bool dirty;

	private D2D_Destructible destructible;

	[D2D_RangeAttribute(0.01f, 1f)] public float Threshold = 0.5f;

	protected virtual void OnDestructibleSplit(D2D_SplitData splitData)
	{
		dirty = true;
	}
	
	protected virtual void OnAlphaTexReplaced()
	{
		dirty = true;
	}

	protected virtual void OnAlphaTexModified()
	{
		dirty = true;
	}
	
	private void Awake()
	{
		if(fixGimmick == null)
		{
			fixGimmick = new List<Gimmick>();
		}
	}

	private void Start()
	{
		destructible = D2D_Helper.GetComponentUpwards<D2D_Destructible>(transform);
		if (destructible == null)
		{
			// Without a destructible the fixture removes itself and is never registered.
			DestroyFixture();
			return;
		}

		if (ownerId == 0)
		{
			ownerId = gameObject.GetInstanceID();
		}

		if (!fixtures.ContainsKey(ownerId))
		{
			fixtures[ownerId] = new List<ExternalFixture>();
		}
		fixtures[ownerId].Add(this);
	}

	private void OnDestroy()
	{
		Remove();
	}

	public void Remove()
	{
		if (fixtures.ContainsKey(ownerId))
		{
			if (fixtures[ownerId].Contains(this))
			{
				fixtures[ownerId].Remove(this);
			}

			// An empty list here means the last fixture of the group has just gone.
			if (fixtures[ownerId].Count == 0)
			{
				foreach (Gimmick gimm in fixGimmick)
				{
					if (gimm != null)
					{
						gimm.Unpin();
						gimm.Disable();
					}
				}
			}
		}
	}

	public void Register(Gimmick gimmick)
	{
		fixGimmick.Add(gimmick);
	}
	
	public void DestroyFixture()
	{
		Destroy(gameObject);
		Destroy(this);
	}
	
	private void Update()
	{
		if(dirty)
		{
			dirty = false;
			destructible = D2D_Helper.GetComponentUpwards<D2D_Destructible>(transform);
			if (destructible != null)
			{
				// The alpha under the anchor point is read after the surface changed; below
				// Threshold (a fraction of full alpha) the surface is treated as gone and the fixture is destroyed.
				byte a = destructible.GetAlpha(transform.TransformPoint(Vector3.zero));
				// Example: alpha 100 gives about 0.39, below the default Threshold of 0.5, so the
				// fixture is destroyed.
				if (a / 255f < Threshold)
				{
					DestroyFixture();
				}
			}
		}
	}
}
