/*
 * Sizes a two-part frame: a button window and a thin base strip, both ZENNEDEXDrawWindow meshes.
 * Awake and OnValidate each run Init and then UpdateSize. Init fixes the border sizes and the
 * button height. UpdateSize applies the public width and height fields, rebuilds a mesh only when
 * its size changed, and places the base strip relative to the button. ShowBase and HideBase switch
 * the whole base object on or off, apart from isDispBase, which only toggles its renderer.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class CommonFrame : MonoBehaviour {
	public ZENNEDEXDrawWindow	buttonWindow;
	public ZENNEDEXDrawWindow	baseWindow;

	public float widthButton = 5f;
	public float heightButton = 0.9f;
	public bool isDispBase = true;
	public float widthBase = 2f;
	public float heightBase = 0.3f;			//横長の黒い線の部分
	public float posyBase = -0.21f;

	//------------------------------------------------------------------------------
	private void Awake() {
		Init();
		// Init sets the button height to 0.88, so with the default heightButton of 0.9 the size
		// check in UpdateSize always sees a change and rebuilds the button mesh.
		UpdateSize();
	}//private void Awake()

	//------------------------------------------------------------------------------
	private void OnValidate()
	{
		Init();
		UpdateSize();
	}

	//------------------------------------------------------------------------------
	private void Update() {
	}//private void Update()

	//------------------------------------------------------------------------------
	private void Init()
	{
		buttonWindow.sizeLT = new Vector2( 32, 0 );
		buttonWindow.sizeRB = new Vector2( 32, 0 );
		buttonWindow.size = new Vector2( buttonWindow.size.x, 0.88f );
		baseWindow.sizeLT = new Vector2( 60, 0 );
		baseWindow.sizeRB = new Vector2( 16, 0 );
	}

	//------------------------------------------------------------------------------
	private void UpdateSize()
	{
		if( buttonWindow.size.x != widthButton || buttonWindow.size.y != heightButton )
		{
			buttonWindow.size = new Vector2( widthButton, heightButton );
			buttonWindow.CreateMesh();
		}
		
		baseWindow.GetComponent<Renderer>().enabled = isDispBase;
		if( baseWindow.size.x != widthBase || baseWindow.size.y != heightBase )
		{
			baseWindow.size = new Vector2( widthBase, heightBase );
			baseWindow.CreateMesh();
		}

		// With the default widths of 5 and 2 the base sits at x 1.38; widening the button to 7 and
		// the base to 3 gives 1.38 + 1 - 0.5 = 1.88. The z is 0.01 less than the button's, so the
		// two never share a depth.
		baseWindow.transform.localPosition = new Vector3(
			1.38f + (buttonWindow.size.x - 5f) * 0.5f - (baseWindow.size.x - 2f) * 0.5f
			, posyBase
			, buttonWindow.transform.localPosition.z- 0.01f );
	}

	//------------------------------------------------------------------------------
	public void ShowBase( bool isShow = true )
	{
		baseWindow.gameObject.SetActive( isShow );
	}

	//------------------------------------------------------------------------------
	public void HideBase()
	{
		ShowBase( false );
	}
}
