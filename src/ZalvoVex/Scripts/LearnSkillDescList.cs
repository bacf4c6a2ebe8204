/*
 * Fills a scroll content with one SkillDescription copy per skill id, each parented in local space
 * and showing its id.
 */
using System.Collections.Generic;
using UnityEngine;

public class LearnSkillDescList : MonoBehaviour
{
	public SkillDescription skillDescriptionMaster;

	public Transform content;

	private List<SkillDescription> listSkillDescription;

	private void Awake()
	{
		this.listSkillDescription = new List<SkillDescription>();
	}

	/// <summary>
	/// Entries are only appended, so a second call adds to the earlier ones rather than replacing
	/// them.
	/// </summary>
	public void updateSkillDesc(int[] skillIds)
	{
		for (int i = 0; i < skillIds.Length; i++)
		{
			SkillDescription skillDescription = UnityEngine.Object.Instantiate<SkillDescription>(this.skillDescriptionMaster);
			skillDescription.transform.SetParent(this.content, false);
			skillDescription.UpdateSkillDetails(skillIds[i]);
			this.listSkillDescription.Add(skillDescription);
		}
	}
}
