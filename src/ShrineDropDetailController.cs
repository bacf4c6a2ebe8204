/*
 * Shows one reward as a treasure box that bursts open to reveal its content. init picks how the
 * reward is drawn from its type code dt: a card face for some types, a reward sprite for others,
 * or a village avatar resource. revealDropDetail plays a sound and tweens the burst and the box,
 * waits until the box has been deactivated, and then calls init. revealDropDetailQuick hides both
 * at once and calls init directly.
 */
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShrineDropDetailController : MonoBehaviour {
    public	GameObject 		    treasureBox;
    public	GameObject 		    explosion;
    public	GameObject 		    firstReward;
    public	DropListData 	    drop;
    public	CardFace            masterCardFace;
    public 	Transform		    cardFacePos;

    public  GameObject          itemBase;
    public	Image			    item;

    public  TextMeshProUGUI count;

    VillageInstitution institution;

    public KTUIYesNo tempPopup;

	// Use this for initialization
	void Start () {
		
	}


    public void init()
    {
        itemBase.SetActive(true);
        // Types without a case below leave the item base active and the item image as it was.
        switch (drop.dt)
        {
            case 8:
            case 10:
                {
                    CardFace card = Instantiate(masterCardFace, cardFacePos);
                    card.transform.localPosition = Vector3.zero;
                    card.SetCardFace(new TrainingMaterial(drop.di, (RewardTypeEnum)drop.dt));
                    itemBase.SetActive(false);
                }
                break;
            case 3:
            case 6:
            case 7:
            case 12:
            case 13:
            case 15:
            case 16:
                {
                    item.gameObject.SetActive(true);
                    item.sprite = SpriteCorrecter.GetReward(drop.dt, drop.di, drop.nm);
                }
                break;
            case 1:
            case 4:
            case 5:
                {
                    item.gameObject.SetActive(true);
                    // These types pass 0 instead of drop.di as the id.
                    item.sprite = SpriteCorrecter.GetReward(drop.dt, 0, drop.nm);
                }
                break;
            case 2:
            case 18:
                {
                    CardFace card = Instantiate(masterCardFace, cardFacePos);
                    card.transform.localPosition = Vector3.zero;
                    // drop.di indexes the card master data directly.
                    card.SetCardFace(ConstData.Instance.cardData[drop.di]);
                    itemBase.SetActive(false);
                    card.HideAllDetails();
                }
                break;
            case 11:
                {
                    item.gameObject.SetActive(true);

                    // The component is added once and reused on later calls for the same object.
                    if(institution == null)
                    {
                        institution = item.gameObject.AddComponent<VillageInstitution>();
                    }

                    ConstVillageAvatarData villageAvatarData = ConstData.Instance.villageAvatarData[drop.di];
                    institution.SetResource(villageAvatarData.nSetID, villageAvatarData.nTypeID);
                }
                break;
        }
        // Removes the avatar component when this object is shown again with a different type, so
        // it does not stay attached after the type changes.
        if(drop.dt != 11 && institution != null)
        {
            Destroy(institution);
            institution = null;
        }
        // A count above one is shown as text; for example, nm 3 gives "x3".
        if (drop.nm > 1)
        {
            count.gameObject.SetActive(true);
            count.text = "x" + drop.nm;
        }
        // Resets the burst to scale 0, which also hides it again when init runs at the end of an
        // animated reveal.
        explosion.transform.localScale = Vector3.zero;
    }

    public IEnumerator	revealDropDetail()
	{
        SoundManager.Instance.PlaySE(SE_ID.G_062);
        // The burst grows to twice its size in 0.15 s, and the box then shrinks away over the next
        // 0.15 s, starting once the burst has finished.
        explosion.transform.DOScale(Vector3.one*2,0.15f).SetEase(Ease.InCubic);
        treasureBox.transform.DOScale(Vector3.zero,0.15f).SetEase(Ease.InBack).SetDelay(0.15f)
            .OnComplete(revealDone);
        // Waits one frame at a time until revealDone deactivates the box at the end of its tween.
        while (treasureBox.activeSelf)
        {
            yield return null;
        }
        init();
    }
    public void revealDropDetailQuick()
    {
        explosion.gameObject.SetActive(false);
        treasureBox.gameObject.SetActive(false);
        init();
    }

    void revealDone()
    {
        treasureBox.SetActive(false);
    }
}
