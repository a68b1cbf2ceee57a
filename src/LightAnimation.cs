/*
 * Plays the Animator state named ClipName when AnimateQuestionLight is called.
 */
using UnityEngine;

public class LightAnimation : MonoBehaviour {

	public string ClipName;
	public Animator LightAnimator;
	public void AnimateQuestionLight ()
	{
		LightAnimator.Play (ClipName);
	}

}
