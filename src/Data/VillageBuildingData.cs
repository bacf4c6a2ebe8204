/*
 * Models one village building. RecieveData copies a server ReceiveData payload into the n-prefixed
 * fields and the nested command, and CreateSendData builds the smaller SendData payload. Clone
 * copies the building along with its own command. The Get methods build localization keys from the
 * two-digit building type; the upgrade text also reads recovery rates for the current and next
 * level from ConstData. Equality compares only position and avatar.
 */
using System;

public class VillageBuildingData : SavedBaseData, IEquatable<VillageBuildingData>
{
	public class ReceiveData : SavedBaseData.NetworkData_Base
	{
		public int uid;

		public int tp;

		public int px;

		public int py;

		public int aid;

		public int lv;

		/// <summary>
		/// Hide flag as an integer: any value above zero means hidden, and zero or less means
		/// shown.
		/// </summary>
		public int ih;

		public string rc;

		public int vcid;

		public VillageCommandData.ReceiveData cm;

		public ReceiveData()
		{
			this.uid = 0;
			this.tp = 0;
			this.px = 0;
			this.py = 0;
			this.aid = 0;
			this.lv = 0;
			this.ih = 0;
			this.rc = string.Empty;
			this.vcid = 0;
			this.cm = new VillageCommandData.ReceiveData();
		}
	}

	public class SendData : SavedBaseData.NetworkData_Base
	{
		public int uid;

		public int px;

		public int py;

		public int aid;

		public int ih;

		public SendData()
		{
			this.uid = 0;
			this.px = 0;
			this.py = 0;
			this.aid = 0;
			this.ih = 0;
		}
	}

	public int nUniqueID;

	public int nType;

	public int nPosX;

	public int nPosY;

	public int nAvatarID;

	public int nLevel;

	public bool bIsHide;

	public string resourceCollected;

	public int nVisitingCardID;

	public VillageCommandData command;

	public VillageBuildingData()
	{
		this.nUniqueID = 0;
		this.nType = 0;
		this.nPosX = 0;
		this.nPosY = 0;
		this.nAvatarID = 0;
		this.nLevel = 0;
		this.bIsHide = false;
		this.resourceCollected = string.Empty;
		this.nVisitingCardID = 0;
		this.command = new VillageCommandData();
	}

	public override SavedBaseData RecieveData(SavedBaseData.NetworkData_Base _data)
	{
		// The as cast yields null for any payload that is not a VillageBuildingData.ReceiveData,
		// and the field reads below would then throw.
		VillageBuildingData.ReceiveData receiveData = _data as VillageBuildingData.ReceiveData;
		this.nUniqueID = receiveData.uid;
		this.nType = receiveData.tp;
		this.nPosX = receiveData.px;
		this.nPosY = receiveData.py;
		this.nAvatarID = receiveData.aid;
		this.nLevel = receiveData.lv;
		this.bIsHide = (receiveData.ih > 0);
		this.resourceCollected = receiveData.rc;
		this.nVisitingCardID = receiveData.vcid;
		// A null cm leaves the existing command unchanged instead of resetting it.
		if (receiveData.cm != null)
		{
			this.command.RecieveData(receiveData.cm);
		}
		return this;
	}

	/// <summary>
	/// Only uid, position, avatar and hide flag are sent; type, level, collected resources,
	/// visiting card and command are not included.
	/// </summary>
	public override SavedBaseData.NetworkData_Base CreateSendData()
	{
		return new VillageBuildingData.SendData
		{
			uid = this.nUniqueID,
			px = this.nPosX,
			py = this.nPosY,
			aid = this.nAvatarID,
			ih = (this.bIsHide ? 1 : 0)
		};
	}

