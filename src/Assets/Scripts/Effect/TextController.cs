/*
 * Shows floating damage or heal numbers and a slot-machine style number reveal on a TextMeshPro
 * text. setDamage picks the color, sets the text and matches the sibling motion and color
 * animations to the battle replay speed. It restarts them by message and schedules the text to
 * clear after a time scaled by that speed. spinNumber is a coroutine that settles the digits of a
 * number from right to left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TextController : MonoBehaviour {
    public TMP_Text tm;
    public MotionAnime motionAnm;
    public ColorAnime colorAnm;

    Coroutine turnOffCoroutine;
    private void Awake() {
        if(tm == null) {
            tm = GetComponent<TMP_Text>();
        }
        motionAnm = GetComponent<MotionAnime>();
        colorAnm = GetComponent<ColorAnime>();
    }

    // 攻撃
    public void setDamage(int dmg, bool isDmg, bool crit) {
        if(tm == null) {
            return;
        }

        if (isDmg) {
            if (crit) {
                tm.color = (Color)new Color32(255, 146, 108, 255);
            }
            else {
                tm.color = (Color)new Color32(255, 251, 241, 255);
            }
            
            tm.text = dmg.ToString();
        } else { // cure
            tm.color = tm.color = (Color)new Color32(177, 254, 251, 255);
            tm.text = dmg.ToString();
        }
        // The text starts fully transparent; making it visible is left to the animations restarted
        // below.
        tm.color = tm.color.SetAlpha(0f);

        // The animations use the same replay speed that scales the clear timer in turnOffDamage,
        // so both stay in step.
        motionAnm.speed = ClientSettingData.Instance.battleReplaySpeed;
        colorAnm.speed = ClientSettingData.Instance.battleReplaySpeed;

        gameObject.SendMessage("restartAnime", SendMessageOptions.DontRequireReceiver);

        // Stops an earlier timer so it cannot blank a newer number.
        if (turnOffCoroutine != null) {
            StopCoroutine(turnOffCoroutine);
        }
        turnOffCoroutine = StartCoroutine(turnOffDamage());
    }

    IEnumerator turnOffDamage() {
        // 1.333 s at replay speed 1, 0.667 s at speed 2.
        yield return new WaitForSeconds(40f / 30f / ClientSettingData.Instance.battleReplaySpeed);

        tm.text = string.Empty;
    }

    // 状態
    public void Clear() {
        tm.text = string.Empty;
    }

    /// <summary>
    /// For the first second every digit is random. Then, for 0.5 s per stage, one more low digit is
    /// fixed from num. With num 4821 the stages show random×10+1, random×100+21 and
    /// random×1000+821, ending on 4821. A given digitCount pads with leading zeros through the D
    /// format.
    /// </summary>
    public IEnumerator spinNumber(int num, int digitCount = 0) {
        if(tm == null) {
            yield return null;
        }

        float fTime = 1f;
        int tempNum = num;
        // digit
        if (digitCount <= 0) {
            // Counts decimal digits: 4821 gives 4, and 0 to 9 give 1.
            digitCount = 1;
            while (tempNum >= 10) {
                digitCount++;
                tempNum /= 10;
            }
        }
        
        while(fTime > 0f) {
            fTime -= Time.deltaTime;
            // Random values in [10^(d-1), 10^d - 1] always have exactly d digits.
            uint min = (uint)Mathf.Pow(10f, digitCount - 1);
            tm.text = GameMath.rand(min, min * 10 - 1).ToString("D" + digitCount);
            yield return null;
        }

        int tempDigitCount = digitCount - 1;
        while(tempDigitCount > 0) {
            fTime = 0.5f;
            while (fTime > 0f) {
                fTime -= Time.deltaTime;
                uint min = (uint)Mathf.Pow(10f, tempDigitCount - 1);
                tm.text = (GameMath.rand(min, min * 10 - 1) * (int)Mathf.Pow(10f, digitCount - tempDigitCount) 
                    + num % (int)Mathf.Pow(10f, digitCount - tempDigitCount)).ToString("D" + digitCount);
                yield return null;
            }
            tempDigitCount--;
        }
        

        tm.text = num.ToString("D" + digitCount);
    }


}
