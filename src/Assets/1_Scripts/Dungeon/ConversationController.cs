/*
 * Runs scripted tutorial conversations. showDialog picks the lines for a Dialog value, waits out
 * an optional delay, then opens the window and waits until the player finishes. AnimateText types
 * the current line one character every 0.05 seconds, SkipToNextText advances and logs lines, and
 * OnPushButton maps taps and the skip, auto and log buttons onto these. Control is coordinated
 * through speech, speechLine, isAnimating and isEnd, so the coroutine started by showDialog ends
 * only when a tap past the last line sets isEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ConversationController : ExMonoBehaviour
{
    // 会話ブロック
    public GameObject canvasBlock;
    public GameObject screenBlock;
    public GameObject window;

    private string[] speech = null;
    private int speechLine = 0;
    public TextMeshProUGUI nameText = null;
    public TextMeshProUGUI speechText = null;
    /// <summary>
    /// True while AnimateText is typing a line; the talkNext marker is shown only when this is
    /// false.
    /// </summary>
    public bool isAnimating = false;
    public GameObject talkNext = null;

    // 次の会話までの待ち時間
    private float waitTime = 0;
    private CationGameController.GameScene nextScene;
    private bool isLast = false;
    private bool isEnd = false;
    private bool isPushStart = false;

    [HideInInspector]
    private static bool _isAuto = false;

    public bool isAuto
    {
        get
        {
            return _isAuto;
        }

        set
        {
            _isAuto = value;
        }
    }
    public enum Dialog
    {
        AFTER_STORY,

        DAIMYO_INTRO,

        AFTER_DAIMYO_BATTLE,

        // 育成レクチャー
        TRAINING_INTRO,

        LEVELUP_INTRO,

        AFTER_TRAINING_LEVELUP,

        // 祠レクチャー
        SHRINE_INTRO,

        SHRINE_PLAY_GUIDE,

        AFTER_SHRINE_SINGLE_BATTLE,

        AFTER_SHRINE_GROUP_BATTLE,

        BEFORE_SHRINE_STAGE_2,

        END_TUTORIAL
    }

    public IEnumerator showDialog(Dialog dialog)
    {
        // Cleared here and set again only by a tap past the last line, which is what showWindow
        // waits for.
        isEnd = false;
        switch (dialog)
        {
            case Dialog.AFTER_STORY:
                speech = new string[4];
                speech[0] = "ようこそ『のぶニャがの野望』の世界へ。わしこそが気ままな\nねこ武将達を見守り、この世界を案内する存在…猫神さまじゃ".Localize();
                speech[1] = "そなたには様々な武将がねこの姿になった「ねこ武将」を率いる\n頭領となり、日本一の「御雇衆」を目指してもらう！".Localize();
                speech[2] = "「御雇衆」というのは…まぁ傭兵団のことじゃ\n早速じゃが、これからぷりぷろ弐版の遊び方について案内するぞ".Localize();
                speech[3] = "まずは実戦で「御雇衆」を紹介するとしよう\n各地の大名からの依頼を請け負うのじゃ！".Localize();
                break;
                
            case Dialog.DAIMYO_INTRO:
                speech = new string[4];
                speech[0] = "「御雇衆」を率いるそなたには\n各地の大名から様々な依頼が舞い込んでくる".Localize();
                speech[1] = "大名からの依頼を請け負い、信頼を得ると\n様々な報酬を受け取ることができるぞい".Localize();
                speech[2] = "今回は強力な「御雇衆」を呼んでおいたので、\nともに大名からの依頼に挑戦するのじゃ！".Localize();
                speech[3] = "※各大名との親密度は未実装です\n※製品版では親密度が上昇すると大名家から報酬を受け取れます".Localize();
                break;

            case Dialog.AFTER_DAIMYO_BATTLE:
                speech = new string[2];
                speech[0] = "お疲れさまニャ\n見事に大名からの依頼を達成したようじゃな！".Localize();

                speech[1] = "さぁ次は「猫神の祠」で腕試しじゃ\nその前に、「御雇衆」のねこ武将を鍛える方法について教えるぞ！".Localize();
                break;

            case Dialog.TRAINING_INTRO:
                speech = new string[3];
                speech[0] = "ここでは\nねこ武将を鍛えることができるのじゃ".Localize();
                speech[1] = "強化したい武将と、指南役の武将を選び\nレベルを上げると武将は特技を修得するぞ！".Localize();
                speech[2] = "さっそくねこ武将を鍛えてみるのじゃ！".Localize();
                break;

            case Dialog.LEVELUP_INTRO:
                speech = new string[2];
                speech[0] = "ねこ武将の潜在能力を引き出したようじゃの\n次は引き出した能力を力に変えるのじゃ".Localize();
                speech[1] = "「織田のぶニャが」は火属性の武将。火属性をLv10に強化し、\n強力な特技「織田弾正忠」を修得するのじゃ！".Localize();
                // Only this dialog assigns waitTime, and nothing here resets it, so dialogs shown
                // afterwards also wait up to 4 seconds.
                waitTime = 4f;
                break;

            case Dialog.AFTER_TRAINING_LEVELUP:
                speech = new string[4];
                speech[0] = "「織田のぶニャが」は無事に特技を修得したようじゃな！\nねこ武将は強化し属性Lvを上げることで多様な特技を修得するぞ".Localize();
                speech[1] = "さらに、特技を強化したり、他のねこ武将に伝授することもできる\n※特技強化・特技伝授の機能は未実装です".Localize();
                speech[2] = "どんなねこ武将も特技の組み合わせ次第であらゆる局面で\n活躍することができるのじゃ！".Localize();
                speech[3] = "さぁ、特技を覚え強くなったねこ武将をつれて\n「猫神の祠」に挑戦じゃ！".Localize();
                break;

            case Dialog.SHRINE_INTRO:
                speech = new string[4];
                speech[0] = "ここが猫神の祠ニャ。ここでは、未だ出会ったことがないような\nねこ武将と戦うことができるのじゃ".Localize();
                speech[1] = "未知なる敵との遭遇…燃えるのう\nさぁ「御雇衆」の腕試しをするのじゃ！".Localize();
                speech[2] = "そなたが見事！　力を示すことができれば…もしかすると、新たな\nねこ武将が仲間にくわわってくれるかもしれぬのう…".Localize();
                speech[3] = "※マップ上の青いユニットが\n操作できるねこ武将となります".Localize();
                break;

            case Dialog.SHRINE_PLAY_GUIDE:
                speech = new string[3];
                speech[0] = "では「猫神の祠」の遊び方を説明するぞ。マップ上のユニットを\n操作して敵と戦い、勝利条件を満たすと次のステージに進める".Localize();
                speech[1] = "戦い方には総大将以外が行う単体戦闘と\n総大将が指揮する集団戦闘があるのじゃ！".Localize();
                speech[2] = "習うより慣れろかのう…\nまずは矢印と画面の表示に従って戦闘開始じゃ！".Localize();
                break;
                
            case Dialog.AFTER_SHRINE_SINGLE_BATTLE:
                speech = new string[2];
                speech[0] = "総大将以外のねこ武将同士の戦いは単体戦闘じゃ\n武将一人一人の力が試される戦いとなるぞ".Localize();
                speech[1] = "さぁ、次は集団戦闘じゃ！　再度矢印と画面の表示に従って\n総大将「織田のぶニャが」を出陣させよ！".Localize();
                break;

            case Dialog.AFTER_SHRINE_GROUP_BATTLE:
                speech = new string[3];
                speech[0] = "今、発動したのが先ほど修得したねこ武将の「特技」じゃ！".Localize();
                speech[1] = "敵を攻撃するもの、味方を回復するもの、味方の属性強化や\n敵の属性弱体など様々な効果をもたらす特技があるぞ".Localize();
                speech[2] = "さらに、味方の火属性を強化してから、火属性の攻撃特技を放ち\n大ダメージを狙う！といった戦い方もでき、戦略は無限大じゃ".Localize();
                break;


            case Dialog.BEFORE_SHRINE_STAGE_2:
                speech = new string[1];
                speech[0] = "これで一通りの遊び方の説明は終了じゃ\n次のステージはそなたの好きなように戦ってみるとよい！".Localize();
                break;

            // Unlisted values fall through to these closing lines, and only this branch sets
            // isLast.
            case Dialog.END_TUTORIAL:
            default:
                speech = new string[3];
                speech[0] = "結果はどうだったかニャ？".Localize();
                speech[1] = "これでぷりぷろ弐版の案内は全て終了じゃ！\nここからはそなたの自由に遊んでみてほしい、健闘を祈る！".Localize();
                speech[2] = "※拠点、出撃、ねこ武将、ニャオみくじが解放されました".Localize();
                isLast = true;
                break;
        }
        // Starts from the first line with an empty box; showWindow animates this first line
        // directly, so it is not added to logs.
        speechLine = 0;
        speechText.text = string.Empty;

        yield return StartCoroutine(WaitShowWindow());
    }


    protected override void OnStart()
    {
        base.OnStart();
        // Each new controller starts with an empty log.
        logs = string.Empty;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
    }

    private IEnumerator WaitShowWindow()
    {
        float startTime = Time.time;

        // Waits until waitTime seconds have passed or the screen block was tapped. isPushStart is
        // not reset here, so after one tap later waits end at once.
        while (Time.time - startTime < waitTime && !isPushStart)
        {
            yield return null;
        }

        // If the window is already open, showWindow is not started, so this coroutine returns
        // without animating the new lines or waiting for isEnd.
        if (!window.activeSelf)
        {
            yield return StartCoroutine(showWindow());
        }

    }

    public void SkipToNextText()
    {
        // Advances one line and appends the speaker name and that line to logs before animating
        // it. Both callers check speechLine < speech.Length - 1 first, so they never reach the
        // wrap to 0 below.
        speechLine++;

        if (speechLine > speech.Length)
        {
            speechLine = 0;
        }

        logs += nameText.text + "\n" + speech[speechLine] + "\n\n";
        StartCoroutine(AnimateText());

    }

    private IEnumerator AnimateText()
    {

        yield return speech != null;

        isAnimating = true;
        talkNext.SetActive(!isAnimating);

        int newLineCount = 0;

        int firstNewLine = 0;

        // The loop runs to Length inclusive so the last pass shows the whole string; the i !=
        // Length check keeps the character read in bounds.
        for (int i = 0; i < speech[speechLine].Length + 1; i++)
        {

            // ShowFullText or the skip button clears isAnimating, which stops the typing here.
            if (!isAnimating)
            {
                break;
            }

            // Typing pauses while the log window opened by btnlog exists.
            while (log != null)
            {
                yield return null;
            }

            if (i != speech[speechLine].Length && speech[speechLine][i] == '\n')
            {
                newLineCount++;
                if (firstNewLine == 0)
                {
                    firstNewLine = i;
                }
            }


            // Once a second newline is reached, the box drops the first row. For "AB\nCD\nEF" the
            // first newline is at 2, at i = 5 the text becomes "CD", and at i = 8 it is "CD\nEF".
            if (newLineCount > 1)
            {
                speechText.text = speech[speechLine].Substring
                        ((firstNewLine + 1), i - (firstNewLine + 1));
            }
            else
            {
                speechText.text = speech[speechLine].Substring
                        (0, i);
            }


            yield return new WaitForSeconds(0.05f);

        }

        isAnimating = false;
        talkNext.SetActive(!isAnimating);

        // In auto mode, one second after a line finishes the next line starts, or on the last line
        // a tap is simulated, which ends the conversation.
        if (isAuto)
        {
            yield return new WaitForSeconds(1f);
            if (speechLine < speech.Length - 1)
            {
                SkipToNextText();
            }
            else
            {
                OnPushButton("TapWindow");
            }
        }
    }

    /// <summary>
    /// Shows the line at once. With two or more newlines only the part after the second newline is
    /// kept, otherwise the whole line. It then marks the animation finished so the next-line marker
    /// appears.
    /// </summary>
    private void ShowFullText()
    {
        if (speech != null)
        {
            int first = speech[speechLine].IndexOf('\n', 0);
            if (first > 0)
            {
                int second = speech[speechLine].IndexOf('\n', first + 1);

                if (second > 0)
                {
                    speechText.text = speech[speechLine].Substring
                       (second + 1);

                    isAnimating = false;
                    talkNext.SetActive(!isAnimating);
                    return;
                }
            }

            speechText.text = speech[speechLine];

            isAnimating = false;
            talkNext.SetActive(!isAnimating);

        }

    }

    public ShrineSpeechLogController masterSpeechLog;
    [HideInInspector]
    public ShrineSpeechLogController log;
    public string logs;

    public void OnPushButton(string name)
    {
        // Tapping the screen block cuts short the delay in WaitShowWindow.
        if (name == "ScreenBlock")
        {
            isPushStart = true;
        }
        else if (name == "TapWindow")
        {
            // A tap during typing completes the line, a tap after it advances, and a tap on the
            // last line sets isEnd so showWindow and showDialog finish.
            if (isAnimating)
            {
                ShowFullText();
            }
            else if (speechLine < speech.Length - 1)
            {
                SkipToNextText();
            }
            else
            {
                isEnd = true;
            }
        }
        else if (name == "btnskip")
        {
            // Jumps past the last line so the TapWindow call below takes the isEnd branch and ends
            // the conversation.
            isAnimating = false;
            speechLine = speech.Length;

            OnPushButton("TapWindow");
        }
        else if (name == "btnauto")
        {
            // Acts as a tap only when no line is being typed; it does not change isAuto.
            if (!isAnimating)
            {
                OnPushButton("TapWindow");
            }
        }
        else if (name == "btnlog")
        {

            // Only one log window exists at a time, and it is filled with logs when it is created.
            if (log == null)
            {
                log = Instantiate(masterSpeechLog);
                log.logText.text = logs;
            }
        }


    }

    public IEnumerator showWindow()
    {

        // Hides the screen block, shows the window and starts typing the current line, then keeps
        // the caller's coroutine waiting until isEnd is set.
        screenBlock.SetActive(false);
        window.SetActive(true);

        speechText.text = string.Empty;
        StartCoroutine(AnimateText());

        while (!isEnd)
        {
            yield return null;
        }

    }

}
