/*
 * Moves and rotates an object around a circle of radius dist, completing one revolution every
 * totalTime seconds in frameMax steps. OnValidate runs the same positioning so a frame set in the
 * editor is previewed.
 */
using UnityEngine;

public class CommonTopBarRingAnime : MonoBehaviour
{
	public int		frame;
	private float	fTime;
	public int		frameMax = 360;		// 1フレームあたり1度
	public float	dist	= 0.84f;
	public float	totalTime = 30.0f;

	private void OnValidate()
	{
		UpdatePos();
	}
    // Update is called once per frame
    void Update()
    {
		fTime += Time.deltaTime;
		if ( fTime >= totalTime )
		{
			fTime -= totalTime;
		}
		// fTime wraps back into 0 to totalTime. For example, with totalTime 30 and frameMax 360,
		// fTime 7.5 gives 0.25 * 360 = frame 90.
		frame = (int)( ( fTime / totalTime ) * frameMax );

		UpdatePos();
    }

	private void	UpdatePos()
	{
		// Frame 90 of 360 gives 90 degrees, which places the object at (dist, 0) with a Z rotation
		// of -90. Frame 0 is at (0, dist), so the motion is clockwise and the object keeps facing
		// along the ring.
		float	fAngle = ( frame * ( 360f / frameMax ) );

		transform.localEulerAngles = new Vector3( 0, 0, -fAngle );
		transform.localPosition = new Vector3( dist * Mathf.Sin( fAngle * Mathf.Deg2Rad ), dist * Mathf.Cos( fAngle * Mathf.Deg2Rad ), transform.localPosition.z );
	}
}
