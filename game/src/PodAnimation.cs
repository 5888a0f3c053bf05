/*
 * Chooses a clip every frame from the pod's state: while the special is active, idleSpecial loops
 * once any activation clip has finished; above speed 3 it plays run; otherwise it fades to idle
 * over one second. Update treats the pod as a TubeRacePod.
 */
using UnityEngine;

public class PodAnimation : MonoBehaviour {
    public Animation animatedObject;
    public AnimationClip idle;
    public AnimationClip activateSpecial;
    public AnimationClip idleSpecial;
    public AnimationClip run;
    public AnimationClip speedup;

    private BasePod pod;

	private void Start () {
        pod = GetComponent<BasePod>();
	}
	
	private void Update () {
        if (animatedObject != null) {
            if ((pod as TubeRacePod).activeSpecial) {
                // Waits for the activation clip to finish before crossfading to the special idle
                // loop.
                if ((activateSpecial == null || !animatedObject.IsPlaying(activateSpecial.name)) && idleSpecial != null) {
                    animatedObject.CrossFade(idleSpecial.name);
                }
            } else if (pod.speed > 3) {
                animatedObject.CrossFade(run.name);
            } else {
                animatedObject.CrossFade(idle.name, 1);
            }
        }
    }

    public void SpecialAnimation() {
        if(activateSpecial != null)
            animatedObject.CrossFade(activateSpecial.name);
    }

    public void EndSpecialAnimation() {
        if (activateSpecial != null)
            animatedObject.CrossFade(idle.name, 1);
    }
}
