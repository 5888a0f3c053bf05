/*
 * Choices between a mesh collider and a mesh filter as the decal source.
 */
using UnityEngine;


public enum DecalMode
{
	MESH_COLLIDER,
	MESH_FILTER
}
