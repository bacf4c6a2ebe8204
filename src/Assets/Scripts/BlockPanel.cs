/*
 * On Awake, publishes its GameObject through the static instance field and hides it until other
 * code activates it.
 */
using UnityEngine;

public class BlockPanel : MonoBehaviour
{
    public static GameObject instance;

    public  BlockPanel()
    {
    }
    void Awake()
    {
        instance = this.gameObject;
        this.gameObject.SetActive(false);
    }

    void Start ()
    {
	}

	void Update ()
    {
	}
}
