/*
 * Restarts the animator's current state from its beginning one second after Reset disables the
 * animator.
 */
using UnityEngine;


public class Tutorial4 : MonoBehaviour {
	public Animator anim;

	public void Reset()
	{
		anim.enabled = false;
		Taste.DelayCall (() => {
			anim.enabled = true;
			anim.Play(anim.GetCurrentAnimatorStateInfo (0).fullPathHash, 0, 0);
		}, 1f);
	}
}
