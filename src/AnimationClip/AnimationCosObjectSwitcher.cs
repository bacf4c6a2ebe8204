/*
 * Shows one object of a list at a time, driven by AnimationCos. SetList stores the list, enables
 * the AnimationCos on the same object with m_nSyncCount set to the list length, and shows the
 * first entry. Each OnAnimationCosLoop message then activates the entry at the given index and
 * deactivates the rest.
 */
using UnityEngine;

public class AnimationCosObjectSwitcher : MonoBehaviour
{

    private GameObject[] asObjList;

    public void SetList(GameObject[] list)
    {
        asObjList = list;

        Init();
    }

    private void Init()
    {
        AnimationCos anim = gameObject.GetComponent<AnimationCos>();
        if (anim != null)
        {
            anim.enabled = true;
            anim.m_nSyncCount = asObjList.Length;
        }
        ToggleObj(0);
    }

    /// <summary>
    /// アニメ描画1周時コールバック
    /// </summary>
    /// <param name="index">呼び出す際の添え字</param>
    public void OnAnimationCosLoop(int index)
    {
        ToggleObj(index);
    }

    public void ToggleObj(int index)
    {
        // Lists with one entry or none are left untouched, and null entries are skipped.
        if (asObjList != null && asObjList.Length > 1)
        {
            index %= asObjList.Length;

            for (int i = 0; i < asObjList.Length; ++i)
            {
                if (asObjList[i] != null)
                    asObjList[i].SetActive(index == i);
            }
        }
    }
}
