/*
 * Scrollable viewport: content sits inside a mask, and scrolling moves the content by the negated
 * amount. Offsets give how far the content overflows the pane, and ratios map 0..1 onto that
 * range.
 */
using UnityEngine;
using com.branevia.ui.core;

namespace com.branevia.ui.component{
	public class CPane : ContainerObject {
		protected Mask _mask;
		protected ContainerObject _content;

		public float scrollX {
			get { return -_content.x; }
			set { _content.x = -value; }
		}
		
		public float scrollY {
			get { return -_content.y; }
			set { _content.y = -value; }
		}
		
		public float offsetX {
			get { return Mathf.Max( 0, _content.bounds.width - width ); }
		}
		
		public float offsetY {
			get { return Mathf.Max( 0, _content.bounds.height - height ); }
		}	
		
		public bool hasScrollX {
			get { return offsetX > 0; }
		}
		
		public bool hasScrollY {
			get { return offsetY > 0; }
		}
		
		public float ratioX {
			get { 
				float offset = offsetX;
				// No overflow returns 0 and avoids dividing by zero.
				if( offset <= 0 ) return 0;

				return ( scrollX - _content.bounds.xMin ) / offset;
			}
			set {
				// E.g. content 500 wide in a 200-wide pane gives offset 300; ratio 0.5 with xMin 0
				// sets scrollX 150, so content.x becomes -150.
				scrollX = _content.bounds.xMin + ( value  * offsetX );
			}
		}
		
		public float ratioY {
			get { 
				float offset = offsetY;
				if( offset <= 0 ) return 0;

				return ( scrollY - _content.bounds.yMin ) / offset;
			}
			set {
				scrollY = _content.bounds.yMin + ( value  * offsetY );
			}
		}

		public ContainerObject content {
			get { return _content; }
		}
		
		public CPane() {
			_mask = new Mask();
			_mask.width = _mask.height =  1;
			_mask.reference = ReferenceFlag.SIZE_XY;
			_content = new ContainerObject();
			_mask.AddChild( _content );
			AddChild( _mask ); 
		}
	}
}
