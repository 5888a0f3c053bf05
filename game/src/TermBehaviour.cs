/*
 * Awake copies this component's regulamento string into static regulamentoGlobal.
 */
using UnityEngine;

public class TermBehaviour : MonoBehaviour {
	public static string regulamentoGlobal = string.Empty;
	public string regulamento;

	protected void Awake () {
		regulamentoGlobal = regulamento;
	}

}
