/*
 * Displays one stat row. Init sets its name, icon and current value as a percent, and turns on the
 * next-value icon only when the current and next values differ. A click plays "ShowStatInfo" while
 * the info is hidden, and any left-button release while it is visible plays "HideStatInfo".
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterOptComp : MonoBehaviour
{

	public Image statIcon;
	public Text optionName;
	public Text optCurPoint;
	public Image iconNext;
	public Text statText;
	public GameObject statInfo;

	// Use this for initialization
	void Start()
	{
		statInfo.SetActive(false);
	}

	// Update is called once per frame
	void Update()
	{
		OnTap();
	}

	public void Init(string optName, int optCurPoint, int optNextPoint, Sprite optIcon)
	{
		if (optCurPoint != optNextPoint)
		{
			iconNext.gameObject.SetActive(true);
		}

		statText.text = optName;
		statIcon.sprite = optIcon;

		this.optCurPoint.text = optCurPoint.ToString() + "%";
	}

	public void OnClick()
	{
		if (!statInfo.activeSelf)
		{
			GetComponent<Animation>().Play("ShowStatInfo");
		}
	}

	private void OnTap()
	{
		if (Input.GetMouseButtonUp(0))
		{
			if (statInfo.activeSelf)
			{
				GetComponent<Animation>().Play("HideStatInfo");
			}
		}
	}
}
