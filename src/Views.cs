/*
 * Views that only hold references to each panel's buttons, images, sounds and containers. A UI
 * controller creates them under the director and fills them in, and they carry no logic of their
 * own.
 */
using SolsaVia;
using UnityEngine;
using UnityEngine.UI;

public class GameUI : SXUIBaseView
{
	public Button PreStageBtn;

	public Button NextStageBtn;

	public Button TipBtn;

	public Button MenuBtn;

	public Sprite TipLight;

	/// <summary>
	/// Being a whole GameObject, the box of stage buttons can be shown or hidden as one.
	/// </summary>
	public GameObject StageBtnBox;
}
public class AnswerPanel : SXUIBaseView
{
	public Button NextBtn;

	public Button PreBtn;

	public Transform Box;

	public Image TipImg;

	public Text TipText;
}
public class BagPanel : SXUIBaseView
{
	public BagItem BagItemPrefab;

	public ScrollRect ScrollView;
}
public class BagItemPanel : SXUIBaseView
{
	public Button okBtn;

	public AudioClip audioClip;

	public Image itemImg;

	public Transform box;
}
public class GameLosePanel : SXUIBaseView
{
	public Button HomeBtn;

	public Button ResetBtn;

	public Button TipBtn;

	public Image TagImg;

	public Transform AdsBox;

	public AudioClip audioClip;
}