	/// <summary>
	/// command is cloned, so editing the copy's command leaves this building's command unchanged;
	/// resourceCollected is an immutable string and can be shared.
	/// </summary>
	public VillageBuildingData Clone()
	{
		return new VillageBuildingData
		{
			nUniqueID = this.nUniqueID,
			nType = this.nType,
			nPosX = this.nPosX,
			nPosY = this.nPosY,
			nAvatarID = this.nAvatarID,
			nLevel = this.nLevel,
			bIsHide = this.bIsHide,
			resourceCollected = this.resourceCollected,
			nVisitingCardID = this.nVisitingCardID,
			command = this.command.Clone()
		};
	}

	/// <summary>
	/// Buildings with the same position and avatar count as equal even when uid, type or level
	/// differ.
	/// </summary>
	public bool Equals(VillageBuildingData other)
	{
		return this.nPosX == other.nPosX && this.nPosY == other.nPosY && this.nAvatarID == other.nAvatarID;
	}

	public string GetName()
	{
		// ToString("00") pads the type to two digits, so type 3 gives the key
		// MSG_VILLAGE_FACILITY_03.
		return LocalizationManager.GetValue("MSG_VILLAGE_FACILITY_" + this.nType.ToString("00"));
    }

	public string GetEffect()
	{
		return LocalizationManager.GetValue("MSG_VILLAGE_DESCRIPTION_" + this.nType.ToString("00"));
    }

	public string GetUpgradeEffect(bool isMaxLv = false)
	{
		ConstBuildingData constBuildingData = ConstData.Instance.buildingData[this.nType];
		ConstBuildingLevelData buildingLevelData = ConstData.Instance.buildingLevelData.GetBuildingLevelData(this.nType, this.nLevel);
		// At max level no next level is looked up, so only the current level's value is formatted.
		if (isMaxLv)
		{
			// Type 1 shows its recovery rate divided by 100 as a float, so a rate of 150 formats
			// as 1.5.
			if (this.nType == 1)
			{
				return string.Format(LocalizationManager.GetValue("MSG_VILLAGE_UPGRADE_MAX_" + this.nType.ToString("00")), (float)buildingLevelData.nRecoverRate / 100f);
			}
			if (constBuildingData.bDecorFlag)
			{
				return LocalizationManager.GetValue("MSG_VILLAGE_UPGRADE_MAX_" + this.nType.ToString("00"));
			}
			// For types that are neither type 1 nor decor, the rate is scaled by the village's
			// ResourceRecoveryBonus, divided by 100 and truncated: a rate of 50 with a bonus of
			// 120 gives 60.
			float num = (float)buildingLevelData.nRecoverRate * (float)Village.Instance().ResourceRecoveryBonus / 100f;
			return string.Format(LocalizationManager.GetValue("MSG_VILLAGE_UPGRADE_MAX_" + this.nType.ToString("00")), (int)num);
		}
		else
		{
			// The next level's row supplies the after-upgrade value, which fills the second format
			// argument.
			ConstBuildingLevelData buildingLevelData2 = ConstData.Instance.buildingLevelData.GetBuildingLevelData(this.nType, this.nLevel + 1);
			if (this.nType == 1)
			{
				return string.Format(LocalizationManager.GetValue("MSG_VILLAGE_UPGRADE_" + this.nType.ToString("00")), (float)buildingLevelData.nRecoverRate / 100f, (float)buildingLevelData2.nRecoverRate / 100f);
			}
			if (constBuildingData.bDecorFlag)
			{
				return LocalizationManager.GetValue("MSG_VILLAGE_UPGRADE_" + this.nType.ToString("00"));
			}
			float num2 = (float)buildingLevelData.nRecoverRate * (float)Village.Instance().ResourceRecoveryBonus / 100f;
			float num3 = (float)buildingLevelData2.nRecoverRate * (float)Village.Instance().ResourceRecoveryBonus / 100f;
			return string.Format(LocalizationManager.GetValue("MSG_VILLAGE_UPGRADE_" + this.nType.ToString("00")), (int)num2, (int)num3);
		}
	}
}
