/*
 * Fills a summary panel with clones of the selected cards' faces and with copies of the caller's
 * selection, zeni and five property texts.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class CardSelected : MonoBehaviour
{
    [SerializeField]
    private Transform content;
    [SerializeField]
    private TextMeshProUGUI selected;
    [SerializeField]
    private TextMeshProUGUI receiveZeni;
    [SerializeField]
    private TextMeshProUGUI[] propAdd = new TextMeshProUGUI[5];

    public void Init(List<CardStill> selectedCardStillList, TextMeshProUGUI selected, TextMeshProUGUI receiveZeni, TextMeshProUGUI[] propAdd)
    {
        // Destroy is deferred to frame end, so the old children are still present while the new
        // clones are added.
        if (content.transform.childCount > 0)
            foreach (Transform child in content.transform)
                Destroy(child.gameObject);

        foreach (var c in selectedCardStillList)
        {
            var cardFace = Instantiate(c.cardFace);
            cardFace.transform.SetParent(content, false);
        }

        this.selected.text = selected.text;
        this.receiveZeni.text = receiveZeni.text;

        // Both propAdd arrays need five entries, and the full-width plus is stripped, so "＋120"
        // shows as "120".
        for (int i = 0; i < 5; i++)
            this.propAdd[i].text = propAdd[i].text.Replace("＋", string.Empty);
    }

}
