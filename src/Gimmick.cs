/*
 * Base behaviour for level gimmicks. Each frame the gimmick switches on or off by the player's
 * horizontal distance, while a gimmick with a trigger activates only when its trigger fires and
 * proximity just toggles its colliders. Gimmicks sharing a groupTag switch together through a
 * static group. FixedUpdate runs ActiveUpdate only while active and still pinned; losing fixtures
 * unpins and permanently disables it. Start calls OnCreate or OnClone once (never for cloneBase
 * templates), and Break stamps the destructible sprite and sets up the split pieces.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gimmick : MonoBehaviour
{
	/// <summary>
	/// Tracks the leftmost and rightmost members; only those edge members, or a member with a
	/// trigger, can switch the whole group.
	/// </summary>
	private class GimmickGroup
	{
		public Gimmick left;
		public Gimmick right;
		public List<Gimmick> gimmicks = new List<Gimmick>();

		public void AddGimmick(Gimmick gimmick)
		{
			Vector3 pos = gimmick.transform.position;
			// Ties keep the member added first.
			if (left == null || pos.x < left.transform.position.x)
			{
				left = gimmick;
			}
			if (right == null || pos.x > right.transform.position.x)
			{
				right = gimmick;
			}
			gimmicks.Add(gimmick);
		}

		public void Activate(Gimmick sender)
		{
			// Destroyed members compare equal to null under Unity's overloaded ==, so they are
			// pruned before iterating.
			gimmicks.RemoveAll(g => g == null);
			if (sender == left || sender == right || sender.IsTriggerAction())
			{
				foreach (Gimmick gimmick in gimmicks)
				{
					gimmick.InternalActivate();
				}
			}
		}
		
		public void InActivate(Gimmick sender)
		{
			gimmicks.RemoveAll(g => g == null);
			// The left edge turns the group off only when the player is more than 20 units left of
			// it, the right edge only when the player is more than 16 units right of it.
			if ((sender == left && sender.IsPlayerLeftOutside()) || (sender == right && sender.IsPlayerRightOutside()))
			{
				foreach (Gimmick gimmick in gimmicks)
				{
					gimmick.InternalInActivate();
				}
			}
		}
	}

	private static Dictionary<string, GimmickGroup> gimmickGroups = new Dictionary<string, GimmickGroup>();
	/// <summary>
	/// Scratch list for Break: seeded with the broken object and appended to by
	/// OnDestructibleSplit, then cleared.
	/// </summary>
	private static List<GameObject> brokenObjects = new List<GameObject>();
	
	public static void Reset()
	{
		gimmickGroups.Clear();
	}
	
	private static GimmickGroup RegisterGimmickGroup(string tag, Gimmick gimmick)
	{
		GimmickGroup group = null;
		if (!gimmickGroups.ContainsKey(tag))
		{
			GimmickGroup newGroup = new GimmickGroup();
			gimmickGroups[tag] = newGroup;

			group = newGroup;
		}
		else
		{
			group = gimmickGroups[tag];
		}

		group.AddGimmick(gimmick);

		return group;
	}

	public SweetType sweetType;
	public SweetTrigger trigger;
	private GimmickGroup group;
	public AudioClip activateSound;
	public bool cloneBase;
	public ExternalFixture externalFixture;
	public Color particleColor = Color.white;
	public bool isBreakable = true;
	public PinMode pinMode = PinMode.LeastOne;
	/// <summary>
	/// Empty means the gimmick is not in a group.
	/// </summary>
	public string groupTag = string.Empty;
	/// <summary>
	/// Number of D2D_Fixture children recorded at creation; PinMode.All compares the live count
	/// against it.
	/// </summary>
	private int fixtureCount;
	/// <summary>
	/// Set by Disable and cleared only in OnCreate; while set, IsActive stays false and triggers
	/// are ignored.
	/// </summary>
	private bool isSplit;
	private bool isActivated;
	private bool isKinematic;
	private bool isClone;
	private GameObject original;
	private bool isBroken;
	/// <summary>
	/// Mirrors the collider state so Enable/DisableSpriteCollider act only on a real change.
	/// </summary>
	private bool isEnabledSpriteCollider = true;

	public int FixtureCount
	{
		get { return fixtureCount; }
	}

	protected Rigidbody2D Rig2D { get; private set; }

	public bool IsActivated
	{
		get { return isActivated; }
	}

	public bool IsEnabled
	{
		get { return (!isSplit); }
	}

	public bool IsActive
	{
		get { return (isActivated && (!isSplit)); }
	}
	
	public delegate void BreakCallback(List<GameObject> objects);

	protected virtual void Awake()
	{
		Rig2D = transform.GetComponent<Rigidbody2D>();
	}
	
	// Use this for initialization
	protected virtual void Start()
	{
		if(trigger != null)
		{
			trigger.RegisterSweet(OnSweetTrigger);
		}

		if (externalFixture != null)
		{
			externalFixture.Register(this);
		}

		if (groupTag != string.Empty)
		{
			group = RegisterGimmickGroup(groupTag, this);
		}

		// Clones keep the state copied in CopySettings; originals start inactive, remember their
		// kinematic flag and hide their colliders.
		if (!IsClone)
		{
			isActivated = false;

			isEnabledSpriteCollider = true;
			isBroken = false;
			if(Rig2D != null)
			{
				isKinematic = Rig2D.isKinematic;
			}
			DisableSpriteCollider();
		}

		if (!cloneBase)
		{
			if (!IsClone)
			{
				OnCreate();
			}
			else
			{
				OnClone(original);
			}
		}
		else
		{
			// Templates stay inactive and are only used as clone sources.
			gameObject.SetActive(false);
		}
	}

	private void OnDestroy()
	{
		if (trigger != null) 
		{
			trigger.UnregisterSweet(OnSweetTrigger);
		}
	}
	
	private bool IsTriggerAction()
	{
		return (trigger != null);
	}

	private bool IsPlayerRightOutside()
	{
		Transform player = PlayerController.Current.transform;
		if (player != null)
		{
			float x = transform.position.x - player.position.x;
			return x < -16f;
		}
		return false;
	}

	private bool IsPlayerLeftOutside()
	{
		Transform player = PlayerController.Current.transform;
		if (player != null)
		{
			float x = transform.position.x - player.position.x;
			return x > 20f;
		}
		return false;
	}
	
	/// <summary>
	/// Inside means the gimmick lies between 16 units left and 20 units right of the player; e.g.
	/// gimmick at x 30 with the player at 12 gives 18, inside, while the player at 5 gives 25,
	/// outside. With no player transform it counts as inside.
	/// </summary>
	private bool IsPlayerInside()
	{
		Transform player = PlayerController.Current.transform;
		if (player != null)
		{
			float x = transform.position.x - player.position.x;
			return x < 20f && x > -16f;
		}
		return true;
	}
	
	// Update is called once per frame
	protected void Update()
	{
		// Anything more than 50 units above or below the origin is deactivated and destroyed.
		if(Mathf.Abs(transform.position.y) > 50f)
		{
			OnInActivate();
			Destroy(gameObject);
		}
		
		CheckPositionActivation();
	}

	private void CheckPositionActivation()
	{
		if (!cloneBase)
		{
			if (IsPlayerInside())
			{
				// Gimmicks without a trigger simply follow proximity; triggered ones only get
				// their colliders back when the player is near.
				if (!IsTriggerAction())
				{
					if (!isActivated)
					{
						Activate();
					}
				}
				else
				{
					EnableSpriteCollider();
				}
			}
			else
			{
				if (!IsTriggerAction())
				{
					if (isActivated)
					{
						InActivate();
					}
				}
				else if(!isActivated)
				{
					// Trigger型のギミックは傍目にギミック機能が動き出していることが分からないので
					DisableSpriteCollider();
				}
			}
		}
	}

	protected void FixedUpdate()
	{
		// CheckPin may unpin and disable the gimmick as a side effect, which also stops
		// ActiveUpdate.
		if (IsActive && CheckPin())
		{
			ActiveUpdate();
		}
	}

	private void OnSweetTrigger()
	{
		if (!isSplit)
		{
			Activate();
		}
	}
	
	private void EnableSpriteCollider()
	{
		if (!isEnabledSpriteCollider && !cloneBase)
		{
			isEnabledSpriteCollider = true;
			if(Rig2D != null)
			{
				// Restores the kinematic flag saved when the colliders were disabled.
				Rig2D.isKinematic = isKinematic;
			}
			D2D_DetachableSprite detachableSprite = GetComponent<D2D_DetachableSprite>();
			if (detachableSprite != null)
			{
				detachableSprite.enabled = true;
			}
			else
			{
				D2D_SpriteCollider[] colliders = GetComponents<D2D_SpriteCollider>();
				foreach(D2D_SpriteCollider col in colliders)
				{
					col.enabled = true;
				}
			}
		}
	}
	
	private void DisableSpriteCollider()
	{
		if (isEnabledSpriteCollider && !cloneBase)
		{
			isEnabledSpriteCollider = false;
			if(Rig2D != null)
			{
				// The current flag is saved before being forced to kinematic below, so enabling
				// can restore it.
				isKinematic = Rig2D.isKinematic;
			}
			D2D_DetachableSprite detachableSprite = GetComponent<D2D_DetachableSprite>();
			if (detachableSprite != null)
			{
				detachableSprite.enabled = false;
			}
			D2D_SpriteCollider[] colliders = GetComponents<D2D_SpriteCollider>();
			foreach (D2D_SpriteCollider col in colliders)
			{
				col.enabled = false;
			}

			if(Rig2D != null)
			{
				Rig2D.isKinematic = true;
			}
		}
	}

	public void Activate()
	{
		if (group != null)
		{
			group.Activate(this);
		}
		else
		{
			InternalActivate();
		}
	}
	
	private void InternalActivate()
	{
		// Sound, OnActivate and colliders fire only on the inactive-to-active edge; repeated calls
		// do nothing, and a split gimmick never turns active.
		bool wasActive = IsActive;
		isActivated = true;
		if (!wasActive && IsActive)
		{
			if (activateSound != null)
			{
				TasteSound.PlaySE(activateSound);
			}
			OnActivate();
			EnableSpriteCollider();
		}
	}
	
	public void InActivate()
	{
		if (group != null)
		{
			group.InActivate(this);
		}
		else
		{
			InternalInActivate();
		}
	}

	private void InternalInActivate()
	{
		bool wasActive = IsActive;
		isActivated = false;
		if (wasActive && !IsActive)
		{
			DisableSpriteCollider();
			OnInActivate();
		}
	}
	
	protected virtual void OnCreate()
	{
		isSplit = false;
		InActivate();
		fixtureCount = CountFixtures();
	}
	
	protected virtual void OnClone(GameObject original)
	{
		transform.position = original.transform.position;
	}

	protected virtual void OnActivate()
	{
	}

	protected virtual void OnInActivate()
	{
	}

	protected virtual void OnTaste()
	{
	}

	protected virtual void ActiveUpdate()
	{
	}

	public bool IsClone
	{
		get { return isClone; }
	}
	
	public GameObject Original
	{
		get { return original; }
	}

	public bool IsBroken
	{
		get { return isBroken; }
	}
	
	public GameObject Clone()
	{
		GameObject clone = Instantiate(gameObject, transform.position, transform.rotation) as GameObject;
		CopySettings(clone);
		
		return clone;
	}
	
	private void CopySettings(GameObject clone)
	{
		clone.transform.localScale = this.transform.localScale;

		Gimmick cloneGimmick = clone.GetComponent<Gimmick>();
		cloneGimmick.isClone = true;
		cloneGimmick.cloneBase = false;
		cloneGimmick.original = gameObject;
		// The clone inherits the source's activation, kinematic flag and recorded fixture count
		// rather than starting fresh.
		cloneGimmick.fixtureCount = this.FixtureCount;
		cloneGimmick.isActivated = isActivated;
		cloneGimmick.isKinematic = isKinematic;

		// The clone's colliders are copied in the source's state, so its flag matches them.
		cloneGimmick.isEnabledSpriteCollider = isEnabledSpriteCollider;
		// Re-evaluates this gimmick's own proximity state, not the clone's.
		CheckPositionActivation();
	}
	
	public void Break(Vector2 position, Vector2 size, Texture2D stampTex, BreakCallback onBreak = null)
	{
		brokenObjects.Clear();
		// The list starts with this object so it always gets OnTaste; pieces added during the
		// stamp get cloned settings.
		brokenObjects.Add(gameObject);
		
		if (isBreakable)
		{
			D2D_DestructibleSprite ds = GetComponent<D2D_DestructibleSprite>();
			if (ds != null)
			{
				ds.Stamp(position, size, 0f, stampTex);
			}
		}
		
		foreach (GameObject brokenObject in brokenObjects)
		{
			Gimmick brokenGimmick = brokenObject.GetComponent<Gimmick>();
			if (brokenObject != gameObject)
			{
				CopySettings(brokenObject);
			}
			else
			{
				brokenGimmick.OnTaste();
			}
		}

		if (onBreak != null)
		{
			// The callback gets a copy because the shared list is cleared right after.
			onBreak.Invoke(new List<GameObject>(brokenObjects));
		}

		brokenObjects.Clear();
	}

	private void OnDestructibleSplit(D2D_SplitData splitData)
	{
		isBroken = true;
		if(splitData.IsClone)
		{
			isClone = true;
		}
		brokenObjects.Add(gameObject);
	}

	private int CountFixtures()
	{
		D2D_Fixture[] fixs = transform.GetComponentsInChildren<D2D_Fixture>();
		return fixs.Length;
	}
	
	/// <summary>
	/// PinMode.None always counts as pinned; LeastOne needs any fixture child, All needs at least
	/// the recorded count. Example: 3 recorded, 2 left under All means unpinned, so the gimmick is
	/// unpinned and disabled. An inactive gimmick counts as pinned.
	/// </summary>
	private bool CheckPin()
	{
		bool pinned = true;
		if (pinMode != PinMode.None)
		{
			if (!isSplit && FixtureCount == 0)
			{
				fixtureCount = CountFixtures();
			}

			if (IsActive)
			{
				int count = 0;
				D2D_Fixture[] fixs = GetComponentsInChildren<D2D_Fixture>();
				foreach (D2D_Fixture fix in fixs)
				{
					// Destroyed fixtures still listed compare equal to null and are not counted.
					if (fix != null)
					{
						count++;
					}
				}
				if (pinMode == PinMode.LeastOne)
				{
					if (count == 0)
					{
						pinned = false;
					}
				}
				else if (pinMode == PinMode.All)
				{
					if (count < fixtureCount)
					{
						pinned = false;
					}
				}
			}
		}
		if (!pinned)
		{
			Unpin();
			Disable();
		}
		
		return pinned;
	}
	
	/// <summary>
	/// Frees every fixture, hands the body to physics and destroys external fixtures below this
	/// object.
	/// </summary>
	public void Unpin()
	{
		D2D_Fixture[] fixs = GetComponentsInChildren<D2D_Fixture>();
		foreach (D2D_Fixture fix in fixs)
		{
			fix.Pinned = false;
		}
		
		if (Rig2D != null)
		{
			Rig2D.isKinematic = false;
		}
		
		RemoveExternalFixture();
	}
	
	public void Disable()
	{
		bool wasActive = IsActive;
		// Permanent: nothing but OnCreate clears isSplit, so the gimmick can no longer activate.
		isSplit = true;
		if (wasActive && !IsActive)
		{
			OnInActivate();
		}
		
		RemoveExternalFixture();
	}
	
	private void RemoveExternalFixture()
	{
		ExternalFixture[] exts = GetComponentsInChildren<ExternalFixture>();
		foreach (ExternalFixture ext in exts)
		{
			ext.DestroyFixture();
		}
	}

	protected virtual void OnCollisionEnter2D(Collision2D col)
	{
		if (col.gameObject.tag == "Ground" && isBroken)
		{
			// Broken pieces that hit the ground while dynamic move, with all children, to the
			// Ghost layer and turn grey and translucent.
			if(Rig2D != null && !Rig2D.isKinematic)
			{
				gameObject.layer = LayerMask.NameToLayer("Ghost");
				foreach(Transform t in transform.GetComponentsInChildren<Transform>())
				{
					t.gameObject.layer = LayerMask.NameToLayer("Ghost");
				}
				
				SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
				spriteRenderer.color = new Color(0.85f, 0.85f, 0.85f, 0.7f);
			}
		}
	}
}
