/*
 * Fills a content area with one ShrineDropDetailController per reward. The rewards come from
 * first-clear and other drop lists, reward data, drop data, or an encoded drop string. Each Init
 * overload replaces dropList, parents the new entries under content, and marks the layout for
 * rebuild so positions are recalculated. RevealQuick then opens every listed entry without
 * animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShrineDropListController : MonoBehaviour
{
    public 	ShrineDropDetailController 	masterDrop;
    [HideInInspector]
    public List<ShrineDropDetailController>     dropList;

    public	Transform		content;

	/// <summary>
	/// Does not remove children already under content, so calling it again adds to them while
	/// dropList holds only the new entries.
	/// </summary>
	public void Init(List<DropListData> firstClear, List<DropListData> others)
    {
        dropList = new List<ShrineDropDetailController>();
        // Returns early only when both lists are null or empty.
        if (firstClear == null  || firstClear.Count == 0)
        {
            if(others == null || others.Count == 0)
            {
                return;
            }
        }
        if (firstClear != null)
        {
            foreach (DropListData drop in firstClear)
            {
                ShrineDropDetailController sdr = Instantiate(masterDrop);
                sdr.drop = drop;
                // First-clear rewards are marked with firstReward and come before the others.
                sdr.firstReward.SetActive(true);
                sdr.transform.SetParent(content, false);
                dropList.Add(sdr);
            }
        }
        if (others != null)
        {
            foreach (DropListData drop in others)
            {
                ShrineDropDetailController sdr = Instantiate(masterDrop);
                sdr.drop = drop;
                sdr.transform.SetParent(content, false);
                dropList.Add(sdr);
            }
        }
        LayoutRebuilder.MarkLayoutForRebuild(content.GetComponent<RectTransform>());
    }
    public void Init(RewardData[] rewardData)
    {
        dropList = new List<ShrineDropDetailController>();
        // A null array returns with an empty dropList but leaves existing children in place.
        if (rewardData == null)
        {
            return;
        }
        foreach (Transform childTran in content)
        {
            // Destroy takes effect at the end of the frame, so the old children remain under
            // content until then.
            Destroy(childTran.gameObject);
        }
        foreach (RewardData drop in rewardData)
        {
            ShrineDropDetailController sdr = Instantiate(masterDrop);
            sdr.drop = new DropListData(drop);
            sdr.transform.SetParent(content, false);
            dropList.Add(sdr);
        }
        LayoutRebuilder.MarkLayoutForRebuild(content.GetComponent<RectTransform>());
    }
    public void Init(DropListData[] dropListData)
    {
        dropList = new List<ShrineDropDetailController>();
        if (dropListData == null)
        {
            return;
        }
        foreach (Transform childTran in content)
        {
            Destroy(childTran.gameObject);
        }
        foreach (DropListData drop in dropListData)
        {
            ShrineDropDetailController sdr = Instantiate(masterDrop);
            sdr.drop = drop;
            sdr.transform.SetParent(content, false);
            dropList.Add(sdr);
        }
        LayoutRebuilder.MarkLayoutForRebuild(content.GetComponent<RectTransform>());
    }
    /// <summary>
    /// Unlike the array overloads, this one keeps any children already under content.
    /// </summary>
    public void Init(string strDropList)
    {
        dropList = new List<ShrineDropDetailController>();

        foreach (var kitem in ShrineBattle.GetDropRewardsFromString(strDropList))
        {
            ShrineDropDetailController sdr = Instantiate(masterDrop);
            // Each key is split at '-' into two integers that become the first and second
            // arguments of DropListData, and the value is the third; a key "2-105" gives 2 and
            // 105.
            sdr.drop = new DropListData(kitem.Key.SplitNameInt(0, '-'), kitem.Key.SplitNameInt(1, '-'), kitem.Value);
            sdr.transform.SetParent(content, false);
            dropList.Add(sdr);
        }
        LayoutRebuilder.MarkLayoutForRebuild(content.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Reveals only the entries from the most recent Init, as listed in dropList.
    /// </summary>
    public void RevealQuick()        
	{
        for (int loop = 0; loop < dropList.Count; ++loop)
        {
            dropList[loop].revealDropDetailQuick();
        }
    }
}
