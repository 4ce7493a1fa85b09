/*
 * Draws a path through an ordered chain of node transforms as editor gizmos, and keeps the
 * component and its GameObject inactive at runtime. Each pair of consecutive nodes gets a yellow
 * arrow, and a null node ends the walk with an alert icon on the node before it.
 */
using UnityEngine;

[AddComponentMenu("Garnomex/Path/New Path")]
public class D_Path : MonoBehaviour 
{
	public bool DrawPath = true;
	public bool DrawGizmo = true;
	public bool DrawNode = true;
	public Transform[] Nodes;
	public float radius = 0.3f;

	// de-activate at start because paths components should only
	// do their job when queried.
	//
	// to avoid conflict, gameOblect also de-activated
	void Awake () 
	{
		this.enabled = false;
		this.gameObject.SetActive (false);
	}


	void OnDrawGizmos ()
	{
		if (!DrawPath || Nodes == null || Nodes.Length == 0)
			return ;
		
		if (DrawNode && Nodes[0] != null) 
			Gizmos.DrawIcon (Nodes[0].position, "Path Tool/red_flag.png");

		for(int i = 0; i < Nodes.Length; i ++)
		{
			if (Nodes[i] != null) 
			{
				if (DrawGizmo)
					Gizmos.DrawIcon (Nodes[i].position, "Path Tool/red_flag.png");

				if (i != 0 ) 
				{
					Vector3 Diff = Nodes[i].position - Nodes[i-1].position;
					// Shortens the shaft by 2.5 radius so the arrowhead ends at the node; nodes 10
					// apart with radius 0.3 give a 9.25 shaft.
					Diff = Diff.normalized * (Diff.magnitude - 2.5f*radius);

					// Turns Diff a quarter turn in the XZ plane; scaled to 1.5 radius (0.45), it
					// spans the arrowhead base.
					Vector3 Cap = new Vector3 (- Diff.z , 0 , Diff.x);
					Cap = Cap.normalized * 1.5f*radius;

					Gizmos.color = Color.yellow;
					Gizmos.DrawLine (Nodes[i-1].position, Nodes[i-1].position + Diff );
					Gizmos.DrawLine (Nodes[i-1].position+Diff - Cap, Nodes[i-1].position+Diff + Cap);

					Gizmos.DrawLine (Nodes[i].position, Nodes[i-1].position+Diff - Cap);
					Gizmos.DrawLine (Nodes[i].position, Nodes[i-1].position+Diff + Cap);
				}

			}
			else 
			{
				if (i > 0)
					Gizmos.DrawIcon (Nodes[i-1].position, "Path Tool/alert_icon.png");
				break ;
			}
		}

	}

}
