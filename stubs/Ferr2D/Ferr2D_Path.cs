// Stand-in for the Ferr2D terrain plug-in's Ferr2D_Path (plug-in absent here): the path vertices the host sets.
using System.Collections.Generic;
using UnityEngine;

public class Ferr2D_Path : MonoBehaviour
{
	// Local coordinates of the terrain's top edge, left to right.
	public List<Vector2> pathVerts = new List<Vector2>();
}
