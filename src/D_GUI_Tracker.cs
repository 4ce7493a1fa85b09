using UnityEngine;

/// <summary>
/// Put beside a sprite's driver: the driven sprite reads its alpha, frame and enable from here.
/// </summary>
[AddComponentMenu("Garnomex/GUI/Tracker")]
public class D_GUI_Tracker : MonoBehaviour 
{
	public float Alpha = 1f;
	public float Frame;
	public bool Enable = true;
}
