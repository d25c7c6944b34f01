/*
 * Holds a UI element at the screen pixel position of a world target plus a world-space offset. The
 * position is set once in Start and, when the flag is set, again each LateUpdate, after the target
 * has moved in Update.
 */
using UnityEngine;

public class SliderFollow : MonoBehaviour
{

	public Transform target;
	public float Xoffset;
	public float Yoffset;
	public bool IsfollowingObjectConstantly;
	Vector2 Positioning;
	// Start is called before the first frame update
	void Start()
	{
		// WorldToScreenPoint returns pixels, which fit an element placed in screen space.
		Positioning = Camera.main.WorldToScreenPoint(new Vector2(target.position.x + Xoffset, target.position.y + Yoffset));
		transform.position = Positioning;
	}

	void LateUpdate()
	{
		if (IsfollowingObjectConstantly == true)
		{
			Positioning = Camera.main.WorldToScreenPoint(new Vector2(target.position.x + Xoffset, target.position.y + Yoffset));
			transform.position = Positioning;
		}
		else
		{
			return;
		}
	}
}
