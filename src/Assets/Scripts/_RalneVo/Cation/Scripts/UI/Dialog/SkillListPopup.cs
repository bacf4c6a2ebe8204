/*
 * Shows a card's three skills and, when allowed, lets the player reorder them by dragging. Start
 * stores each slot's rect, centred on that slot's starting local position. The CardData Init fills
 * the slots and adds a SkillDetailDrag to each, unless the card's isActionFlag is set. OnDrag
 * moves the dragged entry in skillDetailList to the nearest slot index. On Close, DoSkillSwap
 * compares the list order with nSkillIndex and sends the new order to the server only if it
 * changed.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class SkillListPopup : MonoBehaviour
{
	[SerializeField]
	private List<SkillDetail> skillDetailList		= new List<SkillDetail>();
	private CardData	cardData					= null;
	private CardDetail	cardDetail					= null;
	private Rect[]		skillRect					= new Rect[3];

	public TMP_Text		warningText					= null;

	void Start()
	{
		for(int i = 0;i < 3;i++)
		{
			skillRect[i]		= (skillDetailList[i].transform as RectTransform).rect;
			// Centring each rect on the slot's local position lets OnDrag test positions in the
			// parent's local space.
			skillRect[i].center	= skillDetailList[i].transform.localPosition;
		}
	}

	public void Init(CardData cardData, CardDetail cardDetail)
	{
		this.cardData	= cardData;
		this.cardDetail	= cardDetail;

		// With isActionFlag set, a warning is shown and no drag components are added, so the order
		// can't change.
		if(cardData.isActionFlag == true)
		{
			warningText.text	= LocalizationManager.instance.GetLocalizedValue("MSG_SKILL_DIALOGBODY_WARNING_ACTIVE_BUSHO");
		}
		else
		{
			warningText.text	= LocalizationManager.instance.GetLocalizedValue("MSG_SKILL_DIALOGBODY_SWITCH_ORDER");
		}

		for(int i = 0;i < 3;i++)
		{
			skillDetailList[i].Init(cardData.nSkillIndex[i], false);

			if(cardData.isActionFlag == true)
			{
				continue;
			}

			SkillDetailDrag		drag	= skillDetailList[i].gameObject.AddComponent<SkillDetailDrag>();
			drag.Init(this, i);
		}
	}
	/// <summary>
	/// Display-only overload for constant card data: slot 0 gets the initial skill and the other
	/// two get 0; cardData stays null, so Close just exits.
	/// </summary>
	public void Init(ConstCardData cardData)
	{
		skillDetailList[0].Init(cardData.nInitSkill, false);
		skillDetailList[1].Init(0, false);
		skillDetailList[2].Init(0, false);

		warningText.gameObject.SetActive(false);
	}

	public void OnDrag(int currentID)
	{
		// Nothing reorders until the dragged item leaves its own slot rect.
		if(skillRect[currentID].Contains(skillDetailList[currentID].transform.localPosition) == false)
		{
			float	minDistance		= float.MaxValue;
			int		nearID			= 0;
			for(int i = 0;i < 3;i++)
			{
				float	distance	= Vector3.Distance(skillRect[i].center, skillDetailList[currentID].transform.localPosition);
				if(minDistance > distance)
				{
					minDistance	= distance;
					nearID		= i;
				}
			}

			SkillDetail	current	= skillDetailList[currentID];
			skillDetailList.Remove(current);
			// Example: dragging slot 0 nearest to slot 2's centre moves it to index 2; the other
			// two shift to indexes 0 and 1 and slide to those slots' y.
			skillDetailList.Insert(nearID, current);

			for(int i = 0;i < 3;i++)
			{
				if(i != nearID)
				{
					skillDetailList[i].transform.DOLocalMoveY(skillRect[i].center.y, 0.2f);
				}

				// Drag ids are renumbered so each SkillDetailDrag reports its entry's new index on
				// the next call.
				skillDetailList[i].GetComponent<SkillDetailDrag>().id	= i;
			}
		}
	}
	public void OnEndDrag(int currentID)
	{
		// On release, the dragged item snaps to its current slot's y.
		skillDetailList[currentID].transform.DOLocalMoveY(skillRect[currentID].center.y, 0.2f);
	}

	public void OnPushButton(string name)
	{
		if(name == "Close")
		{
			if(cardData == null)
			{
				GetComponent<KTUIYesNo>().Exit();
			}
			else
			{
				StartCoroutine(DoSkillSwap());
			}
		}
	}

	public IEnumerator DoSkillSwap()
	{
		bool	isChanged	= false;
		for(int i = 0;i < 3;i++)
		{
			if(cardData.nSkillIndex[i] != skillDetailList[i].skillID)
			{
				// The new order is written into cardData before the request, then overwritten with
				// the server's card data on success.
				cardData.nSkillIndex[i]		= skillDetailList[i].skillID;
				isChanged					= true;
			}
		}

		if(isChanged == true)
		{
			AsyncProcess    asyncProcess    = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_DoSkillSwap, NetworkReceiveData_DoSkillSwap>(new NetworkSendData_DoSkillSwap(cardData.uniqueID, cardData.nSkillIndex)));
			yield return asyncProcess.WaitEnd();
			
			if(asyncProcess.isSuccess == true)
			{
				AsyncProcess_ResultData_Network<NetworkReceiveData_DoSkillSwap>	data	= asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_DoSkillSwap>;
				cardData.RecieveData(data.recieveData.cd);
				cardDetail.OnSkillRefresh();
			}
			else
			{
				CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode, true);
			}
		}

		GetComponent<KTUIYesNo>().Exit();
	}
}
