/*
 * Unity entry point for the UI. Awake creates the UILibrary and builds every UILibrary on this
 * object or its children. Start creates the shared static Stage and instantiates the application
 * class named in applicationClass, and each OnGUI call updates the stage. The stage and
 * application are static, so InvokeApplication needs Start to have created the stage first, and
 * clearOnLoad empties the stage when a level loads.
 */
using UnityEngine;
using System;
using com.branevia.ui.core;

public class InterfaceBehaviour : MonoBehaviour {
	public static InterfaceBehaviour instance;

	protected static Stage _stage;
	protected static ContainerObject _application;

	public GameObject container;
	public bool clearOnLoad;

	/// <summary>
	/// Takes the first loaded assembly that defines a type with this full name and builds it with
	/// its public parameterless constructor; an empty name does nothing.
	/// </summary>
	public static void InvokeApplication(string p_application) {
		if( p_application != "" ) {
			System.Reflection.Assembly[] assemblies = System.AppDomain.CurrentDomain.GetAssemblies();
			Type classe = null;
			foreach( System.Reflection.Assembly current in assemblies ) {
				classe = current.GetType( p_application );
				if( classe != null ) {
					break;
				}
			}
			
			if( classe == null ) {
				Debug.LogError( "UserInterface> Application Class [" + p_application + "] don't exist!" );
			} else {
				_application = classe.GetConstructor( new Type[] {} ).Invoke( new object[] {} ) as ContainerObject;
				_stage.AddChild( _application );
			}
		}
	}

	public Stage stage {
		get { return _stage; }
	}

	public ContainerObject application {
		get { return _application; }
	}

	public string applicationClass = "";
	void Reset() {
		container = new GameObject();
		container.transform.parent = this.gameObject.transform;
		container.name = "@Interface";
		container.AddComponent< FontLibrary >();
		clearOnLoad = false;
	}

	void Awake() {
		UILibrary.Create();

		UILibrary[] libraries = GetComponentsInChildren< UILibrary >();
		foreach( UILibrary current in libraries ) {
			current.Build();
		}
	}

	void Start() {
		instance = this;
		_stage = new Stage();
		InvokeApplication( applicationClass );
	}

	protected bool _lockRepaint;
	private GUIStyle _st = new GUIStyle();
	void OnGUI() {
		_st.clipping = TextClipping.Clip;
		_st.wordWrap = false;

		_stage.Update();
	}

	void OnLevelWasLoaded(int p_index) {
		if( _stage == null ) return;

		if( clearOnLoad ) {
			// The count is read once before the loop because each removal at index 0 shrinks the
			// list.
			for( int i0 = _stage.numChildren, i1 = 0; i1 < i0; i1++ ) _stage.RemoveChildAt( 0 );
		}
	}
}
