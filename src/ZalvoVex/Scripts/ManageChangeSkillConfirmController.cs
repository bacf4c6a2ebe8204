/*
 * A yes/no dialog that previews a skill change. init takes the new slots, the old slots and the
 * card's learnable skills, then places a mini card for each new slot. Beside any slot whose skill
 * would be lost it adds the old skill and raises a warning. Choose tells the receiving object to
 * ProceedChangeSkills, and both buttons close the dialog before the base handler runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class ManageChangeSkillConfirmController : KTUIYesNo
{
	public SkillDetailMiniController masterSkillDetailMini;

	public Transform[] newSkillPos;

	public Transform[] oldSkillPos;

	public GameObject forgottenSkills;

	private int[] newSkills;

	private int[] oldSkills;

	private int[] hiddenSkills;

	public GameObject transferWarningText;

	public void init(int[] newSkills, int[] oldSkills, int[] hiddenSkills)
	{
		this.newSkills = newSkills;
		this.oldSkills = oldSkills;
		this.hiddenSkills = hiddenSkills;
		this.getSkillChangeMessage();
	}

	private void getSkillChangeMessage()
	{
		// Collects the nonzero new skills that also appear among the old ones, that is, skills
		// kept in some slot.
		List<int> list = new List<int>();
		for (int i = 0; i < 3; i++)
		{
			int num = this.newSkills[i];
			if (num != 0)
			{
				bool flag = false;
				for (int j = 0; j < 3; j++)
				{
					if (num == this.oldSkills[j])
					{
						flag = true;
						break;
					}
				}
				if (flag)
				{
					list.Add(num);
				}
			}
		}
		for (int k = 0; k < 3; k++)
		{
			SkillDetailMiniController skillDetailMiniController = UnityEngine.Object.Instantiate<SkillDetailMiniController>(this.masterSkillDetailMini, this.newSkillPos[k]);
			skillDetailMiniController.transform.localPosition = Vector3.zero;
			skillDetailMiniController.Init(this.newSkills[k], null, false);
			// An old skill is shown as forgotten only when it is not kept and not found in
			// hiddenSkills, with zero counting as a match once the loop runs. With old [4, 9, 0],
			// new [4, 12, 0] and hidden [4, 12]: slot 0 keeps 4, slot 1 shows 9 and the warning,
			// and slot 2's zero matches on the first pass.
			if (!list.Contains(this.oldSkills[k]))
			{
				bool flag2 = false;
				for (int l = 0; l < this.hiddenSkills.Length; l++)
				{
					if (this.hiddenSkills[l] == this.oldSkills[k] || this.oldSkills[k] == 0)
					{
						flag2 = true;
						break;
					}
				}
				if (!flag2)
				{
					this.transferWarningText.SetActive(true);
					this.forgottenSkills.SetActive(true);
					skillDetailMiniController = UnityEngine.Object.Instantiate<SkillDetailMiniController>(this.masterSkillDetailMini, this.oldSkillPos[k]);
					skillDetailMiniController.transform.localPosition = Vector3.zero;
					skillDetailMiniController.Init(this.oldSkills[k], null, false);
				}
			}
		}
	}

	/// <summary>
	/// Joins skill names with the localised comma and skips ids of zero or below. A skill whose
	/// base flag has the lowest bit set shows only its name; any other appends Lv and its level.
	/// </summary>
	private string getSkillNameDisplay(List<int> skills)
	{
		if (skills == null)
		{
			return string.Empty;
		}
		string text = string.Empty;
		for (int i = 0; i < skills.Count; i++)
		{
			if (skills[i] > 0)
			{
				ConstSkillData constSkillData = ConstData.Instance.skillData[skills[i]];
				ConstSkillBaseData constSkillBaseData = ConstData.Instance.skillBaseData[constSkillData.nSkillBaseId];
				if (!(constSkillData == null) && !(constSkillBaseData == null))
				{
					if (text.Length > 0)
					{
						text += LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_COMMA");
					}
					if ((constSkillBaseData.nSkillFlag & 1) > 0)
					{
						text += constSkillBaseData.name;
					}
					else
					{
						text = text + constSkillBaseData.name + "Lv" + constSkillData.nLevel;
					}
				}
			}
		}
		return text;
	}

	public override void OnPushButton(string name)
	{
		// Without a receiver, Choose neither sends nor closes.
		if (name == "Choose" && this.recieveObject != null)
		{
			this.recieveObject.SendMessage("ProceedChangeSkills", SendMessageOptions.DontRequireReceiver);
			this.Exit();
		}
		else if (name == "Cancel")
		{
			this.Exit();
		}
		base.OnPushButton(name);
	}
}
