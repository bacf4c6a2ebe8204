using UnityEngine;
using System.Collections;

/// <summary>
/// Animation combine.
/// </summary>
public class AnimationCombine : MonoBehaviour
{
    /// <summary>
    /// The position org.
    /// </summary>
	public Vector3 posOrg;

    /// <summary>
    /// The rot org.
    /// </summary>
	public Vector3 rotOrg;

    /// <summary>
    /// The scale org.
    /// </summary>
	public Vector3 scaleOrg;

    /// <summary>
    /// The color org.
    /// </summary>
	public Color colorOrg;

    /// <summary>
    /// The animations.
    /// </summary>
	public ArrayList animations = new ArrayList();

    /// <summary>
    /// The result.
    /// </summary>
	AnimationData result = new AnimationData();
	
	private void Start()
    {
		Reset( ResetFlag.All );
	}
	
	private void LateUpdate()
    {
        result.Init(posOrg, rotOrg, scaleOrg, colorOrg);

        for ( int key = 0, max = animations.Count; key < max; ++key )
        {
			AnimationCombineChild.AnimationCombineData data = animations[key] as AnimationCombineChild.AnimationCombineData;
            if (data != null)
            {
                result.pos += data.position;
                result.rot += data.rotation;
                result.scale.x *= data.scale.x;
                result.scale.y *= data.scale.y;
                result.scale.z *= data.scale.z;
                result.color *= data.color;
			}
		}
		transform.localPosition = result.pos;
        transform.localEulerAngles = result.rot;
		transform.localScale = result.scale;
        gameObject.SetObjectColor( result.color );
	}

	/// <summary>
	/// Add the specified child.
	/// </summary>
	/// <param name="child">Child.</param>
	public void Add( AnimationCombineChild.AnimationCombineData child ){
		animations.Add( child );
	}
	
	/// <summary>
	/// Delete the specified child.
	/// </summary>
	/// <param name="child">Child.</param>
	public void Delete( AnimationCombineChild.AnimationCombineData child ){
		animations.Remove( child );
	}

    /// <summary>
    /// Gets the scale.
    /// </summary>
    /// <returns>The scale.</returns>
	public Vector3 GetScale()
    {
		Vector3 parentScale = Vector3.one;
		
		if ( transform.parent != null )
		{
			parentScale = transform.parent.lossyScale;
		}				
		return new Vector3( scaleOrg.x * parentScale.x, scaleOrg.y * parentScale.y, scaleOrg.z * parentScale.z );
	}

    /// <summary>
    /// Reset the specified flag.
    /// </summary>
    /// <param name="flag">Flag.</param>
	public void Reset( ResetFlag flag = ResetFlag.All )
    {
        if( ( flag & ResetFlag.Position ) != 0 )
        {
            posOrg = transform.localPosition.Duplicate();
        }

        if( ( flag & ResetFlag.Rotation ) != 0 )
        {
            rotOrg = transform.localEulerAngles.Duplicate();
        }

        if( ( flag & ResetFlag.Scale ) != 0 )
        {
            scaleOrg = transform.localScale.Duplicate();
        }

        if( ( flag & ResetFlag.Color ) != 0 )
        {
            colorOrg = gameObject.GetObjectColor();
        }
	}
	
	/// <summary>
	/// Flag.
	/// </summary>
	public enum ResetFlag : uint 
    {
		Position = (1<<0),
		Rotation = (1<<1),
		Scale    = (1<<2),
        Color    = (1<<3),
		
		All = 0xffffffff
	}

	/// <summary>
	/// Animation data.
	/// </summary>
    public class AnimationData
    {
        public Vector3 pos;
        public Vector3 rot;
        public Vector3 scale;
        public Color color;


        public AnimationData()
        {
            pos = Vector3.zero;
            rot = Vector3.zero;
            scale = Vector3.one;
            color = Color.white;
        }

        public AnimationData(Vector3 p, Vector3 r, Vector3 s, Color c)
        {
            pos = p.Duplicate();
            rot = r.Duplicate();
            scale = s.Duplicate();
            color = c.Duplicate();
		}
		
		/// <summary>
		/// Init the specified p, r, s and c.
		/// </summary>
		/// <param name="p">P.</param>
		/// <param name="r">R.</param>
		/// <param name="s">S.</param>
		/// <param name="c">C.</param>
		public void Init( Vector3 p, Vector3 r, Vector3 s, Color c ){
			pos = p;
			rot = r;
			scale = s;
			color = c;
		}
	}
}
