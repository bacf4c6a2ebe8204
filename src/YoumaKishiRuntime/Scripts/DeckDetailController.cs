/*
 * Shows an enemy squad in a window. Init sets the localized header and creates one joint-skill
 * list and one formation-detail panel from their templates at their anchors. It hands both to the
 * PrepDeckList, then loads the war deck into it. The window opens on start and closes on exit or
 * on the Close button.
 */
using UnityEngine;
using KTUIParam;
using TMPro;

public class DeckDetailController : KTUIWindowBase
{
    public TMP_Text headerText;
    public PrepDeckList deck;
    public JointSkillListController masterJointSkill;
    private JointSkillListController jointSkill;
    public Transform jointSkillPos;
    public FormationDetailController masterFormationDetail;
    private FormationDetailController formationDetail;
    public Transform formationDetailPos;
    public GameObject objWindowParent;

    protected override void OnStart()
    {
        base.OnStart();
        objWindowParent.Open(SE_ID.Default);
    }

    protected override void OnExit()
    {
        this.gameObject.CloseDirect(objWindowParent);
    }

    public void Init(WarDeckData warDeck)
    {
        this.headerText.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_ENEMY_SQUAD_INFO");
        this.jointSkill = Instantiate(this.masterJointSkill, this.jointSkillPos);
        this.jointSkill.transform.localPosition = Vector3.zero;
        this.formationDetail = Instantiate(this.masterFormationDetail, this.formationDetailPos);
        this.formationDetail.transform.localPosition = Vector3.zero;
        // Both panels are assigned before deck.Init runs, which loads the war deck last.
        this.deck.jointSkillList = this.jointSkill;
        this.deck.formationDetail = this.formationDetail;
        this.deck.Init(warDeck);
    }

    public void OnPushButton(string name)
    {
        if (name == "Close")
        {
            this.Exit();
        }
    }
}
