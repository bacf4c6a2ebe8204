/*
 * Birth year and month picker used by BillingButton. OnStart fills the month dropdown with 1 to 12
 * and the year dropdown from the current year down to 1900, and defaults to month 1 and the
 * current year. The listeners parse each chosen label back into _month and _year. Yes or No marks
 * the picker finished and closes the window; callers yield on WaitEnd and then read isYes, year
 * and month.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class BillingAgeConfirmController : KTUIWindowBase
{
    public int year { get { return _year; } }
    public int month { get { return _month; } }

    [SerializeField]
    TMP_Dropdown monthDropdown;
    [SerializeField]
    TMP_Dropdown yearDropdown;

    List<string> months;
    List<string> years;

    int _year;
    int _month;

    bool isFinished;

    public GameObject objWindowParent;

    public bool isYes { get; private set; }

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    protected override void OnStart()
    {
        base.OnStart();
        isYes = false;

        if (months == null)
        {
            months = new List<string>();
            for (int i = 1; i <= 12; i++)
            {
                months.Add(i.ToString());
            }
        }
        if (years == null)
        {
            years = new List<string>();
            for (int i = System.DateTime.Now.Year; i >= 1900; i--)
            {
                years.Add(i.ToString());
            }
        }

        // Defaults come from the first entries, so with no selection the result is month 1 and the
        // current year.
        int.TryParse(months.First(), out _month);
        int.TryParse(years.First(), out _year);


        monthDropdown.ClearOptions();
        monthDropdown.AddOptions(months);
        monthDropdown.onValueChanged.AddListener(
            delegate (int mId)
            {
                if(!int.TryParse(months[mId], out _month))
                {
                    Debug.LogErrorFormat("months[{0}] is not a number", mId);
                }
            });
        // Index 0 matches the defaults parsed above.
        monthDropdown.value = 0;

        yearDropdown.ClearOptions();
        yearDropdown.AddOptions(years);
        yearDropdown.onValueChanged.AddListener(
            delegate (int yId)
            {
                if (!int.TryParse(years[yId], out _year))
                {
                    Debug.LogErrorFormat("years[{0}] is not a number", yId);
                }
            });
        yearDropdown.value = 0;


        objWindowParent.Open();
    }

    public void OnPushButton(string name)
    {
        switch(name)
        {
            case "Yes":
                isFinished = true;
                isYes = true;
                Exit();
                break;
            case "No":
                isFinished = true;
                isYes = false;
                Exit();
                break;
        }
    }

    /// <summary>
    /// Waiting ends only through the Yes or No button, the only places isFinished is set.
    /// </summary>
    public IEnumerator WaitEnd()
    {
        while(!isFinished)
        {
            yield return null;
        }
    }

    protected override void OnExit()
    {
        gameObject.CloseDirect(objWindowParent);
    }
}
