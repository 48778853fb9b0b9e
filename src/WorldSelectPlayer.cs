/*
 * Animates the world select character with iTween. At rest it wanders between random local points,
 * turning to face its direction of travel first. Play stops the wander, turns toward a target
 * object if needed, then moves onto it while shrinking to zero and calls the stored OnMove when
 * the shrink ends. Reset snaps it back to its home position and rotation, regrows it to the scale
 * saved in Start, runs the given callback and restarts the wander.
 */
using UnityEngine;
using System;

public class WorldSelectPlayer : MonoBehaviour {

    public float duration = 1;

    /// <summary>
    /// Saved in Start so Reset can regrow to it after Move shrinks the object to zero.
    /// </summary>
    private Vector3 Scale;
    /// <summary>
    /// True while the y rotation is 0, false while it is 180.
    /// </summary>
    private bool isLookRight;
    Action OnMove;


	// Use this for initialization
	void Start () {

        isLookRight = true;

        Scale = GetComponent<RectTransform>().localScale;

        StartRandomMove();
	
	}

    public void Play(GameObject go, Action onMove = null)
    {

        // Stops the wander tweens, whose completion would otherwise chain another StartRandomMove.
        iTween.Stop(gameObject);

        OnMove = onMove;

        if (isLookRight) {
            
            if (go.transform.position.x < transform.position.x) {

                isLookRight = false;


                // The half-second turn calls Move with go when it completes, so turning and moving
                // run in sequence.
                iTween.RotateTo(gameObject, iTween.Hash("y", 180.0f, "time", 0.5f, "oncomplete", "Move", "oncompleteparams", go));

            } else {

                Move(go);

            }

        } else {

            if (go.transform.position.x > transform.position.x){

                iTween.RotateTo(gameObject, iTween.Hash("y", 0.0f, "time", 0.5f, "oncomplete", "Move", "oncompleteparams", go));

                isLookRight = true;

            }
            else {

                Move(go);

            }

        }

    }

    public void Move(GameObject go)
    {

        iTween.MoveTo(gameObject, iTween.Hash("position", go.transform.position, "time", duration, "EaseType", "linear"));


        // Both tweens last duration seconds; only the scale tween's completion calls OnPlayMove,
        // so OnMove runs once the character has shrunk away.
        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0.0f,0.0f,0.0f), "time", duration, "EaseType", iTween.EaseType.easeInCubic, "oncomplete", "OnPlayMove", "oncompletetarget", gameObject));


    }


    public void OnPlayMove()
    {

        if (OnMove != null)
        {

            OnMove();


        }

    }

    public void Reset(Action onReset = null)
    {

        isLookRight = true;

        // Home spot is local (0, -60, 0), and the identity rotation matches isLookRight being
        // true.
        GetComponent<RectTransform>().localPosition = new Vector3(0, -60, 0);
        GetComponent<RectTransform>().localRotation = Quaternion.identity;

        // onReset travels through oncompleteparams to OnReset when the regrow ends.
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Scale, "time", 0.5f, "EaseType", "linear", "oncomplete", "OnReset", "oncompletetarget", gameObject, "oncompleteparams", onReset));


    }

    void OnReset(Action onReset)
    {


        if (onReset != null)
        {

            onReset();

        }

		// Wandering resumes after the callback runs.
		StartRandomMove();

    }

    public void StartRandomMove()
    {


        RectTransform rectTransform = transform as RectTransform;


        // The int overload of Random.Range excludes its maximum, so x and y fall in -80 to 79.
        Vector3 target = new Vector3(UnityEngine.Random.Range(-80, 80), UnityEngine.Random.Range(-80, 80), 0);

        if (isLookRight) {

			if (target.x < rectTransform.anchoredPosition.x) 
			{

                isLookRight = false;

                // A zero-time turn flips the facing at once and then starts RandomMove with the
                // target.
                iTween.RotateTo(gameObject, iTween.Hash("y", 180.0f, "time", 0.0f, "oncomplete", "RandomMove", "oncompleteparams", target));

            }
			else
			{

				RandomMove(target);

			}

        }
		else 
		{

			if (target.x > rectTransform.anchoredPosition.x)
			{

				isLookRight = true;

                iTween.RotateTo(gameObject, iTween.Hash("y", 0.0f, "time", 0.0f, "oncomplete", "RandomMove", "oncompleteparams", target));

            }
			else 
			{

				RandomMove(target);

			}

        }

    }

    public void RandomMove(Vector3 target)
    {

        // Speed fixes the pace rather than the time, e.g. a 100-unit trip takes 4 seconds;
        // completion calls StartRandomMove again, so wandering loops until the tweens are stopped.
        iTween.MoveTo(gameObject, iTween.Hash("position", target, "islocal", true, "speed", 25.0f, "EaseType", "linear", "oncomplete", "StartRandomMove"));

    }
}
