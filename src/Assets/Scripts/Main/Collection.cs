/*
 * At scene awake, gathers each card base that at least one released card points to and exposes the
 * scene as a static instance, so list entries can reach its shared detail panel. The instance is
 * cleared on destroy, and the Back button returns to the menu.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Stores;

public class Collection : SceneMainBase
{
    public static Collection Instance { get; private set; }

    [HideInInspector]
    public List<ConstCardBaseData> releasedCardList = new List<ConstCardBaseData>();
    [HideInInspector]
    public List<int> releasedCardIDList = new List<int>();
    public IndividualDetail individualDetail;


    protected override void OnAwake()
    {
        base.OnAwake();
        Instance = this;

        // 解放済みカードのリストアップ
        for (int i = 1; i < ConstData.Instance.cardData.Length; i++)
        {
            // Scanning starts at index 1, so entry 0 is never listed.
            ConstCardData cardData = ConstData.Instance.cardData[i];
            // Stops at the first null entry, so cards after a gap are never considered.
            if (cardData == null)
            {
                break;
            }
            if (cardData.nReleaseFlag != 0)
            {
                ConstCardBaseData cardBaseData = ConstData.Instance.cardBaseData[cardData.nCardBaseId];
                // Several cards can share one base, so this keeps each base once and keeps both
                // lists index-aligned.
                if (!releasedCardList.Contains(cardBaseData))
                {
                    releasedCardList.Add(cardBaseData);
                    releasedCardIDList.Add(cardBaseData.id);
                }
            }
        }
    }

    protected override void OnDestroyCalled()
    {
        // Cleared so that no Individual reaches a destroyed scene.
        Instance = null;
        base.OnDestroyCalled();
    }
    public void OnPushButton(string name)
    {
        switch (name)
        {
            case "Back":
                CationGameController.Instance.SceneReply_GoMenu();
                break;
        }
    }
}
