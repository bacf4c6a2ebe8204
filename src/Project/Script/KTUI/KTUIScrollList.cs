/*
 * Fills a ScrollRect's content with one item per data entry, copied from a template and set up by
 * listItemInitFn. Items no longer needed are moved into an inactive pool child and reused before
 * any new copy is made. The occlusion component's layout is rebuilt after each render.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using System.Collections.Generic;

[RequireComponent(typeof(ScrollRect))]
public class KTUIScrollList : MonoBehaviour {
    public delegate void ScollListItemInitFn(GameObject listItem, System.Object data);

    /// <summary>
    /// Never returns null: a null value or an unset field becomes a no-op, so callers can invoke it
    /// without checks.
    /// </summary>
    public ScollListItemInitFn listItemInitFn {
        get {
            if (this._listItemInitFn == null) {
                return this._listItemInitFn = (GameObject o, System.Object d) => {
                };
            }
            return this._listItemInitFn;
        }
        set {
            if (value == null) {
                this._listItemInitFn = (GameObject o, System.Object d) => {
                };
            }
            else {
                this._listItemInitFn = value;
            }
        }
    }

    [SerializeField]
    GameObject listItemTemplate;

    ScollListItemInitFn _listItemInitFn;
    Transform _content;
    Transform content {
        get {
            if (this._content == null) {
                return this._content = GetComponent<ScrollRect>().content;
            }
            return this._content;
        }
    }

    System.Object[] _data;
    System.Object[] data {
        get {
            if (this._data == null) {
                return this._data = new System.Object[0];
            }
            return this._data;
        }
        set {
            if (value == null) {
                this._data = new System.Object[0];
            }
            else {
                this._data = value;
            }
        }
    }

    GameObject pool;
    List<GameObject> listItemPool;
    UI_ScrollRectOcclusion occlusion;

    void Awake() {
        this.pool = new GameObject("Pool");
        this.pool.transform.SetParent(this.gameObject.transform, false);
        // The pool object is inactive, so parked items are hidden with it.
        this.pool.SetActive(false);
        this.occlusion = this.gameObject.AddComponent<UI_ScrollRectOcclusion>();
    }

	public void updateData(System.Object[] d, bool scrollToTop = true) {
        this._data = d;
        this.renderList();
    }

    void renderList() {
        if(this.listItemTemplate == null) return;

        int i = 0, n = this.data.Length;
        // i only advances when a child is reused: moving a surplus child to the pool removes it
        // from content, so the same index then holds the next child. With 5 children and 3
        // entries, children 0 to 2 are refreshed and index 3 is parked twice.
        while (i < this.content.childCount) {
            Transform child = this.content.GetChild(i);
            if (i >= n) {
                child.SetParent(this.pool.transform, false);    //recycle
            } else {
                this.listItemInitFn.Invoke(child.gameObject, this.data[i++]);
            }
        }
        for (; i < n; i++) {
            GameObject listItem;
            if (this.pool.transform.childCount > 0) {
                listItem = this.pool.transform.GetChild(0).gameObject;
                listItem.transform.SetParent(this.content, false);
            }
            else {
                listItem = GameObject.Instantiate(listItemTemplate, this.content);
            }
			this.listItemInitFn.Invoke(listItem, this.data[i]);
        }
        this.occlusion.BuildLayout();
    }
	
	/// <summary>
	/// Re-applies the current data to the existing children in order, adding or removing none; data
	/// must have at least as many entries as content has children.
	/// </summary>
	public void refreshList() {
        int i = 0, n = this.data.Length;
        foreach (Transform child in this.content) {
            this.listItemInitFn.Invoke(child.gameObject, this.data[i++]);
        }
	}
}
