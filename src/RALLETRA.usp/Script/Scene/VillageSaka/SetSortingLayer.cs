/*
 * Pushes a sorting layer name and order onto this object's Renderer and, when isChild is set, onto
 * renderers further down the hierarchy. The property setters mark the component dirty only when a
 * value really changes. Setup, called from Start and every Update, does its work only while the
 * component is dirty, then clears the flag.
 */
using UnityEngine;


public class SetSortingLayer : MonoBehaviour
{
    /// <summary>
    /// Sorting OrderInLayer.
    /// </summary>
    [SerializeField]
    private int orderInLayer;
    /// <summary>
    /// Editing the serialized field in the Inspector does not set the dirty flag; only this setter
    /// and SortingLayer's do.
    /// </summary>
    public int OrderInLayer
    {
        get
        {
            return this.orderInLayer;
        }
        set
        {
            if (orderInLayer != value)
            {
                orderInLayer = value;
                isNeedUpdate = true;
            }
        }
    }

    /// <summary>
    /// Child Setup SortingLayerName and OrderInLayer .
    /// </summary>
    public bool isChild;
    /// <summary>
    /// Lock Setup(Debug)
    /// </summary>
    public bool isLock;
    /// <summary>
    /// NeedUpdate
    /// </summary>
    [SerializeField]
    private bool isNeedUpdate = true;

    /// <summary>
    /// Sorting Layer.
    /// </summary>
    [SerializeField]
    private string sortingLayer = "Default";

    public string SortingLayer
    {
        get
        {
            return this.sortingLayer;
        }
        set
        {
            if (sortingLayer != value)
            {
                sortingLayer = value;
                isNeedUpdate = true;
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        Setup();
    }

    // Update is called once per frame
    void Update()
    {
        Setup();
    }

    public void Setup()
    {
        if (isNeedUpdate)
        {
            if (sortingLayer == string.Empty)
                Debug.LogWarning("SetSortingLayer:sortingLayer is Empty in '" + gameObject.GetFullName("/") + "'");

            if (GetComponent<Renderer>() != null)
            {
                // A null or empty layer name leaves the renderer's current layer in place but
                // still applies the order; the empty case is also logged above.
                if (sortingLayer != null && sortingLayer != string.Empty)
                {
                    GetComponent<Renderer>().sortingLayerName = sortingLayer;
                }

                GetComponent<Renderer>().sortingOrder = orderInLayer;
            }

            if (isChild)
            {
                SetupChild(this.transform);
            }

            isNeedUpdate = false;
        }
    }

    private void SetupChild(Transform trans)
    {
        Transform child;
        SetSortingLayer sortingLayerSetting;
        foreach (Transform t in trans)
        {
            child = t;
            sortingLayerSetting = child.GetComponent<SetSortingLayer>();
            // A descendant with its own SetSortingLayer is skipped along with its whole subtree,
            // leaving those objects to that component.
            if (sortingLayerSetting == null)
            {
                if (child.GetComponent<Renderer>() != null)
                {
                    if (sortingLayer != null && sortingLayer != string.Empty)
                    {
                        child.GetComponent<Renderer>().sortingLayerName = sortingLayer;
                    }

                    child.GetComponent<Renderer>().sortingOrder = orderInLayer;
                }
                SetupChild(child.transform);
            }
        }
    }

    /// <summary>
    /// Applies the values to descendants again without checking the dirty flag, e.g. after children
    /// were added under an object whose values have not changed.
    /// </summary>
    public void UpdateChildSortingLayer()
    {
        if (isChild)
        {
            SetupChild(this.transform);
        }
    }
}
