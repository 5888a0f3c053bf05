/*
 * Base for styled components. Setting style looks up a DisplayObjectFile in UILibrary and copies
 * its pivot, position, scale, rotation, size and reference onto this object. It then passes the
 * file to the virtual _styleFile setter, which subclasses override to accept their own file types.
 */
using UnityEngine;

namespace com.branevia.ui.component {
	public abstract class UIComponent : core.ContainerObject {
		private UIFile __styleFile;
		protected virtual UIFile _styleFile {
			get {
				return __styleFile; 
			}
			set {
				__styleFile = value;
			}
		}
		private UIComponentData __styleData;
		protected virtual UIComponentData _styleData {
			get {
				return __styleData; 
			}
			set {
				__styleData = value;
			}
		}

		/// <summary>
		/// Being static in this class lets a subclass set another component's protected style data,
		/// which C# allows only through the declaring type.
		/// </summary>
		protected static void SetStyleData(UIComponent p_component, UIComponentData p_data) {
			p_component._styleData = p_data;
		}

		protected string _style;
		public virtual string style {
			get { return _style; }
			set {
				_style = value;
				DisplayObjectFile file = UILibrary.GetAsset< UIFile >( _style ) as DisplayObjectFile;
				// A missing or non-display asset still records the name but changes nothing else.
				if( file == null ) return;
				
				px = file.transform.pivot.x;
				py = file.transform.pivot.y;
				x = file.transform.position.x;
				y = file.transform.position.y;
				sx = file.transform.scale.x;
				sy = file.transform.scale.y;
				rotation = file.transform.rotation;
				width = file.transform.size.x;
				height = file.transform.size.y; 
				reference = (core.ReferenceFlag) file.transform.reference;

				_styleFile = file;
			}
		}

		protected virtual void OnStyle(UIComponentData p_style) {
		}

		protected bool _enabled;
		public virtual bool enabled {
			get { return _enabled; }
			set {
				_enabled = value;
			}
		}

		public UIComponent() {
			_enabled = true;
			_style = "";
		}
	}
}
