/*
 * Plays the quiz's music and effects through three AudioSources. Short effects go as one-shots on
 * audioSfx, the title and new-question sting play on audioBg, and the looping beds play on
 * audiobgLoop. Awake stores the component in the static Instance that other scripts call. Once a
 * new question's sting finishes, the waiting loop starts, unless Play_GeneralBg first cancels that
 * wait and switches to the result loop.
 */
using UnityEngine;
using System.Collections;

public class SoundController : MonoBehaviour {

	public static SoundController Instance;
	public AudioSource audioBg , audioSfx ,audiobgLoop;
	public AudioClip clip_title, Clip_TikButton, Clip_Button, clip_AnswerChoose,Clip_Newquestion, clip_LoopWaitingforAnswerwave, clip_LoopResultpopupwave;

		// Use this for initialization
		 public void Awake ()
		{
			Instance = this;
		}

	public void Start ()
	{
	
	}

	public void play_KBCtitle ()
	{
		audioBg.PlayOneShot (clip_title, 0.4f);
	}
	public void play_ButtonTik ()
	{
		audioSfx.PlayOneShot (Clip_TikButton);
	}
	public void play_ButtonClick ()
	{
		audioSfx.PlayOneShot (Clip_Button);
	}
	public void play_ClickAnswerChoose ()
	{
		audioSfx.PlayOneShot (clip_AnswerChoose);
	}
	public void play_NewQuestion ()
	{
		audioBg.clip = Clip_Newquestion;
		audioBg.Play ();
		// Started by name so that Play_GeneralBg can stop it with the same string.
		StartCoroutine ("WaitAnswerDisplayed");
	}
	IEnumerator WaitAnswerDisplayed ()
	{
		// Checks every 0.2 s instead of every frame until the sting ends.
		while (audioBg.isPlaying) {
			yield return new WaitForSeconds (0.2f);
		}
		audiobgLoop.clip = clip_LoopWaitingforAnswerwave;	
		audiobgLoop.Play ();
	}

	public void Play_GeneralBg ()
	{
		StopCoroutine ("WaitAnswerDisplayed");
		audiobgLoop.clip = clip_LoopResultpopupwave;	
		audiobgLoop.Play ();
	}
}
