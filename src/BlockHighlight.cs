/*
 * Frames a rectangular region of the screen with four bar objects and a blurred backdrop sprite,
 * presumably to point the player at one element. showBlockHighlight turns an enum value plus the
 * name of an anchor object into a box center and size. It reads the anchor's world position,
 * applies a per-case offset and size, and scales both by a factor taken from the enclosing canvas.
 * It then hands the box to updateHighlightPosition, which moves the bars and resizes the blur.
 * While isTest is set, Update repeats that placement every frame from the public x, y, width and
 * height fields instead.
 */
using UnityEngine;

public class BlockHighlight : MonoBehaviour
{
    /// <summary>
    /// The four bars sit just outside the box edges. Only the coordinate across each bar is
    /// rewritten (y for top and bottom, x for left and right), so the other coordinates keep
    /// whatever the scene gave them.
    /// </summary>
    public GameObject top;

	public GameObject left;

	public GameObject right;

	public GameObject bottom;

	/// <summary>
	/// Centered on the box. Its SpriteRenderer size becomes the box plus padding, or zero when the
	/// box has no area.
	/// </summary>
	public GameObject blur;

	/// <summary>
	/// When true, Update re-places everything every frame from the fields below. Any placement made
	/// by showBlockHighlight is then overwritten on the next frame.
	/// </summary>
	public bool isTest;

	public float x;

	public float y;

	public float width;

	public float height;

