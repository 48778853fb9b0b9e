/*
 * Keeps one bullet loaded by cloning a template Bullet: OnCreate defers the first Load, a landed
 * bullet calls Load again, and a tasted bullet disables the launcher so loading stops.
 */
using UnityEngine;

public class Launcher : Gimmick
{
	public GameObject bullet;
	public SweetTrigger bulletTrigger;

	private GameObject loaded;

	// Use this for initialization
	protected override void Start()
	{
		base.Start();
	}
	
	protected override void OnCreate()
	{
		base.OnCreate();

		Taste.DelayCall(Load);
	}

	public void Load()
	{
		if (IsEnabled)
		{
			// The template stays hidden; only the clone is shown.
			bullet.SetActive(false);
			
			loaded = bullet.GetComponent<Bullet>().Clone();
			loaded.SetActive(true);
			
			Bullet gimmick = loaded.GetComponent<Bullet>();
			gimmick.SetLauncher(this);
		}
	}

	protected override void ActiveUpdate()
	{
	}
}
