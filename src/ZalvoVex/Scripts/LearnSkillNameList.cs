/*
 * Builds the draggable list of learnable skill names and lets the owning window grey out, restore,
 * select or unselect entries by skill id. updateSkillName rebuilds the list from scratch, wiring
 * each entry to the message receiver and to the ManageSkillConfirmController that its
 * SkillNameDrag reports to.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LearnSkillNameList : MonoBehaviour
{
	public SkillName skillNameMaster;

	public Transform content;

	public ScrollRect scrollRect;

	public ManageSkillConfirmController manageSkillConfirmController;

	public GameObject messageReciever;

	private List<SkillName> listSkillName;

	private void Awake()
	{
		this.listSkillName = new List<SkillName>();
	}

	public void updateSkillName(int[] skillIds)
	{
		// Destroy is deferred to the end of the frame, so the old children still sit under content
		// while the new ones are added.
		foreach (Transform transform in this.content)
		{
			UnityEngine.Object.Destroy(transform.gameObject);
		}
		this.listSkillName.Clear();
		for (int i = 0; i < skillIds.Length; i++)
		{
			// Ids of zero or below are skipped, so empty slots produce no entry.
			if (skillIds[i] > 0)
			{
				SkillName skillName = UnityEngine.Object.Instantiate<SkillName>(this.skillNameMaster);
				skillName.transform.SetParent(this.content, false);
				skillName.UpdateSkillDetails(skillIds[i]);
				skillName.gameObject.SetLayerChildAll(base.gameObject, 11);
				skillName.messageReciever = this.messageReciever;
				// Entries are named LearnSkill_ plus the id, for example LearnSkill_42.
				skillName.name = "LearnSkill_" + skillIds[i];
				skillName.gameObject.AddComponent<SkillNameDrag>();
				skillName.gameObject.GetComponent<SkillNameDrag>().manageSkillConfirmController = this.manageSkillConfirmController;
				this.listSkillName.Add(skillName);
			}
		}
	}

	/// <summary>
	/// Every entry with a matching id is changed, both on the SkillName and on its drag component,
	/// so duplicates move together; an unknown id changes nothing.
	/// </summary>
	public void disableItem(int skillId)
	{
		foreach (SkillName skillName in this.listSkillName)
		{
			if (skillName.getSkillId() == skillId)
			{
				skillName.disable = true;
				skillName.GetComponent<SkillNameDrag>().disable = true;
			}
		}
	}

	public void enableItem(int skillId)
	{
		foreach (SkillName skillName in this.listSkillName)
		{
			if (skillName.getSkillId() == skillId)
			{
				skillName.disable = false;
				skillName.GetComponent<SkillNameDrag>().disable = false;
			}
		}
	}

	public void selectItem(int skillId)
	{
		foreach (SkillName skillName in this.listSkillName)
		{
			if (skillName.getSkillId() == skillId)
			{
				skillName.select();
			}
		}
	}

	public void unselectItem(int skillId)
	{
		foreach (SkillName skillName in this.listSkillName)
		{
			if (skillName.getSkillId() == skillId)
			{
				skillName.unselect();
			}
		}
	}
}
