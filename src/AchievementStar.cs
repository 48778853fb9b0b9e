/*
 * Shows a star whose UI Image sprite follows isAchieved. Achieve doubles its scale, then OnStar
 * sets the achieved sprite and shrinks the star back.
 */
using UnityEngine;

public class AchievementStar : MonoBehaviour {
	
	public Sprite achievedStar;
	public Sprite notAchievedStar;

	bool achieved;
	// Use this for initialization

	void Start () 
	{
		achieved = false;
	}
	
	// Update is called once per frame
	void Update () 
	{;
	}

	public bool isAchieved
	{
		get { return achieved; }
		set 
		{
			achieved = value;
			if (achieved) 
			{
				this.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = achievedStar;
			}
			else 
			{
				this.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = notAchievedStar;
			}
		}
	}

	public void Achieve()
	{
		// iTween sends the oncomplete message to this same object, so OnStar runs once the 0.5 s
		// growth ends.
		iTween.ScaleTo (this.gameObject, iTween.Hash ("x", 2.0f, "y", 2.0f, "time", 0.5f, "easeType", "easeOutExpo", "oncomplete", "OnStar"));
	}

	public void OnStar()
	{
		isAchieved = true;
		iTween.ScaleTo (this.gameObject, iTween.Hash("x", 1.0f, "y", 1.0f, "time", 0.5f, "easeType", "easeOutExpo"));
	}
}
