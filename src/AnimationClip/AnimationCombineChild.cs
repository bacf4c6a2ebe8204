using UnityEngine;

/// <summary>
/// Animation combine child.
/// </summary>
public class AnimationCombineChild : ExMonoBehaviour
{
    protected AnimationCombineData animationData = new AnimationCombineData();

	// Use this for initialization
	protected override void OnAwake ()
    {
        base.OnAwake();

        animationData.Init( gameObject );
	}

    protected override void OnDestroyCalled()
    {
        animationData.Destroy();

        base.OnDestroyCalled();
    }
	
	/// <summary>
	/// Gets or sets the position.
	/// </summary>
	/// <value>The position.</value>
	public Vector3 position {
		get {
			return animationData.position;
		}
		set {
			animationData.position = value;
		}
	}

    /// <summary>
    /// Gets or sets the rotation.
    /// </summary>
    /// <value>The rotation.</value>
	public Vector3 rotation {
		get {
			return animationData.rotation; 
		}
		set {
			animationData.rotation = value; 
		}
	}

    /// <summary>
    /// Gets or sets the scale.
    /// </summary>
    /// <value>The scale.</value>
	public Vector3 scale {
		get {
			return animationData.scale; 
		}
		set {
			animationData.scale = value; 
		}
	}

    /// <summary>
    /// Gets or sets the color.
    /// </summary>
    /// <value>The color.</value>
	public Color color {
		get {
			return animationData.color;
		}
		set {
			animationData.color = value;
		}
	}

    /// <summary>
    /// Gets or sets the animation combine.
    /// </summary>
    /// <value>The animation combine.</value>
	public AnimationCombine animationCombine { 
		get {
			return animationData.animationCombine;
		}
		set {
			animationData.animationCombine = value;
		}
	}

    /// <summary>
    /// Animation combine data.
    /// </summary>
	public class AnimationCombineData
    {
		public AnimationCombine animationCombine;
        public Vector3 position = Vector3.zero;
        public Vector3 rotation = Vector3.zero;
		public Vector3 scale = Vector3.one;
		public Color color = Color.white;
		
		public void Init( GameObject obj )
        {
            animationCombine = obj.GetComponent<AnimationCombine>();
            if ( animationCombine == null )
            {
                animationCombine = obj.AddComponent<AnimationCombine>();
            }
            animationCombine.Add( this );
        }
		
		public void Destroy(){
			if ( animationCombine != null){
				animationCombine.Delete( this );
			}
		}
	}
}
