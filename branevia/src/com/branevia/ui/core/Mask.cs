/*
 * Clips its children to its own screen rectangle. PushState narrows the GL viewport to that
 * rectangle and rescales the render matrix to match. PopState restores the parent's viewport once
 * the base pop has put back the parent display state.
 */
using UnityEngine;

using com.branevia.system;

namespace com.branevia.ui.core
{	
	public class Mask : ContainerObject
	{

		protected Rect _mask;

		protected override void PushState()
		{
			if(mouseX < 0 && mouseY < 0 && mouseX > _quad.width && mouseY > _quad.height) {	
				_interactionState.mouseEnabled = false;
			}

			base.PushState();

			_mask = _screenRect;
			
			// adjusting matrix
			float maskWidth = _mask.width;
			// This is the visible width after clipping at the screen edges. For example, x = -20
			// with width 100 leaves 80, and x = 900 with width 200 on a 1000-wide screen leaves
			// 100.
			if		(_mask.x < 0)									maskWidth = _mask.x + _mask.width;
			else if	(_mask.x > Screen.width - _mask.width)			maskWidth = Screen.width - _mask.x;
			
			float maskHeight = _mask.height;
			if		(_mask.y < 0)									maskHeight += _mask.y;
			else if	(_mask.y > Screen.height - _mask.height)		maskHeight = Screen.height - _mask.y;
		
			// Scaling by screen size over mask size undoes the squeeze the smaller viewport
			// applies. A 200-wide mask on a 1000-wide screen gives a ratio of 5.
			float maskWRatio = Screen.width / maskWidth;
			float maskHRatio = Screen.height / maskHeight;
			
			Matrix4x4 transform = _displayState.render;
			
			transform.m03 = Mathf.Min(0, _mask.x) * maskWRatio;
			transform.m13 = Mathf.Min(0, _mask.y) * maskHRatio;
			
			transform.m00 *= maskWRatio;
			transform.m01 *= maskWRatio;

			transform.m10 *= maskHRatio;
			transform.m11 *= maskHRatio;

			_displayState.render = transform;
			_displayState.viewport = _mask;
			_displayState.mask = true;
			GL.Viewport(_displayState.correctViewport);
		}

		protected override void PopState()
		{
			// The base pop must come first, so that correctViewport is read from the restored
			// parent state.
			base.PopState();
			
			GL.Viewport(_displayState.correctViewport);
		}

	}
}
