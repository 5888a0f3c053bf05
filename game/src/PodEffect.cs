/*
 * Plays the pod's visual effects: turbo particle emitters are switched each frame from
 * pod.isTurbo, and BasePod and TubeRacePod call the methods for wall-hit particles, the turbo
 * burst and the special's jet emitters.
 */
using UnityEngine;

public class PodEffect : MonoBehaviour {
    public GameObject[] hitPaticles;
    public ParticleEmitter[] jetExtraSpecial;
    public ParticleEmitter[] turboParticles;
    public GameObject turboEffect;
    private BasePod pod;

	private void Start () {
        pod = GetComponent<BasePod>();
	}
	
	private void Update () {
        // Sets every turbo emitter every frame, so emission follows the turbo timer exactly.
        if (pod.isTurbo) {
            for (int i = 0; i < turboParticles.Length; i++)
                turboParticles[i].emit = true;
        } else {
            for (int i = 0; i < turboParticles.Length; i++)
                turboParticles[i].emit = false;
        }
	}

    public void HitElectricWall(Vector3 position)
    {
        for(int i = 0; i < hitPaticles.Length; i ++)
        {
            // Each hit prefab is spawned at the contact point and left free in the world.
            Instantiate(hitPaticles[i], position, Quaternion.identity);
        }
    }

    public void JetExtraSpecial()
    {
        if (jetExtraSpecial.Length <= 0)
            return;

        for (int i = 0; i < jetExtraSpecial.Length; i++)
        {
            jetExtraSpecial[i].emit = true;
        }
    }

    public void JetExtraSpecialEnd()
    {
        if (jetExtraSpecial.Length <= 0)
            return;

        for (int i = 0; i < jetExtraSpecial.Length; i++)
        {
            jetExtraSpecial[i].emit = false;
        }
    }

    public void TurboEffect() {
        // Spawned one unit ahead of the pod and parented to it, so the effect travels with it.
        GameObject instance = (GameObject)Instantiate(turboEffect, transform.position + transform.forward, Quaternion.identity);
        instance.transform.parent = transform;
    }
}
