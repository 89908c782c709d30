/*
 * One upgrade row: its level is saved under "Stat_" plus statIndex, shown as active children of
 * groupActive, and raised by paying the next entry of GameSettings.UpdatePrices. Start and a
 * successful SetStat both redraw through Draw.
 */
using UnityEngine;
using UnityEngine.UI;

public class Stat : MonoBehaviour
{
	public int statIndex;
	public Transform groupActive;
	public GameObject UpInd;
	public GameObject coin;

	public Button btnUp;
	public Text txtCost;
	private GameObject NoMoneyWindow;

	public Text maxText;

	void Start()
	{
		NoMoneyWindow = MenuManager.Instance.NoMoneyWindow;

		Draw(PlayerPrefs.GetInt("Stat_" + statIndex, 0));
	}

	public void Upgrade()
	{
		SetStat(PlayerPrefs.GetInt("Stat_" + statIndex, 0) + 1);
	}

	public void Draw(int val)
	{
		for(int i = 0; i < groupActive.childCount; i++)
		{
			// The first val children act as level pips, e.g. level 2 lights two.
			if(i < val)
			{
				groupActive.GetChild(i).gameObject.SetActive(true);
			}
			else
			{
				groupActive.GetChild(i).gameObject.SetActive(false);
			}
		}

		// The last price index is the top level, so buying stops there; below it the cost shown is
		// that of the next level.
		if(val == GameSettings.Instance.UpdatePrices.Length - 1)
		{
			btnUp.interactable = false;
			txtCost.gameObject.SetActive(false);
			maxText.gameObject.SetActive(true);
			UpInd.SetActive(false);
			coin.SetActive(false);
		}
		else
		{
			btnUp.interactable = true;
			txtCost.gameObject.SetActive(true);
			maxText.gameObject.SetActive(false);
			txtCost.text = GameSettings.Instance.UpdatePrices[val + 1].ToString();
			UpInd.SetActive(true);
			coin.SetActive (true);
		}
	}

	public void SetStat(int val)
	{
		// A level past the price table is ignored with no feedback.
		if(val < GameSettings.Instance.UpdatePrices.Length)
		{
			var price = GameSettings.Instance.UpdatePrices[val];
			if(price <= MenuManager.Instance.Money)
			{
				// Progress as a fraction of the top level, e.g. level 3 with 6 prices gives 3 / 5
				// = 0.6.
				AnalyticsWizard.Instance.BuyUpgrade(1, statIndex + 1, val / (GameSettings.Instance.UpdatePrices.Length - 1f));
				AdsManager.Instance.Show("upgrade");
				PlayerPrefs.SetInt("Stat_" + statIndex, val);
				MenuManager.Instance.Money -= price;
				Draw(val);
			}
			else
			{
				NoMoneyWindow.SetActive(true);
				AnalyticsWizard.Instance.NoMoney();
				AnalyticsWizard.Instance.gameObject.GetComponent<AnalyticsWindow>().ApplyWindow((int)WindowName.NoMoneyWindow);
			}
		}
	}
}
