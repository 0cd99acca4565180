/*
 * Plays a random clip from mBgSounds and, checking every half second, picks another random clip
 * once playback stops; mBgSounds needs at least one clip.
 */
using UnityEngine;

public class BgSound : MonoBehaviour {

	public AudioClip[] mBgSounds;
	private AudioSource mAudioSource;

	private float time;

	void  Awake (){
		mAudioSource = GetComponent<AudioSource>();
		PlayBgMusic();
	}

	void Update ()
	{
		time += Time.deltaTime;
		if (time > 0.5f) {
			time = 0;
			if(!mAudioSource.isPlaying) {
				PlayBgMusic();
			}
		}
	}

	private void PlayBgMusic () {	
		// The integer overload of Random.Range excludes its maximum, so the index always lands in
		// 0 to Length - 1.
		mAudioSource.clip = mBgSounds[Random.Range(0, mBgSounds.Length)];
		mAudioSource.Play();
	}
}
