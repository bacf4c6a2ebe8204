/*
 * Builds and refreshes a grid of material card faces under content, and plays a disappear
 * animation over the filled cards, and optionally a trainer, before removing those effect clips.
 * updateMaterialCardList creates the card faces on its first call, each with a list button whose
 * messages go to TrainingMainScene, and on later calls only clears and refills them. SetCanSelect
 * toggles those buttons. materialDematerialize is a coroutine that reads listCardFace, so
 * updateMaterialCardList must have populated it first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FTRuntime;
using System.Linq;

public class MaterialCardController : MonoBehaviour {
    public CardFace masterCardFrame;
    public List<CardFace> listCardFace;
    List<KTUIButton> listFaceBut;
    public SwfClipController masterDisappearMat;
    public List<SwfClipController> listDisappearMat;
    public Transform content;

    public GameObject TrainingMainScene;

    const int MATERIAL_IN_ROW = 5;


    /// <summary>
    /// Coroutine. When count is zero or less and there is no skillTrainer, it only waits 0.3
    /// seconds. Otherwise it spawns a disappear clip on each card that has cardData or a positive
    /// trainerId, and one on skillTrainer. Each clip is reparented to parentTransform and keeps its
    /// world position.
    /// </summary>
    public IEnumerator materialDematerialize(int count, Transform parentTransform, Transform skillTrainer = null) {
        if (count <= 0 && skillTrainer == null) {
            yield return new WaitForSeconds(0.3f);
            yield break;
        }
        listDisappearMat = new List<SwfClipController>();
        for (int i = 0; i < listCardFace.Count; i++) {
            if (listCardFace[i].cardData != null || listCardFace[i].trainerId > 0) {
                listDisappearMat.Add(Instantiate(masterDisappearMat,
                    listCardFace[i].transform));
                listDisappearMat[i].transform.SetParent(parentTransform, true);
            }
        }

        if (skillTrainer != null) {
            listDisappearMat.Add(Instantiate(masterDisappearMat,
                    skillTrainer));
            listDisappearMat[listDisappearMat.Count - 1].transform.SetParent(parentTransform, true);
        }

        // Only the first clip's isPlaying is polled. Once that clip stops, the coroutine resumes
        // and destroys the spawned clips.
        yield return new WaitWhile(() => {
            Debug.Log("IS PLAYING AGAIN");
            return listDisappearMat[0].isPlaying;
        });

        for (int i = 0; i < listCardFace.Count; i++) {
            if (listCardFace[i].cardData != null || listCardFace[i].trainerId > 0) {
                Destroy(listDisappearMat[i].gameObject);
            }
        }
        if (skillTrainer != null) {
            Destroy(listDisappearMat[listDisappearMat.Count - 1].gameObject);
        }
    }

    /// <summary>
    /// On the first call, when listCardFace is null or empty, total faces are instantiated under
    /// content and named card_0, card_1 and so on. Later calls reuse them. In both paths every face
    /// is cleared and then filled from materialCards by position: with 20 faces and 3 materials,
    /// faces 3 to 19 stay empty. The reuse loop runs to total, not to listCardFace.Count, so total
    /// must not exceed the number of faces already built.
    /// </summary>
    public void updateMaterialCardList(List<TrainingMaterial> materialCards, int total = 20) {
        if (listCardFace != null && listCardFace.Count > 0) {
            for (int i = 0; i < total; i++) {
                listCardFace[i].ClearAll();
                if (materialCards != null && i < materialCards.Count) {
                    listCardFace[i].SetCardFace(materialCards[i]);
                }
            }
        } else {
            listCardFace = new List<CardFace>(total);
            listFaceBut = new List<KTUIButton>(total);

            for (int i = 0; i < total; i++) {
                CardFace newCardFace = Instantiate(masterCardFrame, content);
                listCardFace.Add(newCardFace);
                newCardFace.name = "card_" + i;
                newCardFace.ClearAll();

                KTUIListButton newCardButton = listCardFace[i].gameObject.AddComponent<KTUIListButton>();
                newCardButton.messageReciever = TrainingMainScene;
                listFaceBut.Add(newCardButton);

                if (materialCards != null && i < materialCards.Count) {
                    newCardFace.SetCardFace(materialCards[i]);
                }
            }
        }

    }

    /// <summary>
    /// listFaceBut is filled only by the creating branch of updateMaterialCardList, so call this
    /// after that branch has run.
    /// </summary>
    public void SetCanSelect(bool canSelect) {
        foreach(KTUIButton tBtn in listFaceBut) {
            tBtn.disable = !canSelect;
        }
    }
}
