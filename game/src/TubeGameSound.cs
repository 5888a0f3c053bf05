/*
 * Plays the race music from the controller's state: the soundtrack starts once when racing begins.
 * At the finish the soundtrack is stopped and the end track starts once. The flags keep `Play`
 * from restarting on later frames.
 */
using UnityEngine;

public class TubeGameSound : MonoBehaviour {

	private TubeRaceGameController game;
	
	public AudioSource soundTrack;
	public AudioSource endTrack;
	public AudioSource vicTrack;
	
	public AudioClip lap;
	
	private bool trackStarted;
	private bool countDownStarted;
	private bool endTrackStarted;
	
	// Use this for initialization
	void Start () {
		game = TubeRaceGameController.instance;
	}
	
	// Update is called once per frame
	void Update () {
		switch( game.state ) {
			case TubeRaceGameState.PRE_RACE :
			
			break;
			
			case TubeRaceGameState.RACE :
			
			if (!trackStarted) {
				
				trackStarted = true;
				soundTrack.Play();
				
			}
			
			break;
			
			case TubeRaceGameState.END_RACE :
			
			// The stop runs every frame while the state is `END_RACE`. Only the end track is
			// guarded by its flag.
			soundTrack.Stop();
				
			if (!endTrackStarted) {
				endTrackStarted = true;
				endTrack.Play();
			}
			
			break;
		}
	}
	
	public void Lap() {
		audio.PlayOneShot( lap );
	}
}
