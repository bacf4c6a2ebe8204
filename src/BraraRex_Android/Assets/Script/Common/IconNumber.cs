/*
 * Displays an integer as a centered row of sprite digits, one child GameObject per digit. Setting
 * value rebuilds the row at once, and OnStart builds it the first time. UpdateValue splits the
 * absolute value into digits with GetSeparateValue, sums the sprite widths to centre the row,
 * reuses or creates child objects slot by slot, and destroys children left over from a longer
 * previous value.
 */
using System;
using UnityEngine;

public class IconNumber : ExMonoBehaviour
{
	// インスペクタで設定
	public Sprite[] number_sprite;

	private GameObject[]	m_cNumbers;
	private int           m_nNumbers;

	/// <summary>
	/// Serves as both the number base and the capacity of m_cNumbers.
	/// </summary>
	private const int	MAX_SEPARATE_VALUE = 10;
	private int	m_nValue = 0;
	public int value
	{
		set { this.m_nValue = value; this.UpdateValue();        } 
		get { return this.m_nValue ; }
	}

	protected override void OnAwake()
	{
		base.OnAwake();

		m_cNumbers = new GameObject[ MAX_SEPARATE_VALUE ];
	}

	protected override void OnStart()
	{
		base.OnStart();

		UpdateValue();
	}

	/// <summary>
	/// The sign is dropped, so -42 displays as 42.
	/// </summary>
	private int	GetNumber()
	{
		return( Mathf.Abs( m_nValue ) );
	}
	/// <summary>
	/// Counts the digits; 305 gives 3. A value of 0 counts 0 and is raised to 1 so that a single 0
	/// is drawn.
	/// </summary>
	private int	GetLength()
	{
		int	nLength = 0;
		for( int nNumber = GetNumber() ;nNumber > 0;nNumber /= MAX_SEPARATE_VALUE )
		{
			nLength ++;
		}
		return( GameMath.MinMax<int>( nLength , 1 , MAX_SEPARATE_VALUE ) );
	}
	private int[]	GetSeparateValue()
	{
		int	nLength = GetLength();
		int	nNumber = GetNumber();
		int[]	vSepLine = new int [ nLength ];
		vSepLine[ nLength - 1 ] = 0;						// 固定で前に0をいれないと、００になってしまう
		// Fills from the last index backwards, so 305 becomes [3, 0, 5], with the highest digit
		// first.
		for( int nCounter = nLength ;nCounter -- > 0;)
		{
			// 最下位桁から順にスライスする
			vSepLine[ nCounter ] = nNumber % MAX_SEPARATE_VALUE;
			nNumber /= MAX_SEPARATE_VALUE;
		}
		return( vSepLine );
	}

	private void UpdateValue()
	{
		Sprite[] sprites = this.number_sprite;
		if( sprites == null ) { return; }
		// 指定した数値を配列に分解する
		// 分解したものをスプライトにして表示させる
		int[]	nSeparateValue = GetSeparateValue();
		float	fAllLength = 0;
		// Widths are scaled by 0.01 from sprite pixels.
		for( int nCounter = 0 ;nCounter < nSeparateValue.Length ;nCounter ++ )
		{
			int nIndex = nSeparateValue[ nCounter ];
			fAllLength += sprites[ nIndex ].rect.width * 0.01f;
		}
		float	fOffset = -fAllLength * 0.5f;						// 表示座標が中央調整なのでオフセットを求める
		for( int nCounter = 0 ;nCounter < nSeparateValue.Length ;nCounter ++ )
		{
			int nIndex = nSeparateValue[ nCounter ];

			SpriteRenderer	cSpriteRenderer;

			// Child objects are created only on first use and are then reused on later updates.
			if( m_cNumbers[ nCounter ] == null )
			{
				m_cNumbers[ nCounter ] = new GameObject();
				m_cNumbers[ nCounter ].transform.parent = base.transform;
				cSpriteRenderer = m_cNumbers[ nCounter ].AddSpriteRenderer();
				m_cNumbers[ nCounter ].SetLayerChildAll( gameObject , 0 );
				m_cNumbers[ nCounter ].transform.localScale = Vector3.one;
				m_cNumbers[ nCounter ].GetComponent<Renderer>().enabled = true;
			}
			else
			{
				cSpriteRenderer = m_cNumbers[ nCounter ].GetComponent<Renderer>() as SpriteRenderer;
			}
			m_cNumbers[ nCounter ].name = "Num" + nSeparateValue[ nCounter ];
			cSpriteRenderer.sprite = sprites[ nIndex ];
			// The offset advances before each digit is placed. With two digits of width 0.5, it
			// starts at -0.5, and the digits land at 0.0 and 0.5.
			fOffset += sprites[ nIndex ].rect.width * 0.01f;
			m_cNumbers[ nCounter ].transform.localPosition = new Vector3( fOffset , 0 , 0 );
		}
		// Destroys children beyond the new digit count, for example two of them when 123 changes
		// to 7.
		for( int nCounter = nSeparateValue.Length ;nCounter < m_nNumbers ;nCounter ++ )
		{
			if( m_cNumbers[ nCounter ] != null )
			{
				UnityEngine.Object.Destroy( m_cNumbers[ nCounter ] );
				m_cNumbers[ nCounter ] = null;
			}
		}
		m_nNumbers = nSeparateValue.Length;
	}
}
