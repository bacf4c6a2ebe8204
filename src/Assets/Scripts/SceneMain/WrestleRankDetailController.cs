/*
 * Fills an entry's detail view. It creates a card face for the helper card under the given slot
 * with its details hidden, then writes the player's battle point, name and rank as text.
 */
using TMPro;
using UnityEngine;

public class WrestleRankDetailController : MonoBehaviour	// 武闘会のランキングで表示される使役妖怪の詳細
{
	public CardFace	masterCardFace;
	private CardFace face;
	public Transform facePos;
	public TMP_Text pointValue;
	public TMP_Text nameValue;
	public TMP_Text rankValue;

	public void Init(WrestleEntryPlayerData wrestleEntry)
	{
		face = Instantiate(masterCardFace, facePos);
		face.SetCardFace(wrestleEntry.helperCard, false);
		face.HideAllDetails();

		pointValue.text	= wrestleEntry.wrestlePlayer.battlePoint.ToString();
		nameValue.text	= wrestleEntry.wrestlePlayer.name;
		rankValue.text	= wrestleEntry.wrestlePlayer.rank.ToString();
	}
}
