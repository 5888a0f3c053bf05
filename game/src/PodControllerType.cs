/// <summary>
/// Who drives a pod.
/// </summary>
public enum PodControllerType
{
	PLAYER,
	CPU
}
