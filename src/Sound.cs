/*
 * Plays background music and UI sounds through a static instance that Awake sets. One random music
 * object is kept alive, and when its track ends it is replaced. The stop flag blocks both playing
 * and the automatic restart.
 */
using UnityEngine;

public class Sound : MonoBehaviour {

	public static Sound instance;

	AudioSource _audio; 
	public AudioSource button;
	public AudioSource swap_2;
	public AudioSource swap_3;

	GameObject music;

	bool stop;

	void Awake () {

		instance = this;
	}

	void Start () {
	
	}

	public void MusicPlay (){

		if (music == null && !stop) {
			// Random.Range with ints excludes the upper bound, so this loads one of Music/Sound_0
			// to Music/Sound_3.
			music = Instantiate (Resources.Load ("Music/Sound_" + Random.Range (0, 4))) as GameObject;
			_audio = music.GetComponent<AudioSource> ();
			_audio.mute = PlayerSave.GetInt ("Music") != 0;
		}
	}

	public void MusicStop (bool _stop){

		stop = _stop;
		if (music != null) {
			Destroy (music);
			music = null;
		}
	}

	public void MusicPause (bool _pause){

		if (music != null) {
			// Unpausing still leaves the music muted when the saved Music setting is non-zero.
			_audio.mute = _pause || PlayerSave.GetInt ("Music") != 0;
		}
	}

	void  Update () {
	
		// When a track finishes, MusicStop(false) destroys it and clears stop, and MusicPlay then
		// loads a new random track.
		if (!stop && _audio != null) {
			if (!_audio.isPlaying) {
				MusicStop(false);
				MusicPlay();
				print("Music is playsng ");
			}
		}
	}

	public static void ButtonPlay(){
		instance.button.Play ();
	}

	public void Play(AudioSource _audio){
		_audio.Play ();
	}
}
