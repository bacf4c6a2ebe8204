/*
 * Fills a formation detail panel from ConstData's formation table: the icon and localized name,
 * then up to two effect rows. An effect row is shown only when its effect id is positive;
 * otherwise its image is hidden and its text cleared, so a reused panel keeps no old values.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FormationDetailController : MonoBehaviour {
	public Image formation;
	public TMP_Text formationText;
	public Image effect1;
	public TMP_Text effect1Text;
	public Image effect2;
	public TMP_Text effect2Text;

	public void Init(int formationId) {
		this.formation.sprite = SpriteCorrecter.GetFormationIcon(formationId);
		this.formationText.text = LocalizationManager.GetValue("MSG_TEAM_FORMATION_"+formationId);
		//effect1と2の情報書き換え
		if(ConstData.Instance.formationData[formationId].formation_effect_id_1 > 0)
		{
			this.effect1.gameObject.SetActive(true);
			// Effect ids are 1-based but the icon lookup takes a 0-based index, hence the minus
			// one; effect 1 is written as a "+" percentage and effect 2 as "-".
			this.effect1.sprite = SpriteCorrecter.GetPropertyTextIcon(ConstData.Instance.formationData[formationId].formation_effect_id_1-1);
			this.effect1Text.text = "+" + ConstData.Instance.formationData[formationId].effect_value_1.ToString() + "%";
		}else{
			this.effect1.gameObject.SetActive(false);
			this.effect1Text.text = string.Empty;
		}
		if(ConstData.Instance.formationData[formationId].formation_effect_id_2 > 0)
		{
			this.effect2.gameObject.SetActive(true);
			this.effect2.sprite = SpriteCorrecter.GetPropertyTextIcon(ConstData.Instance.formationData[formationId].formation_effect_id_2-1);
			this.effect2Text.text = "-" + ConstData.Instance.formationData[formationId].effect_value_2.ToString() + "%";
		}else{
			this.effect2.gameObject.SetActive(false);
			this.effect2Text.text = string.Empty;
		}
	}
}
