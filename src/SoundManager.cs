/*
 * Plays one-shot sounds from Resources/Sound through the AudioSource on the same object, caching
 * each clip by path after its first load. A path that loads nothing is not cached and plays
 * nothing.
 */
using UnityEngine ;
using System.Collections ;

public class SoundManager : MonoBehaviour
{
	public static SoundManager Instance;
	
	private AudioSource mAudioSource;
	
	private Hashtable mSoundPool = new Hashtable ();
	
	public void Awake ()
	{
		mAudioSource = GetComponent<AudioSource> ();
		Instance = this;
	}
	
	public void PlaySound (string path)
	{
		if (mSoundPool.ContainsKey (path)) {
			AudioClip clip = (AudioClip)mSoundPool [path];
			mAudioSource.PlayOneShot (clip);
		} else {
			AudioClip clip = Resources.Load ("Sound/" + path, typeof(AudioClip)) as AudioClip;
			if (clip != null) {
				mSoundPool.Add (path, clip);
				mAudioSource.PlayOneShot (clip);
			}
		}
	}
}
