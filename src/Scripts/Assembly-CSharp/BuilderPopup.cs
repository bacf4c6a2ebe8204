/*
 * Confirmation popup for a building under construction. Finish and Stop each raise a yes/no
 * dialog, and a yes calls back OnBuilderFinish or OnBuilderCancel, which pass the stored data to
 * Village and close the popup. Init must run before a callback fires, since both read
 * buildingData.
 */
using TMPro;
using UnityEngine;

public class BuilderPopup : KTUIYesNo
{
	public VillageBuildingData buildingData { get; private set; }

	public void Init(VillageBuildingData buildingData)
	{
		this.buildingData = buildingData;
	}

	public override void OnPushButton(string name)
	{
		base.OnPushButton(name);
		if (name == "Finish")
		{
			// The quoted cost is the price of the FINISH_BUILD entry in Village's command lookup.
			int nPrice = Village.Instance().KobanCommandLookup[KobanCommandType.FINISH_BUILD].nPrice;
			string title = LocalizationManager.GetValue("MSG_VILLAGE_DIALOGHEADER_FACILITY_INSTANT");
			string contents = string.Format(LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_FACILITY_INSTANT_YN"), nPrice);
			KTUIRoot.YesNo(title, contents, base.gameObject, "OnBuilderFinish");
		}
		else if (name == "Stop")
		{
			string title = LocalizationManager.GetValue("MSG_VILLAGE_DIALOGHEADER_FACILITY_STOP");
			string contents2 = LocalizationManager.GetValue("MSG_VILLAGE_DIALOGBODY_FACILITY_STOP_YN");
			KTUIRoot.YesNo(title, contents2, base.gameObject, "OnBuilderCancel");
		}
	}

	public void OnBuilderFinish()
	{
		Village.Instance().OnBuilderFinish(buildingData);
		Exit();
	}

	public void OnBuilderCancel()
	{
		Village.Instance().OnBuilderCancel(buildingData);
		Exit();
	}
}
