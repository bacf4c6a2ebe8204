/*
 * Builds a list of skill entries from a prefab under content, one per positive skill ID. Init
 * stores the receiver and toggle group, hides entries for skills already in curSkillIds, and adds
 * drag support only when draggable is set. ReInit destroys every child of content and rebuilds the
 * list from new IDs with the stored receiver and group, always adding drag support and showing
 * every entry. Init must run before ReInit so those stored values exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewSkillListController : MonoBehaviour {
    public SkillDetailMiniController masterSkillDetailMini;

	//	親Obj
	public Transform content;

	//	スキルリスト
	public List<SkillDetailMiniController> listSkillDetailMini;

	private GameObject receiver;
	private KTUIToggleGroup toggleGrp;

	public void Init(int[] newSkillIds, int[] curSkillIds, GameObject rcv, bool draggable, KTUIToggleGroup tgg)
	{
		listSkillDetailMini = new List<SkillDetailMiniController>();

		receiver = rcv;
		toggleGrp = tgg;

		// With a null array the list stays empty, but the receiver and group are already stored
		// for ReInit.
		if (newSkillIds == null) return;
		
		// j counts created entries so listSkillDetailMini[j] is the one just added; IDs of 0 or
		// less are skipped, e.g. {5,0,7} creates entries 0 and 1.
		int j = 0;
		for (int i = 0; i < newSkillIds.Length; i++)
		{
			if (newSkillIds[i] > 0)
			{
				bool addable = true;

				//	すでに覚えている能力と同じかチェックする
				for (int k = 0; k < curSkillIds.Length; k++)
				{
					if (curSkillIds[k] == newSkillIds[i])
					{
						//	そのスキルは表示しないで処理を抜ける
						addable = false;
						break;
					}
				}

				// Already-known skills are still created, then deactivated below, so j stays in
				// step with the list.
				listSkillDetailMini.Add(Instantiate<SkillDetailMiniController>(masterSkillDetailMini, content));
				listSkillDetailMini[j].Init(newSkillIds[i], rcv, true);
				listSkillDetailMini[j].ktToggle.Group = tgg;
				listSkillDetailMini[j].autoToggle = false;
				
				listSkillDetailMini[j].transform.localPosition = Vector3.zero;
				listSkillDetailMini[j].name = "LearnSkill_" + newSkillIds[i];

				if (draggable)
				{
					listSkillDetailMini[j].gameObject.AddComponent<SkillNameDrag>();
					// The drag handler is linked to the receiver's ManageSkillConfirmController.
					listSkillDetailMini[j].gameObject.GetComponent<SkillNameDrag>().manageSkillConfirmController = rcv.GetComponent<ManageSkillConfirmController>();
				}

				//	addableではない場合、非表示にする。
				if (!addable)
				{
					listSkillDetailMini[j].gameObject.SetActive(false);
				}
				
				j++;
			}
        }
	}

    public void ReInit(int[] newSkillIds)
    {
        //  以前のスキルのリストは消す
        foreach (Transform g in content)
		{
			// Unity destroys these objects at the end of the frame, so the old children stay under
			// content until then while the new entries are added.
			Destroy(g.gameObject);
		}
        listSkillDetailMini = new List<SkillDetailMiniController>();
        if (newSkillIds == null) return;
        int j = 0;
        for (int i = 0; i < newSkillIds.Length; i++)
        {
            if (newSkillIds[i] > 0)
            {
                listSkillDetailMini.Add(
                    Instantiate<SkillDetailMiniController>(masterSkillDetailMini, content)
                );
                listSkillDetailMini[j].Init(newSkillIds[i], receiver, true);
                listSkillDetailMini[j].ktToggle.Group = toggleGrp;
                listSkillDetailMini[j].transform.localPosition = Vector3.zero;
                listSkillDetailMini[j].name = "LearnSkill_" + newSkillIds[i];

                listSkillDetailMini[j].gameObject.AddComponent<SkillNameDrag>();
                listSkillDetailMini[j].gameObject.GetComponent<SkillNameDrag>().manageSkillConfirmController = receiver.GetComponent<ManageSkillConfirmController>();
                j++;
            }
        }
    }
}