	public void showBlockHighlight(Highlight highlight, string parentObjectName = "")
	{
		float xv = 0f;
		float yv = 0f;
		float widthv = 0f;
		float heightv = 0f;
		float x_parent = 0f;
		float y_parent = 0f;
		// Case offsets are measured from this object's world position. If no object is found, they
		// start from the world origin and ratio_ppi stays 1.
		GameObject parentObject = GameObject.Find(parentObjectName);
		GameObject canvasObject = null;
		float ratio_ppi = 1f;
		if (parentObject != null)
		{
			x_parent = parentObject.transform.position.x;
			y_parent = parentObject.transform.position.y;
			if (parentObject.GetComponentInParent<Canvas>() != null)
			{
				canvasObject = parentObject.GetComponentInParent<Canvas>().gameObject;
				// The scale factor only changes on canvases wider than 1335 units, where it
				// becomes 750 divided by the canvas height. For example, a canvas 1000 high gives
				// 0.75, so a 1.96-wide box shrinks to 1.47.
				if (canvasObject.GetComponent<RectTransform>().rect.width > 1335f)
				{
					ratio_ppi = 750f / canvasObject.GetComponent<RectTransform>().rect.height;
				}
			}
		}
		// Each case sets the box center relative to the anchor, plus a width and height, mostly
		// multiplied by ratio_ppi. Values without a case, such as FIRST_HOME_FULL here and
		// FIRST_TRAINING_LEVELUP, keep all four at 0.
		switch (highlight)
		{
		case Highlight.TUTORIAL_VILLAGE_INSTITUTE:
			xv = x_parent - 0.98f * ratio_ppi;
			yv = y_parent + 0.36f * ratio_ppi;
			widthv = 1.96f * ratio_ppi;
			heightv = 0.72f * ratio_ppi;
			break;
		case Highlight.TUTORIAL_VILLAGE_BUILD_1:
			xv = x_parent - 3.75f * ratio_ppi;
			yv = y_parent + 1.9f * ratio_ppi;
			widthv = 1.06f * ratio_ppi;
			heightv = 1.06f * ratio_ppi;
			break;
		case Highlight.TUTORIAL_VILLAGE_BUILD_7:
			xv = x_parent - 3.75f * ratio_ppi;
			yv = y_parent;
			widthv = 1.06f * ratio_ppi;
			heightv = 1.06f * ratio_ppi;
			break;
		case Highlight.TUTORIAL_VILLAGE_CLOSE:
			xv = x_parent;
			yv = y_parent + 0.36f * ratio_ppi;
			widthv = 1.76f * ratio_ppi;
			heightv = 0.72f * ratio_ppi;
			break;
		case Highlight.TUTORIAL_VILLAGE_COLLECT:
			// Unlike the size on the next lines, this case's x and y offsets are not multiplied by
			// ratio_ppi.
			xv = x_parent - 0.75f;
			yv = y_parent - 0.1f;
			widthv = 1.26f * ratio_ppi;
			heightv = 1.56f * ratio_ppi;
			break;
		// Leaves everything at zero. The bars then meet around the world origin and the blur is
		// given zero size.
		case Highlight.FIRST_HOME_FULL:
            break;
		case Highlight.FIRST_HOME_GENERAL:
			xv = x_parent;
			yv = y_parent;
			widthv = 5.16f * ratio_ppi;
			heightv = 7.1f * ratio_ppi;
			break;
		case Highlight.FIRST_HOME_LEFT:
			xv = x_parent;
			yv = y_parent;
			widthv = 7.16f * ratio_ppi;
			heightv = 7.5f * ratio_ppi;
			break;
		case Highlight.FIRST_HOME_RIGHT:
			xv = x_parent;
			yv = y_parent;
			widthv = 8.16f * ratio_ppi;
			heightv = 7.5f * ratio_ppi;
			break;
		case Highlight.FIRST_LECTURE_REQUEST_BUTTON:
			xv = x_parent + 3.02f * ratio_ppi;
			yv = y_parent - 0.88f * ratio_ppi;
			widthv = 6.04f * ratio_ppi;
			heightv = 1.76f * ratio_ppi;
			break;
		// Both values fall through to the same 3.7-unit square centered on the anchor.
		case Highlight.FIRST_DAIMYO_BUTTON:
		case Highlight.FORCE_REQUEST:
			xv = x_parent;
			yv = y_parent;
			widthv = 3.7f * ratio_ppi;
			heightv = 3.7f * ratio_ppi;
			break;
		case Highlight.FORCE_MOCK_BATTLE:
			xv = x_parent + 1.4f * ratio_ppi;
			yv = y_parent - 1.4f * ratio_ppi;
			widthv = 2.8f * ratio_ppi;
			heightv = 2.8f * ratio_ppi;
			break;
		case Highlight.FIRST_REQUEST_MAP:
			xv = x_parent + 3.04f * ratio_ppi;
			yv = y_parent - 1.8f * ratio_ppi;
			widthv = 6.08f * ratio_ppi;
			heightv = 3.6f * ratio_ppi;
			break;
		case Highlight.FIRST_REQUEST_LIST:
			xv = x_parent;
			yv = y_parent;
			widthv = 7.06f * ratio_ppi;
			heightv = 4.94f * ratio_ppi;
			break;
		case Highlight.FIRST_TRAINING_TARGET:
			xv = x_parent + 1.28f * ratio_ppi;
			yv = y_parent - 1.9f * ratio_ppi;
			widthv = 2.56f * ratio_ppi;
			heightv = 3.8f * ratio_ppi;
			break;
		case Highlight.FIRST_TRAINING_MATERIAL:
			xv = x_parent + 0.24f * ratio_ppi;
			yv = y_parent;
			widthv = 6.66f * ratio_ppi;
			heightv = 5.2f * ratio_ppi;
			break;
		case Highlight.FIRST_SKILL_LEARN:
			xv = x_parent + 1.865f * ratio_ppi;
			yv = y_parent - 1.23f * ratio_ppi;
			widthv = 3.73f * ratio_ppi;
			heightv = 2.46f * ratio_ppi;
			break;
		case Highlight.FIRST_SKILL_OWN:
			xv = x_parent + 6.54f * ratio_ppi;
			yv = y_parent + -1.1f * ratio_ppi;
			widthv = 3.96f * ratio_ppi;
			heightv = 2.94f * ratio_ppi;
			break;
		case Highlight.FIRST_MANAGE_DECK:
			xv = x_parent;
			yv = y_parent - 0.36f * ratio_ppi;
			widthv = 6f * ratio_ppi;
			heightv = 0.72f * ratio_ppi;
			break;
		case Highlight.FORCE_DAIMYO:
			xv = x_parent - 1.224f * ratio_ppi;
			yv = y_parent - 2.64f * ratio_ppi;
			widthv = 2.48f * ratio_ppi;
			heightv = 2.24f * ratio_ppi;
			break;
		case Highlight.FORCE_VILLAGE:
			xv = x_parent - 0.86f * ratio_ppi;
			yv = y_parent + 2.9f * ratio_ppi;
			widthv = 1.48f * ratio_ppi;
			heightv = 1.34f * ratio_ppi;
			break;
		case Highlight.LECTURE_REQUEST_LEFT:
			xv = x_parent - 5.94f * ratio_ppi;
			yv = y_parent;
			widthv = 1.26f * ratio_ppi;
			// Height follows the anchor's own RectTransform height divided by 100 and then scaled.
			// This case and LECTURE_REQUEST_DUNGEON_LEFT therefore need the anchor to be found and
			// to carry a RectTransform.
			heightv = parentObject.GetComponent<RectTransform>().rect.height / 100f * ratio_ppi;
			break;
		case Highlight.LECTURE_REQUEST_STAGENUM:
			xv = x_parent;
			yv = y_parent;
			widthv = 1.92f * ratio_ppi;
			heightv = 1.24f * ratio_ppi;
			break;
		case Highlight.LECTURE_REQUEST_DUNGEON_LEFT:
			xv = x_parent + 0.73f * ratio_ppi;
			yv = y_parent;
			widthv = 1.26f * ratio_ppi;
			heightv = parentObject.GetComponent<RectTransform>().rect.height / 100f * ratio_ppi;
			break;
		}
		// All cases, including those that left zeros, go through the same placement.
		updateHighlightPosition(xv, yv, widthv, heightv);
	}

