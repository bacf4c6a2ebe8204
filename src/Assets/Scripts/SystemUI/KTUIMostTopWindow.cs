/*
 * Gives each top window a dedicated camera on a free overlap layer. Setup picks the first layer
 * from Overlap01 to Overlap10 that no registered window uses and registers the window in the
 * shared static list. It then adds an effected camera either 0.1 above the current maximum depth
 * or at fFixDepth, and moves the object and its children to that layer. Awake, Start and every
 * Update retry Setup until it succeeds, and it waits while initAfter exists but is not yet set up,
 * which orders windows. Update also pushes the background effect state to the camera as an alpha
 * each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class KTUIMostTopWindow : MonoBehaviour
{
	public static LayerID GetUnusedLayer()
	{
		LayerID result;
		// Steps the enum upward from Overlap01 to Overlap10 and returns Default when every layer
		// is held by a registered window.
		for (LayerID layerID = LayerID.Overlap01; layerID <= LayerID.Overlap10; layerID++)
		{
			bool flag = false;
			for (int i = 0; i < KTUIMostTopWindow.m_cList.Length; i++)
			{
				if (KTUIMostTopWindow.m_cList[i].gameObject.layer == (int)layerID)
				{
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				return layerID;
			}
		}
		result = LayerID.Default;
		return result;
	}

	private void Awake()
	{
		this.Setup();
		this._IsBokashi = this.isBGEffect;
	}

	private void Start()
	{
		this.Setup();
	}

	private void OnEnable()
	{
		Camera component = base.GetComponent<Camera>();
		if (component != null)
		{
			float maxDepth = CameraBase.GetMaxDepth();
			// Only raises the depth, so a camera already above the maximum keeps its depth.
			if (component.depth < maxDepth)
			{
				component.depth = maxDepth;
			}
		}
		this._IsBokashi = this.isBGEffect;
	}

	private void Update()
	{
		this.Setup();
		if (this.camScript != null)
		{
			// Alpha 0.5 when the background effect is on and -0.5 when it is off, rewritten every
			// frame so changes to _IsBokashi take effect.
			if (this._IsBokashi)
			{
				this.camScript.SetAlpha(0.5f);
			}
			else
			{
				this.camScript.SetAlpha(-0.5f);
			}
		}
	}

	private bool Setup()
	{
		if (!this.isSetup)
		{
			if (this.initAfter != null && !this.initAfter.isSetup)
			{
				return false;
			}
			LayerID unusedLayer = KTUIMostTopWindow.GetUnusedLayer();
			if (unusedLayer != LayerID.Default)
			{
				KTUIMostTopWindow.m_cList.Add(this);
				this.isAdd = true;
				// A negative fFixDepth (default float.MinValue) means no fixed depth was
				// requested.
				if (this.fFixDepth < 0f)
				{
					this.camScript = base.gameObject.AddCameraComponent<KTUIEffectedCamera>(unusedLayer, CameraBase.GetMaxDepth() + 0.1f, true);
				}
				else
				{
					this.camScript = base.gameObject.AddCameraComponent<KTUIEffectedCamera>(unusedLayer, this.fFixDepth, true);
					// A fixed depth also sets isIgnoreTopCamera, as SetCameraDepth does after
					// setup.
					this.camScript.isIgnoreTopCamera = true;
				}
				this.camScript.hideBackCamera = this.isHideBackCamera;
				this.isSetup = true;
			}
			else
			{
				// With no free overlap layer the window drops to GUI without a camera and stays
				// unset, so the next call tries again.
				unusedLayer = LayerID.GUI;
			}
			base.gameObject.layer = (int)unusedLayer;
			base.gameObject.SetLayerChildAll(base.gameObject, 0);
		}
		return this.isSetup;
	}

	private void OnDestroy()
	{
		if (this.isAdd)
		{
			KTUIMostTopWindow.m_cList.Remove(this);
		}
	}

	/// <summary>
	/// Before setup the depth is stored in fFixDepth for Setup to use; after setup it goes straight
	/// to the Camera, and the CameraBase is marked to ignore the top camera.
	/// </summary>
	public void SetCameraDepth(float fDepth)
	{
		if (this.isSetup)
		{
			if (base.GetComponent<Camera>() != null)
			{
				base.GetComponent<Camera>().depth = fDepth;
			}
			CameraBase component = base.GetComponent<CameraBase>();
			if (component != null)
			{
				component.isIgnoreTopCamera = true;
				component.hideBackCamera = this.isHideBackCamera;
			}
		}
		else
		{
			this.fFixDepth = fDepth;
		}
	}

	public bool isHideBackCamera;

	public KTUIMostTopWindow initAfter;

	public bool isBGEffect;

	[HideInInspector]
	public float fFixDepth = float.MinValue;

	[HideInInspector]
	public bool _IsBokashi;

	protected static ScriptExistList<KTUIMostTopWindow> m_cList = new ScriptExistList<KTUIMostTopWindow>();

	/// <summary>
	/// Set only on registration, so OnDestroy removes only windows that were added to the list.
	/// </summary>
	private bool isAdd;

	private bool isSetup;

	private KTUIEffectedCamera camScript;
}
