// Stand-in for the camera image-effect script RadialBlur (outside code the race camera looks up):
// nothing is rendered, so it does nothing.
namespace UnityEngine
{
	public class RadialBlur : MonoBehaviour
	{
	}
}