	/// <summary>
	/// Pushes each bar out from its box edge by half of lineWidth or lineHeight. For example, x = 0
	/// and width = 2 put left at -1 - 8.12 = -9.12 and right at 9.12.
	/// </summary>
	public void updateHighlightPosition(float x, float y, float width, float height)
	{
		// Horizontal and vertical bar thicknesses. Half of each is added beyond the box edge.
		float lineWidth = 16.24f;
		float lineHeight = 10f;
		top.transform.position = new Vector3(top.transform.position.x, y + height / 2f + lineHeight / 2f, top.transform.position.z);
		left.transform.position = new Vector3(x - width / 2f - lineWidth / 2f, left.transform.position.y, left.transform.position.z);
		right.transform.position = new Vector3(x + width / 2f + lineWidth / 2f, right.transform.position.y, right.transform.position.z);
		bottom.transform.position = new Vector3(bottom.transform.position.x, y - height / 2f - lineHeight / 2f, bottom.transform.position.z);
		blur.transform.position = new Vector3(x, y, blur.transform.position.z);
		// Pads the blur by 0.75 on each axis. A box with zero or negative width or height gets a
		// zero-size blur, which hides it.
		if (width > 0f && height > 0f)
		{
			blur.GetComponent<SpriteRenderer>().size = new Vector2(width + 0.75f, height + 0.75f);
		}
		else
		{
			blur.GetComponent<SpriteRenderer>().size = new Vector2(0f, 0f);
		}
	}

	/// <summary>
	/// Placement for tuning boxes by hand. It repeats updateHighlightPosition's steps with the
	/// fields, but pads the blur by 0.5 instead of 0.75.
	/// </summary>
	private void Update()
	{
		if (isTest)
		{
			float lineWidth = 16.24f;
			float lineHeight = 10f;
			top.transform.position = new Vector3(top.transform.position.x, y + height / 2f + lineHeight / 2f, top.transform.position.z);
			left.transform.position = new Vector3(x - width / 2f - lineWidth / 2f, left.transform.position.y, left.transform.position.z);
			right.transform.position = new Vector3(x + width / 2f + lineWidth / 2f, right.transform.position.y, right.transform.position.z);
			bottom.transform.position = new Vector3(bottom.transform.position.x, y - height / 2f - lineHeight / 2f, bottom.transform.position.z);
			blur.transform.position = new Vector3(x, y, blur.transform.position.z);
			if (width > 0f && height > 0f)
			{
				blur.GetComponent<SpriteRenderer>().size = new Vector2(width + 0.5f, height + 0.5f);
			}
			else
			{
				blur.GetComponent<SpriteRenderer>().size = new Vector2(0f, 0f);
			}
		}
	}

	/// <summary>
	/// Each value selects one case in showBlockHighlight's switch.
	/// </summary>
	public enum Highlight
	{
		TUTORIAL_VILLAGE_INSTITUTE,
		TUTORIAL_VILLAGE_BUILD_1,
		TUTORIAL_VILLAGE_BUILD_7,
		TUTORIAL_VILLAGE_CLOSE,
		TUTORIAL_VILLAGE_COLLECT,
		FIRST_HOME_FULL,
		FIRST_HOME_GENERAL,
		FIRST_HOME_LEFT,
		FIRST_HOME_RIGHT,
		FIRST_LECTURE_REQUEST_BUTTON,
		FIRST_DAIMYO_BUTTON,
		FIRST_REQUEST_MAP,
		FIRST_REQUEST_LIST,
		FIRST_TRAINING_TARGET,
		FIRST_TRAINING_MATERIAL,
		/// <summary>
		/// No case in showBlockHighlight handles this value, so it produces a zero-size box.
		/// </summary>
		FIRST_TRAINING_LEVELUP,
		FIRST_SKILL_LEARN,
		FIRST_SKILL_OWN,
		FIRST_MANAGE_DECK,
		FORCE_DAIMYO,
		FORCE_REQUEST,
		FORCE_VILLAGE,
		FORCE_MOCK_BATTLE,
		LECTURE_REQUEST_LEFT,
		LECTURE_REQUEST_STAGENUM,
		LECTURE_REQUEST_DUNGEON_LEFT
	}
}
