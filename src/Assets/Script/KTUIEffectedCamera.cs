/*
 * Applies one shared PostEffect_Bokashi pass to a camera's image with a fading alpha. All
 * instances share a single effect object through static fields with a reference count, and
 * m_isAllocPE limits each camera to at most one reference. SetAlpha ramps alpha and allocates or
 * releases that reference. UpdateRenderScript chooses one active camera among those with visible
 * alpha, and PrePostEffect renders only for that camera.
 */
using UnityEngine;

public class KTUIEffectedCamera : CameraBase {
	protected	static	PostEffect_Bokashi	m_cPS_Effect_Instance = null;
	/// <summary>
	/// Number of cameras holding the shared effect; it reaches zero just before the instance is
	/// released.
	/// </summary>
	protected	static	int					m_cPS_Effect_Refference = 0;
	/// <summary>
	/// The only camera allowed to render the effect in PrePostEffect.
	/// </summary>
	protected	static	KTUIEffectedCamera	m_cActiveScript = null;
	private		float						m_fAlpha = 0;
	public		Vector2						m_cUV = new Vector2(0.0075f, 0.005f);
	private		bool						m_isAllocPE = false;

	// Use this for initialization
	override protected void			OnAwake ()
	{
		base.OnAwake();
	}

	// Update is called once per frame
	override protected void			OnUpdate ()
	{
		base.OnUpdate();
	}

	private void LateUpdate()
	{
		UpdateRenderScript();
	}

    override protected void		OnDestroyCalled()
	{
		// Render Script Release
		if (m_cActiveScript == this) {
			// Clear the active slot before releasing so no other camera keeps using this one.
			m_cActiveScript = null;
		}
		ReleasePostEffect();
        base.OnDestroyCalled();
    }

	private void	AllocPostEffect()
	{
		if (m_isAllocPE == false) {
			if (m_cPS_Effect_Instance == null) {
				m_cPS_Effect_Instance = new PostEffect_Bokashi();
				m_cPS_Effect_Instance.Init();
				m_cPS_Effect_Instance.m_fAlpha = 0.0f;
				m_cPS_Effect_Refference = 1;
			} else {
				m_cPS_Effect_Refference++;
			}
			m_isAllocPE = true;
		}
	}

	private void	ReleasePostEffect()
	{
		if (m_isAllocPE) {
			m_cPS_Effect_Refference--;
			if (m_cPS_Effect_Refference <= 0) {
				m_cPS_Effect_Refference = 0;
				if (m_cPS_Effect_Instance != null) {
					m_cPS_Effect_Instance.Release();
					m_cPS_Effect_Instance = null;
				}
			}
			m_isAllocPE = false;
		}
	}

	public	void	SetAlpha(float fAlpha)
	{
		if (fAlpha >= 0.0001f) {
			// Alpha moves 3 per second regardless of fAlpha's magnitude; at 60 fps that is 0.05
			// per call, reaching 1 after 20 calls.
			m_fAlpha = Mathf.Min( m_fAlpha + Time.deltaTime * 3.0f, 1.0f);
		} else {
			// The floor of -0.001 lets alpha pass below zero, which triggers the release below.
			m_fAlpha = Mathf.Max(m_fAlpha - Time.deltaTime * 3.0f, -0.001f);
		}

		if (m_fAlpha > 0.0f) {
			AllocPostEffect();
		} else {
			ReleasePostEffect();
		}

		UpdateRenderScript();
	}

	// Render Script Update
	private void	UpdateRenderScript()
	{
		if (this == m_cActiveScript) {
			if (m_fAlpha < 0.0001f) {
				m_cActiveScript = null;
			}
		} else {
			if (m_fAlpha >= 0.0001f) {
				if (null == m_cActiveScript) {
					m_cActiveScript = this;
				} else if (m_cActiveScript.GetComponent<Camera>().depth <= GetComponent<Camera>().depth) { 
					m_cActiveScript = this;
				}
			}
		}
	}

	override protected RenderTexture		PrePostEffect(RenderTexture srcTexture)
	{
		// Cameras that are not active, or hold no effect reference, pass the image through
		// unchanged.
		if (m_cActiveScript != this || m_isAllocPE == false) {
			return srcTexture;
		}
		
		m_cPS_Effect_Instance.m_fAlpha = m_fAlpha;
		m_cPS_Effect_Instance.m_cUV = m_cUV;
		return m_cPS_Effect_Instance.Render(srcTexture);
	}

}
