// 決戦のお題の判定
public static class WrestleTheme
{
	// デッキの全武将がお題を満たすか
	public static bool checkWrestleTheme(DeckData deck, WrestleMainTheme theme)
	{
		if (deck == null) return false;
		if (theme == WrestleMainTheme.NONE) return true;

		// Subtracting YARI_ONLY gives the military type: YARI_ONLY becomes 0, KIBA_ONLY 1 and
		// TEPPO_ONLY 2.
		int milType = (int)theme - (int)WrestleMainTheme.YARI_ONLY;	// DumController.Military の順
		for (int i = 0; i < 5; i++)
		{
			uint uid = deck.GetCardUniqueID(i);
			// Empty slots (uid 0) and cards without base data are skipped, so an empty deck passes
			// the check.
			if (uid == 0) continue;

			CardData card = GameData.Instance.cardData.GetCardFromUniqueID(uid);
			if (card == null || card.cardBaseData == null) continue;
			if (card.cardBaseData.nMilType != milType) return false;
		}
		return true;
	}
}
