/*
 * Window shown after a training level-up. On awake it creates five parameter detail objects in a
 * row under WindowParent/WindowPars. initParams sets their status icons and stores the card, the
 * new skills and the scene to go to next. Pressing Close either changes scene or opens a
 * learn-skill confirm window, then exits. initParams must run before Close, because Close reads
 * the stored skills and scene.
 */
using System.Collections;
using UnityEngine;

public class TrainingLevelUpConfirmController : KTUIWindowBase
{
    public GameObject objWindowParent;

    public GameObject PrefabParamDetail;
    public CardFace targetCardScript;
    public GameObject PrefabLearnSkillConfirm;

    private CationGameController.GameScene afterScene;
    private GameObject[] newParam;

    private int[] newSkills;

    protected override void OnAwake()
    {
        base.OnAwake();
        // One object for each card parameter index from 0 to 4; the x step of 1.43 from -2.86
        // spaces them symmetrically, with the last at 2.86.
        newParam = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            Vector3 pos = new Vector3(-2.86f + (i * 1.43f), -0.8f, -0.1f);
            newParam[i] = Instantiate(PrefabParamDetail, pos, Quaternion.identity);
            newParam[i].transform.SetParent(transform.Find("WindowParent").Find("WindowPars"), false);
            newParam[i].SetLayerChildAll(gameObject, 11);
        }
    }

    protected override void OnStart()
    {
        base.OnStart();

        objWindowParent.Open(SE_ID.Default);
    }

    protected override void OnExit()
    {
        this.gameObject.CloseDirect(objWindowParent);
    }

    public void initParams(CardData cardData, int[] newSkills, CationGameController.GameScene afterScene)
    {
        for (int i = 0; i < 5; i++)
        {
            // Index i is cast to CardParameter, so the five objects follow the enum values 0 to 4.
            newParam[i].transform.Find("icon").gameObject.GetComponent<SpriteRenderer>().sprite = SpriteCorrecter.GetIconStatus((CardParameter)i);
        }
        targetCardScript.cardData = cardData;
        this.newSkills = newSkills;
        this.afterScene = afterScene;
    }

    public IEnumerator OnPushButton(string name)
    {
        if (name == "Close")
        {
            // Without new skills, goes to afterScene, or back to the card menu when afterScene is
            // NONE; with skills, a new LearnSkillConfirmController window continues the flow with
            // the same card and afterScene.
            if ((null == newSkills) || (newSkills.Length <= 0))
            {
                if (afterScene != CationGameController.GameScene.NONE)
                {
                    CationGameController.Instance.ChangeScene(afterScene);
                }
                else
                {
                    CationGameController.Instance.SceneReply_CardMenu();
                }
            }
            else
            {
                var biggerWnd = GameObject.Instantiate(PrefabLearnSkillConfirm);
                var script = biggerWnd.GetComponent<LearnSkillConfirmController>();
                script.initParams(targetCardScript.cardData, newSkills, afterScene);
            }
            // Exit runs on Close in both branches, after the next screen has been started.
            Exit();
        }
        return null;
    }

}
