/*
 * Awake swaps this component for a player or CPU pod controller, hands it the data asset and
 * model, then destroys itself at once so only the real pod stays on the object.
 */
using UnityEngine;

public class TubeRacePodTemplate : MonoBehaviour {
    public PodData data;
    public TubeRacePodModel model;
    public PodControllerType type = PodControllerType.CPU;

    private void Awake() {
        BasePod pod = null;
        switch (type) {
            case PodControllerType.PLAYER:
                pod = gameObject.AddComponent<PodPlayerController>();
                break;
            case PodControllerType.CPU:
                pod = gameObject.AddComponent<PodCPUController>();
                break;
        }
        pod.data = data;
        (pod as TubeRacePod).model = model;
        // DestroyImmediate removes the template during this same Awake.
        DestroyImmediate(this);
    }

    private void Update() {
    }
}
