/*
 * Positions a bouncing arrow above a scene object found by name to point out a tutorial target.
 * showArrow looks the object up, places the arrow one unit above it, rotates it by direction and
 * restarts a looping tween. Asking again for the current highlight does nothing.
 */
using UnityEngine;

using DG.Tweening;

public class TutorialArrow : MonoBehaviour
{
    public enum Highlight
    {
        NONE,
        LOTTERY,
        EVENT_PREP,
        DUNGEON_1,
        DUNGEON_2,
        DUNGEON_3,
        DUNGEON_4,
        DUNGEON_5
    }

    public enum Direction
    {
        UP, DOWN, LEFT, RIGHT
    }

    public GameObject arrowObject;
    public float x;
    public float y;
    public Direction direction;
    public Highlight currentHighlight { get; set; }
    public string parentObjectName { get; set; }

    // Start is called before the first frame update
    void Start()
    {
        currentHighlight = Highlight.NONE;
    }

    public void showArrow(Highlight highlight, string parentObjectName = "")
    {
        // These locals shadow the public fields x, y and direction, which this method leaves
        // untouched.
        float x = 0;
        float y = 0;
        float rot = 0;
        Direction direction = Direction.UP;

        this.parentObjectName = parentObjectName;
        GameObject parentObject = GameObject.Find(parentObjectName);
        // A missing object returns before currentHighlight changes, though parentObjectName is
        // already stored.
        if (parentObject == null)
        {
            return;
        }

        float px = parentObject.transform.position.x;
        float py = parentObject.transform.position.y;

        // Skipping a repeat keeps the running tween and arrow position as they are.
        if (currentHighlight == highlight)
        {
            return;
        }
        currentHighlight = highlight;

        // Stops any earlier bounce so tweens do not stack.
        arrowObject.transform.DOKill();
        // NONE has no case: the arrow goes to world (0, 0), points UP with rotation 0 and gets no
        // bounce.
        switch (highlight)
        {
            case Highlight.LOTTERY:
                x = px;
                y = py + 1.0f;
                direction = Direction.DOWN;
                // Only LOTTERY moves this object to local z 10, and the other highlights use 0.
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 10f);
                break;
            case Highlight.EVENT_PREP:
                x = px;
                y = py + 1.0f;
                direction = Direction.DOWN;
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0f);
                break;
            case Highlight.DUNGEON_1:
            case Highlight.DUNGEON_2:
            case Highlight.DUNGEON_3:
            case Highlight.DUNGEON_4:
            case Highlight.DUNGEON_5:
                x = px;
                y = py + 1.0f;
                direction = Direction.DOWN;
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0f);
                break;
        }

        // Rotation about z is 0 for UP, 90 for LEFT, 180 for DOWN and 270 for RIGHT.
        if (direction == Direction.RIGHT)
        {
            rot = 270f;
        }
        else if (direction == Direction.LEFT)
        {
            rot = 90f;
        }
        else if (direction == Direction.DOWN)
        {
            rot = 180f;
        }

        arrowObject.transform.position = new Vector3(x, y, arrowObject.transform.position.z);
        arrowObject.transform.eulerAngles = new Vector3(arrowObject.transform.eulerAngles.x, arrowObject.transform.eulerAngles.y, rot);

        if (direction == Direction.DOWN)
        {
            // Bounces forever between y and y + 0.3, taking 0.5 seconds each way.
            arrowObject.transform.DOMoveY(y + 0.3f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }
    }


}
