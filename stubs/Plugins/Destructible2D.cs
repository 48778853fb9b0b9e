// Stand-in for the destructible-sprite plug-in (D2D_*): stamps are kept as cleared rectangles, alpha is read
// from them, and fixtures release when the alpha under them is gone. No sprite is split.
using System.Collections.Generic;
using UnityEngine;

public class D2D_Destructible : MonoBehaviour
{
	protected readonly List<Bounds> stamps = new List<Bounds>();

	public byte GetAlpha(Vector3 worldPoint)
	{
		foreach (var s in stamps)
			if (Mathf.Abs(worldPoint.x - s.center.x) <= s.size.x / 2 && Mathf.Abs(worldPoint.y - s.center.y) <= s.size.y / 2)
				return 0;
		return 255;
	}
}

public class D2D_DestructibleSprite : D2D_Destructible
{
	public void Stamp(Vector2 position, Vector2 size, float angle, Texture2D stampTex)
	{
		stamps.Add(new Bounds(position, size));
		gameObject.BroadcastMessage("OnAlphaTexModified");
	}
}

public class D2D_Fixture : MonoBehaviour
{
	public bool Pinned = true;

	void OnAlphaTexModified()
	{
		var destructible = D2D_Helper.GetComponentUpwards<D2D_Destructible>(transform);
		if (destructible != null && destructible.GetAlpha(transform.position) == 0) Destroy(this);
	}
}

public class D2D_SpriteCollider : MonoBehaviour { }

public class D2D_DetachableSprite : MonoBehaviour { }

public class D2D_SplitData
{
	public bool IsClone;
}

public static class D2D_Helper
{
	public static T GetComponentUpwards<T>(Transform transform) where T : Component => transform.GetComponentInParent<T>();
}

public class D2D_RangeAttribute : PropertyAttribute
{
	public D2D_RangeAttribute(float min, float max) { }
}
