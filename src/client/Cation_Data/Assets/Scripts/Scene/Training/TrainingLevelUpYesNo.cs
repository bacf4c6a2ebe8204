/*
 * Yes/no dialog comparing a card's five parameters before and after a level-up. Each row shows the
 * current train level and parameter value beside the level from PropLevelDetailController.newLevel
 * and the status computed for that level. Decide sends ProceedLevelUp to recieveObject and Cancel
 * exits; other names are ignored, and the base handler is never called.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrainingLevelUpYesNo : KTUIYesNo
{
    public PropLevelDetailController masterPropLevelDetail;
    public List<Transform> listPropLevelDetailPos;

    private List<PropLevelDetailController> originalParam;
    private List<PropLevelDetailController> newParam;

    public void initParams(CardData cardData)
    {
        originalParam = new List<PropLevelDetailController>(5);
        newParam = new List<PropLevelDetailController>(5);
        for (int i = 0; i < 5; i++)
        {
            // Positions 0–4 hold the current values and 5–9 the new ones, so
            // listPropLevelDetailPos needs at least ten entries.
            originalParam.Add(Instantiate(masterPropLevelDetail, listPropLevelDetailPos[i]));
            originalParam[i].Init(i, (int)cardData.nTrainLevel[i], cardData.nParameters[i], true);

            newParam.Add(Instantiate(masterPropLevelDetail, listPropLevelDetailPos[i + 5]));
            newParam[i].Init(i, (int)PropLevelDetailController.newLevel[i], cardData.getCardParamLevelSts((CardParameter)i, PropLevelDetailController.newLevel[i]), false);
        }
    }

    public override void OnPushButton(string name)
    {
        // Decide does not call Exit here; the dialog stays open after notifying the receiver.
        if (name == "Decide")
        {
            if (null != recieveObject)
            {
                recieveObject.SendMessage("ProceedLevelUp", SendMessageOptions.DontRequireReceiver);
            }
        }
        else if (name == "Cancel")
        {
            Exit();
        }
    }
}
