/*
 * Holds a deck copied from a server message. RecieveData takes a MockDeckData.NetworkData, copies
 * ldr, fid and the five jsid values, and builds a fresh CardData array from the received card
 * entries. getJointSkills then returns the five jsid values in order.
 */
using System.Collections.Generic;
using UnityEngine;

public class MockDeckData : SavedBaseData
{
	public byte ldr;	// アカウント主のデッキの時はcharaIndexを表す。
	public byte fid;
	public CardData[] cards;
	public int jsid1;
	public int jsid2;
	public int jsid3;
	public int jsid4;
	public int jsid5;

	public MockDeckData():base(){}

	public override SavedBaseData RecieveData(SavedBaseData.NetworkData_Base _data)
	{
		NetworkData recieveData = _data as NetworkData;

		ldr = recieveData.ldr;
		fid = recieveData.fid;
		// The array is sized to the received card count, so cards in the message must not be null.
		// The SavedBaseDataExtension.RecieveData array helper then fills it with one CardData per
		// entry.
		cards = new CardData[recieveData.cards.Length];
		cards.RecieveData(recieveData.cards);
		jsid1 = recieveData.jsid1;
		jsid2 = recieveData.jsid2;
		jsid3 = recieveData.jsid3;
		jsid4 = recieveData.jsid4;
		jsid5 = recieveData.jsid5;

		return this;
	}

	/// <summary>
	/// Returns jsid1 through jsid5 in that order, zeros included, so the result always has five
	/// elements.
	/// </summary>
	public int[] getJointSkills()
	{
		List<int> jointSkills = new List<int> ();

		jointSkills.Add (jsid1);
		jointSkills.Add (jsid2);
		jointSkills.Add (jsid3);
		jointSkills.Add (jsid4);
		jointSkills.Add (jsid5);

		return jointSkills.ToArray ();
	}

	public class NetworkData : NetworkData_Base
	{
		public byte ldr;
		public byte fid;
		public CardData.NetworkData[] cards;
		public int jsid1;
		public int jsid2;
		public int jsid3;
		public int jsid4;
		public int jsid5;
	}

}
