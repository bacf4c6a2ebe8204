/*
 * Shows a damage value digit by digit, revealing each digit on its own text slot after a
 * 0.1-second stagger scaled by replay speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DamageTextController : MonoBehaviour
{
    public TextController[] digits;

    private bool isCrit;
    private bool isDmg;

    public void setDamage(int dmg, bool crit)
    {
        isCrit = crit;
        // Zero or negative values count as non-damage; only the magnitude is displayed.
        isDmg = dmg > 0;

        int absDmg = Mathf.Abs(dmg);
        char[] nums = absDmg.ToString().ToCharArray();
        for (int i = 0; i < nums.Length; i++)
        {
            StartCoroutine(damageAnime(i, int.Parse(nums[i].ToString()), i * 0.1f));
        }

        // Fewer digits shift right, e.g. three digits give x = 0.15.
        transform.localPosition = new Vector3((4 - nums.Length) * 0.15f, 0.62f, -0.1f);
    }

    IEnumerator damageAnime(int d, int v, float delay)
    {
        yield return new WaitForSeconds(delay / ClientSettingData.Instance.battleReplaySpeed);
        digits[d].setDamage(v, isDmg, isCrit);
    }

    public void Clear()
    {
        // Stops pending digit reveals before blanking slots.
        StopAllCoroutines();

        foreach (var item in digits)
        {
            item.Clear();
        }
    }
}
