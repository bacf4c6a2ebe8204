/*
 * Applies one color to every descendant, recursively, at Start and on the next Update after the
 * color property is assigned.
 */
using UnityEngine;
/// <summary>
/// 子オブジェに色を伝播させるためのスクリプト
/// </summary>
public class KTUISetChildColor : MonoBehaviour
{
	/// <summary>
	/// Starts true so the serialized color is applied at Start.
	/// </summary>
	bool isColorChange = true;
	[SerializeField]
	private Color __color = Color.white;
	
	public Color color{
		get{ return this.__color; }
		set{
			this.__color = value;
			this.isColorChange = true;
		}
	}

	void Start(){
		this.UpdateColor();
	}

	void Update(){
		this.UpdateColor();
	}
	
	private void UpdateColor(){
		if(this.isColorChange){
			//自分の子OBJにセット
			this.OnChangeColor(this.transform);
			this.isColorChange = false;
		}
	}
	
	private void OnChangeColor(Transform parent){
		//再帰的に色をつけていく
		foreach(Transform child in parent){
			child.gameObject.SetObjectColor(this.color);
			// Recursing here reaches grandchildren and deeper levels.
			this.OnChangeColor(child);
		}
	}
}
