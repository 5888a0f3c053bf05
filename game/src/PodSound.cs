/*
 * Plays the pod's audio. Once the game controller's state reaches RACE, the engine loop starts one
 * time with a start sound, and its pitch then follows the pod's speed ratio every frame. Other
 * methods play one-shot clips for wall hits, boosts and specials.
 */
using UnityEngine;

public class PodSound : MonoBehaviour {
    public AudioSource engine;
    public AudioClip hitElectricWallLong;
    public AudioClip hitElectricWallMedium;
    public AudioClip hitElectricWallShort;
    public AudioClip engineStartSound;
    public AudioClip boostSound;
    public AudioClip startSpecial;
    BasePod pod;
    TubeRaceGameController game;

    bool engineStarted = false;

    private void Start() {
        game = TubeRaceGameController.instance;
        pod = GetComponent<BasePod>();
    }
    
	private void Update () {
        // Only RACE is handled; in other states the engine is neither started nor re-pitched.
        switch (game.state) {
            case TubeRaceGameState.RACE:
            if (!engineStarted) {
                engine.Play();
                engineStarted = true;
                audio.PlayOneShot(engineStartSound);
            }
            Engine();
            break;
        }
	}

    private void Engine()  {
        // Example: speedRatio 0.5 gives pitch 1.4 and full speed gives 1.8.
        engine.pitch = 1 + pod.speedRatio * 0.8f;
    }

    public void HitElectricWall(float force)
    {
        AudioClip wallClip = hitElectricWallMedium;

        // Impact speed below 5 plays the short clip and above 10 the long clip; anything from 5 to
        // 10 keeps the medium clip.
        if(force < 5)
        {
            wallClip = hitElectricWallShort;
        }
        else if(force > 10)
        {
            wallClip = hitElectricWallLong;
        }
        audio.PlayOneShot(wallClip);
    }

    public void Boost() {
        audio.PlayOneShot(boostSound);
    }

    public void Special() {
        audio.PlayOneShot(startSpecial);
    }

    public void HitCar() {

    }
}
