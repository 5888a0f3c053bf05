/*
 * Serializable struct holding four integer edge values, with zero giving all four set to 0.
 */
namespace com.branevia.math {
	[System.Serializable]
	
	public struct RectGuide {
		public int left, right, top, bottom;

		public static RectGuide zero { get { return new RectGuide(0, 0, 0, 0); }}
		
		public RectGuide(int p_left, int p_right, int p_top, int p_bottom) {
			left = p_left;
			right = p_right;
			top = p_top;
			bottom = p_bottom;
		}
	}
}
