/*
 * Draws a two-point line between a start and an end position at z = -1, or hides it by setting
 * zero vertices; the renderer is fetched in Start.
 */
using UnityEngine;

public class ProjectileTrajectory : MonoBehaviour 
{
	LineRenderer m_LineRenderer;

	void Start () 
	{
		m_LineRenderer = GetComponent<LineRenderer>();
	}

	public void HideLineRenderer()
	{
		m_LineRenderer.SetVertexCount(0);
	}

	public void UpdateLineRenderer(Vector2 startPosition, Vector2 endPosition)
	{
		m_LineRenderer.SetVertexCount(2);
		m_LineRenderer.SetPosition(0, new Vector3(startPosition.x, startPosition.y, -1) );
		m_LineRenderer.SetPosition(1, new Vector3(endPosition.x, endPosition.y, -1));
	}
}
