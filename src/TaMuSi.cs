/*
 * Drives the level-select screen, the item bag and the in-game UI panels. StageScene builds one
 * button per configured level, sorted by Order, and starts a level when the same button is tapped
 * twice. Picked-up items reach the bag through BagPanelCtrl: a pickup event queues a cloned item
 * config, a one-frame-delayed check shows BagItemPanel for the queue head, and that panel's
 * confirm button raises BagAddItem, which moves the head into a bag slot, tries a combination
 * recipe and checks the queue again. Dragging a BagItem raises BagDragItem, which lowers its pile,
 * and a later BagItemDrop either removes the emptied slot or restores the count. UIConfig maps
 * each UI id to its SXUIVo, and the panel controllers hook their buttons in created and refresh
 * their views in showed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SolsaVia;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StageScene : MonoBehaviour
{
	/// <summary>
	/// Built once from the level config table and sorted by Order, then reused by every later
	/// StageScene, so config changes after the first Start are not picked up.
	/// </summary>
	private static List<LevelVo> m_Lists;

	[SerializeField]
	private StageItem m_ItemPrefab;

	[SerializeField]
	private RectTransform m_Box;

	private StageItem m_SelectedItem;

	private void Start()
	{
		EXADSManager.HideBanner(EXADSManager.BannerAdsID);
		if (StageScene.m_Lists == null)
		{
			StageScene.m_Lists = new List<LevelVo>(LevelVoCfgMgr.SP.ItemTable.Values);
			StageScene.m_Lists.Sort(new Comparison<LevelVo>(this.Comparer));
		}
		int count = StageScene.m_Lists.Count;
		for (int i = 0; i < count; i++)
		{
			StageItem stageItem = UnityEngine.Object.Instantiate<StageItem>(this.m_ItemPrefab);
			UserLevelData levelData = EXUserDataManager.SP.GetLevelData(StageScene.m_Lists[i].ID);
			// The shown number is the list position plus one, and a level with no saved user data
			// gets type 0.
			stageItem.InitData(StageScene.m_Lists[i].ID, i+1, (levelData != null) ? levelData.Type : 0);
			stageItem.OnSelectedHanld = new Action<StageItem>(this.onSelectLevel);
			stageItem.transform.SetParent(this.m_Box, false);
		}
	}

	public void onClickHome()
	{
		SXDirector.SP.LoadScene("Welcome");
	}

	/// <summary>
	/// Two-tap selection. The first tap on an item marks it (SelectType 1) and unmarks any earlier
	/// one (0), and a second tap on the same item creates its level. For example, tapping A, then
	/// B, then B leaves A at 0 and B at 1, then calls CreateLevel with B's LevelID.
	/// </summary>
	private void onSelectLevel(StageItem item)
	{
		if (this.m_SelectedItem != null)
		{
			if (this.m_SelectedItem == item)
			{
				LevelManager.SP.CreateLevel(item.LevelID);
				return;
			}
			this.m_SelectedItem.SelectType = 0;
		}
		this.m_SelectedItem = item;
		this.m_SelectedItem.SelectType = 1;
	}

	/// <summary>
	/// Sorts ascending by Order. List.Sort is not stable, so levels with equal Order may appear in
	/// any order.
	/// </summary>
	private int Comparer(LevelVo x, LevelVo y)
	{
		return x.Order.CompareTo(y.Order);
	}
}
public class BagItem : MonoBehaviour, IDrag
{
	private static readonly string DragItemPrefabPath = "DragItem";

	[SerializeField]
	private Image m_Image;

	[SerializeField]
	private Text m_NumTxt;

	private BagItemVo m_Vo;

	private int m_PileNum;

	public void Init(BagItemVo vo)
	{
		this.m_Vo = vo;
		this.m_Image.sprite = EXAtlasManager.SP.GetSprite(this.m_Vo.IconUrl);
		// A new slot always starts with a pile of one.
		this.PileNum = 1;
	}

	public int PileNum
	{
		get
		{
			return this.m_PileNum;
		}
		// Negative values clamp to 0, and the count text is hidden for 0 or 1 and shown for 2 or
		// more. Setting -1 stores 0 with no text, and setting 3 shows "3". Reaching 0 does not
		// destroy the slot; callers check for that.
		set
		{
			this.m_PileNum = value;
			if (this.m_PileNum < 0)
			{
				this.m_PileNum = 0;
			}
			if (this.m_PileNum <= 1)
			{
				this.m_NumTxt.gameObject.SetActive(false);
				return;
			}
			this.m_NumTxt.gameObject.SetActive(true);
			this.m_NumTxt.text = this.m_PileNum.ToString();
		}
	}

	public BagItemVo Vo
	{
		get
		{
			return this.m_Vo;
		}
	}

	public void Destroy()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Loads the drag visual from Resources, using CustomPrefab when it is non-empty and "DragItem"
	/// otherwise, and parents it to ItemDragLayer, which GameUICtrl sets while the game UI exists.
	/// The pile count is not changed here: the BagDragItem broadcast lets BagPanelCtrl decrement
	/// it.
	/// </summary>
	public DragDataInfo StartDrag()
	{
		EXItemDragEntry dragEntry = UnityEngine.Object.Instantiate<EXItemDragEntry>(UnityEngine.Resources.Load<EXItemDragEntry>(string.IsNullOrEmpty(this.m_Vo.CustomPrefab) ? BagItem.DragItemPrefabPath : this.m_Vo.CustomPrefab));
		dragEntry.BeginDrag(this.m_Vo);
		dragEntry.transform.SetParent(EXHelpUtils.ItemDragLayer, false);
		EXItemDragTriggerBase trigger = dragEntry.GetComponent<EXItemDragTriggerBase>();
		if (trigger != null)
		{
			trigger.SetBagItemVo(this.m_Vo);
		}
		DragDataInfo dragDataInfo = new DragDataInfo
		{
			DragEntry = dragEntry,
			Data = new EXItemDragDataObject
			{
				Vo = this.m_Vo
			}
		};
		SXEventManager.SP.ExecuteEvent(EXEvent.BagDragItem, new object[]
		{
			this
		});
		return dragDataInfo;
	}
}
public class BagItemCombineVoCfgMgr : CCfg1KeyMgrTemplate<BagItemCombineVoCfgMgr, int, BagItemCombineVo>
{
}
/// <summary>
/// A recipe: Items[i] must be held at least ItemNums[i] times, and ItemID is the result.
/// combineItem walks both arrays with the same index, so their lengths must match.
/// </summary>
public class BagItemCombineVo : ITabItemWith1Key<int>
{
	public int ID;

	public int ItemID;

	public int[] Items;

	public int[] ItemNums;

	public int GetKey1()
	{
		return this.ID;
	}
}
public class BagItemVoCfgMgr : CCfg1KeyMgrTemplate<BagItemVoCfgMgr, int, BagItemVo>
{
}
/// <summary>
/// Config row for one bag item, keyed by ID. IsPile and NumPile set the stacking cap, IsCanCombine
/// and CombineItemID select a recipe, and CustomPrefab overrides the drag visual.
/// </summary>
public class BagItemVo : ITabItemWith1Key<int>
{
	public int ID;

	public string IconUrl;

	public bool IsUse;

	public string[] UseTarget;

	public bool IsShow;

	public string ShowUrl;

	public bool IsCanCombine;

	public int CombineItemID;

	public bool IsCanDecompose;

	public int DecomposeItemID;

	public bool IsPile;

	public int NumPile;

	public string Sound;

	public string CustomPrefab;

	public string[] Triggers;

	public int GetKey1()
	{
		return this.ID;
	}

	/// <summary>
	/// Deep-copies UseTarget and Triggers so queued copies never share arrays with the config
	/// table. Either may be null.
	/// </summary>
	public BagItemVo Clone()
	{
		// String fields can be shared as-is because strings are immutable; only the arrays need
		// copying.
		BagItemVo bagItemVo = new BagItemVo
		{
			ID = this.ID,
			IconUrl = this.IconUrl,
			IsUse = this.IsUse,
			IsShow = this.IsShow,
			ShowUrl = this.ShowUrl,
			IsCanCombine = this.IsCanCombine,
			CombineItemID = this.CombineItemID,
			IsCanDecompose = this.IsCanDecompose,
			DecomposeItemID = this.DecomposeItemID,
			IsPile = this.IsPile,
			NumPile = this.NumPile,
			Sound = this.Sound,
			CustomPrefab = this.CustomPrefab
		};
		if (this.UseTarget != null)
		{
			bagItemVo.UseTarget = new string[this.UseTarget.Length];
			this.UseTarget.CopyTo(bagItemVo.UseTarget, 0);
		}
		if (this.Triggers != null)
		{
			bagItemVo.Triggers = new string[this.Triggers.Length];
			this.Triggers.CopyTo(bagItemVo.Triggers, 0);
		}
		return bagItemVo;
	}
}

public class EXItemDragDataObject
{
	public BagItemVo Vo;

	public bool IsDelete;
}
public class GameUILevelTxt : MonoBehaviour
{
	[SerializeField]
	private Text m_LevelText;

	private void Start()
	{
		// Shows Order plus one, so Order 0 reads "1". StageScene numbers by list position instead,
		// so the two agree only when Order runs 0, 1, 2 with no gaps.
		this.m_LevelText.text = (LevelManager.SP.CurLevelVo.Order + 1).ToString();
	}
}
public class UIConfig : MonoBehaviour
{
	/// <summary>
	/// Must be filled by Init before GetSXUIVo is called. SortedList.Add throws on a duplicate key,
	/// so every registered id must be distinct.
	/// </summary>
	private static SortedList<int, SXUIVo> m_UIMaps;

	public static void Init()
	{
		UIConfig.m_UIMaps = new SortedList<int, SXUIVo>(16);
		UIConfig.m_UIMaps.Add(EXUIConfig.GameUI, SXUIVo.Create(EXUIConfig.GameUI, "GameUI", 0, false));
		UIConfig.m_UIMaps.Add(EXUIConfig.GameWinPanel, SXUIVo.Create(EXUIConfig.GameWinPanel, "GameWinPanel", 10, false));
		UIConfig.m_UIMaps.Add(EXUIConfig.GameLosePanel, SXUIVo.Create(EXUIConfig.GameLosePanel, "GameLosePanel", 10, false));
		UIConfig.m_UIMaps.Add(EXUIConfig.BagItemPanel, SXUIVo.Create(EXUIConfig.BagItemPanel, "BagItemPanel", 0, false));
		UIConfig.m_UIMaps.Add(EXUIConfig.SetUpPanel, SXUIVo.Create(EXUIConfig.SetUpPanel, "SetUpPanel", 0, false));
		UIConfig.m_UIMaps.Add(EXUIConfig.AnswerPanel, SXUIVo.Create(EXUIConfig.AnswerPanel, "AnswerPanel", 0, false));
		UIConfig.m_UIMaps.Add(EXUIConfig.TipPanel, SXUIVo.Create(EXUIConfig.TipPanel, "TipPanel", 0, false));
		UIConfig.m_UIMaps.Add(EXUIConfig.BagPanel, SXUIVo.Create(EXUIConfig.BagPanel, "BagPanel", 0, true));
		UIConfig.m_UIMaps.Add(EXUIConfig.GuidePanel, SXUIVo.Create(EXUIConfig.GuidePanel, "GuidePanel", 1, false));
		UIConfig.m_UIMaps.Add(WordGameUIConfig.Level1Panel, SXUIVo.Create(WordGameUIConfig.Level1Panel, "Level1Panel", 11, false));
		UIConfig.m_UIMaps.Add(WordGameUIConfig.Level2Panel, SXUIVo.Create(WordGameUIConfig.Level2Panel, "Level2Panel", 11, false));
		UIConfig.m_UIMaps.Add(WordGameUIConfig.Level3Panel, SXUIVo.Create(WordGameUIConfig.Level3Panel, "Level3Panel", 11, false));
	}

	public static SXUIVo GetSXUIVo(int uiid)
	{
		// The indexer throws KeyNotFoundException for an id that Init did not register.
		return UIConfig.m_UIMaps[uiid];
	}
}
public class AnswerPanelCtrl : SXUICtrlTemplate<AnswerPanel>
{
	private int m_page;

	private List<AnswerVo> m_Lists;

	public AnswerPanelCtrl(SXUIVo vo) : base(vo)
	{
	}

	protected override void created()
	{
		base.created();
		// The page resets only at creation. A later show keeps the old page, and updatePageBtn
		// then clamps it to the newly loaded list.
		this.m_page = 0;
		this.m_view.NextBtn.onClick.AddListener(new UnityAction(this.onClickNextBtn));
		this.m_view.PreBtn.onClick.AddListener(new UnityAction(this.onClickPreBtn));
	}

	protected override void showed()
	{
		base.showed();
		// The answer list is fetched again on every show, from the current level's AnswerID group.
		this.m_Lists = AnswerVoCfgMgr.SP.GetGroup(LevelManager.SP.CurLevelVo.AnswerID);
		this.updatePageBtn();
		this.updateTip();
		// Pops the box in from zero scale over 0.3 seconds, with an OutBack overshoot.
		this.m_view.Box.localScale = Vector3.zero;
		this.m_view.Box.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).Play();
	}

	protected override void destoryed()
	{
		base.destoryed();
		this.m_Lists = null;
	}

	private void onClickPreBtn()
	{
		// The page may step out of range here; updatePageBtn pulls it back before updateTip
		// indexes the list.
		this.m_page--;
		this.updatePageBtn();
		this.updateTip();
	}

	private void onClickNextBtn()
	{
		this.m_page++;
		this.updatePageBtn();
		this.updateTip();
	}

	/// <summary>
	/// Clamps m_page to [0, count-1] before updateTip indexes the list. With 3 answers, page 0
	/// hides Pre, page 2 hides Next, and a single answer hides both. An empty list leaves the page
	/// at 0, and updateTip then shows no tip.
	/// </summary>
	private void updatePageBtn()
	{
		int count = this.m_Lists.Count;
		if (count <= 1)
		{
			this.m_page = 0;
			this.m_view.NextBtn.gameObject.SetActive(false);
			this.m_view.PreBtn.gameObject.SetActive(false);
			return;
		}
		if (this.m_page <= 0)
		{
			this.m_page = 0;
			this.m_view.NextBtn.gameObject.SetActive(true);
			this.m_view.PreBtn.gameObject.SetActive(false);
			return;
		}
		if (this.m_page >= count - 1)
		{
			this.m_page = count - 1;
			this.m_view.NextBtn.gameObject.SetActive(false);
			this.m_view.PreBtn.gameObject.SetActive(true);
			return;
		}
		this.m_view.NextBtn.gameObject.SetActive(true);
		this.m_view.PreBtn.gameObject.SetActive(true);
	}

	private void updateTip()
	{
		if (this.m_Lists.Count == 0)
		{
			this.m_view.TipImg.sprite = null;
			this.m_view.TipText.text = string.Empty;
			return;
		}
		AnswerVo answerVo = this.m_Lists[this.m_page];
		// The tip image is loaded from Resources by path, and the text is chosen by the system
		// language.
		this.m_view.TipImg.sprite = Resources.Load<Sprite>(answerVo.TipImg);
		this.m_view.TipText.text = answerVo.GetLang(EXHelpUtils.SystemLanguage);
	}
}
public class BagItemPanelCtrl : SXUICtrlTemplate<BagItemPanel>
{
	private BagItemVo itemVo
	{
		get
		{
			// Set by BagPanelCtrl through UIUserData just before UIShow, and null if the user data
			// is not a BagItemVo.
			return this.m_userData as BagItemVo;
		}
	}

	public BagItemPanelCtrl(SXUIVo vo) : base(vo)
	{
	}

	protected override void created()
	{
		base.created();
		this.m_view.okBtn.onClick.AddListener(new UnityAction(this.onClickBtn));
	}

	protected override void showed()
	{
		base.showed();
		SXAudioManager.SP.PlaySound(this.m_view.audioClip, false);
		this.m_view.itemImg.sprite = EXAtlasManager.SP.GetSprite(this.itemVo.IconUrl);
		this.m_view.box.localScale = Vector3.zero;
		this.m_view.box.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).Play();
		// The user data is cleared after use, so each show needs a fresh UIUserData event first.
		this.m_userData = null;
	}

	/// <summary>
	/// Raises BagAddItem before hiding the panel. BagPanelCtrl's follow-up check waits a frame, so
	/// the hide completes before the next queued item is shown.
	/// </summary>
	private void onClickBtn()
	{
		GameObject gameObject = GameObject.Find("XSJC3");
		if (gameObject)
		{
			gameObject.GetComponent<Level3Script>().over2();
		}
		SXEventManager.SP.ExecuteEvent(EXEvent.BagAddItem, new object[0]);
		SXEventManager.SP.ExecuteEvent(SXUIEvent.UIHide, new object[]
		{
			EXUIConfig.BagItemPanel
		});
	}
}
public class BagPanelCtrl : SXUICtrlTemplate<BagPanel>
{
	/// <summary>
	/// One slot per item ID; repeated pickups of a pile item stack in the same slot.
	/// </summary>
	private Dictionary<int, BagItem> m_Items;

	/// <summary>
	/// Items waiting to be announced. The head stays queued while its popup is shown and is
	/// dequeued only on confirm.
	/// </summary>
	private Queue<BagItemVo> m_queue;

	/// <summary>
	/// The slot that was last dragged, set on BagDragItem and read on BagItemDrop.
	/// </summary>
	private BagItem m_DragItem;

	/// <summary>
	/// True while the popup is showing a queued item, so a new pickup only joins the queue.
	/// </summary>
	private bool m_IsShowing;

	public BagPanelCtrl(SXUIVo vo) : base(vo)
	{
		// Handlers are registered once per controller, in the constructor; destoryed resets state
		// but does not unregister them.
		SXEventManager.SP.AddEvent(EXEvent.PickUpItem, new SXEventHandler(this.onPickUpItem), this);
		SXEventManager.SP.AddEvent(EXEvent.DeleteItem, new SXEventHandler(this.onDeleteItem), this);
		SXEventManager.SP.AddEvent(EXEvent.BagAddItem, new SXEventHandler(this.onBagAddItem), this);
		SXEventManager.SP.AddEvent(EXEvent.BagDragItem, new SXEventHandler(this.onBagDragItem), this);
		SXEventManager.SP.AddEvent(EXEvent.BagItemDrop, new SXEventHandler(this.onBagItemDropBack), this);
		this.m_Items = new Dictionary<int, BagItem>(16);
		this.m_queue = new Queue<BagItemVo>(8);
	}

	protected override void destoryed()
	{
		this.m_DragItem = null;
		this.m_IsShowing = false;
		this.m_Items.Clear();
		this.m_queue.Clear();
	}

	private void onPickUpItem(string tag, object[] args)
	{
		// args[0] is the item ID. The config is cloned so the queued entry shares no arrays with
		// the table.
		this.m_queue.Enqueue(BagItemVoCfgMgr.SP.GetConfig((int)args[0]).Clone());
		if (this.m_IsShowing)
		{
			return;
		}
		this.m_view.StartCoroutine(this.checkItemQueue());
	}

	/// <summary>
	/// Confirms the queue head. For a pile item with NumPile 3, a slot at 2 becomes 3 and a further
	/// add leaves it at 3. A non-pile item that already has a slot leaves it unchanged.
	/// </summary>
	private void onBagAddItem(string tag, object[] args)
	{
		if (this.m_queue.Count == 0)
		{
			return;
		}
		BagItemVo bagItemVo = this.m_queue.Dequeue();
		BagItem bagItem;
		if (this.m_Items.TryGetValue(bagItemVo.ID, out bagItem))
		{
			if (bagItemVo.IsPile)
			{
				if (bagItem.PileNum + 1 <= bagItemVo.NumPile)
				{
					bagItem.PileNum++;
				}
			}
		}
		else
		{
			bagItem = UnityEngine.Object.Instantiate<BagItem>(this.m_view.BagItemPrefab, this.m_view.ScrollView.content, false);
			bagItem.Init(bagItemVo);
			this.m_Items.Add(bagItemVo.ID, bagItem);
		}
		if (bagItemVo.IsCanCombine)
		{
			// A recipe may enqueue its result, which the following queue check then announces.
			this.combineItem(bagItemVo);
		}
		this.m_view.StartCoroutine(this.checkItemQueue());
	}

	/// <summary>
	/// args[0] is the item ID. An optional args[1] of true empties the pile and false removes one,
	/// so a pile of 2 becomes 1 or 0. With the ID alone, the slot is removed only if it is already
	/// at 0, for example after a drag emptied it.
	/// </summary>
	private void onDeleteItem(string tag, params object[] args)
	{
		int itemID = (int)args[0];
		BagItem bagItem;
		if (this.m_Items.TryGetValue(itemID, out bagItem))
		{
			if (bagItem == this.m_DragItem)
			{
				// Clearing the drag reference keeps a later drop from touching the destroyed slot.
				this.m_DragItem = null;
			}
			if (args.Length == 2)
			{
				if ((bool)args[1])
				{
					bagItem.PileNum = 0;
				}
				else
				{
					bagItem.PileNum--;
				}
			}
			if (bagItem.PileNum == 0)
			{
				bagItem.Destroy();
				this.m_Items.Remove(itemID);
			}
		}
	}

	/// <summary>
	/// An emptied slot is only hidden and stays in m_Items, so a drop back can restore it.
	/// </summary>
	private void onBagDragItem(string tag, object[] args)
	{
		this.m_DragItem = (args[0] as BagItem);
		this.m_DragItem.PileNum--;
		if (this.m_DragItem.PileNum == 0)
		{
			this.m_DragItem.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// args[0] true means the dragged item was used, and the slot is removed only when its pile is
	/// empty. False returns it: the pile goes up by one and the slot is shown again.
	/// </summary>
	private void onBagItemDropBack(string tag, object[] args)
	{
		if ((bool)args[0])
		{
			this.deleteItem(this.m_DragItem);
			return;
		}
		if (this.m_DragItem != null)
		{
			this.m_DragItem.PileNum++;
			this.m_DragItem.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Slots with items left are kept; a null argument does nothing.
	/// </summary>
	private void deleteItem(BagItem bagItem)
	{
		if (bagItem == null)
		{
			return;
		}
		if (bagItem.PileNum == 0)
		{
			bagItem.Destroy();
			this.m_Items.Remove(bagItem.Vo.ID);
		}
	}

	/// <summary>
	/// Waiting a frame lets the current event handling, such as the popup's UIHide, finish before
	/// the next item is shown.
	/// </summary>
	private IEnumerator checkItemQueue()
	{
		yield return null;
		this.showItemPanel();
		yield break;
	}

	private void showItemPanel()
	{
		// Uses Peek, not Dequeue, so the item stays at the head until BagAddItem confirms it.
		if (this.m_queue.Count > 0)
		{
			this.m_IsShowing = true;
			SXEventManager.SP.ExecuteEvent(SXUIEvent.UIUserData, new object[]
			{
				EXUIConfig.BagItemPanel,
				this.m_queue.Peek()
			});
			SXEventManager.SP.ExecuteEvent(SXUIEvent.UIShow, new object[]
			{
				EXUIConfig.BagItemPanel
			});
			return;
		}
		this.m_IsShowing = false;
	}

	/// <summary>
	/// The first pass checks every ingredient and returns at the first one that is missing or
	/// short, so nothing is consumed unless all are present. With Items {5,7}, ItemNums {1,2} and
	/// slots 5:1 and 7:3, slot 5 is destroyed, slot 7 drops to 1 and the result is queued. Its slot
	/// is created only once its popup is confirmed.
	/// </summary>
	private void combineItem(BagItemVo bagItemVo)
	{
		BagItemCombineVo config = BagItemCombineVoCfgMgr.SP.GetConfig(bagItemVo.CombineItemID);
		int i = config.Items.Length;
		while (--i >= 0)
		{
			BagItem bagItem;
			if (!this.m_Items.TryGetValue(config.Items[i], out bagItem))
			{
				return;
			}
			if (bagItem.PileNum < config.ItemNums[i])
			{
				return;
			}
		}
		i = config.Items.Length;
		while (--i >= 0)
		{
			BagItem bagItem = this.m_Items[config.Items[i]];
			bagItem.PileNum -= config.ItemNums[i];
			if (bagItem.PileNum == 0)
			{
				bagItem.Destroy();
				this.m_Items.Remove(config.Items[i]);
			}
		}
		this.m_queue.Enqueue(BagItemVoCfgMgr.SP.GetConfig(config.ItemID).Clone());
	}
}
public class GameLosePanelCtrl : SXUICtrlTemplate<GameLosePanel>
{
	public GameLosePanelCtrl(SXUIVo vo) : base(vo)
	{
	}

	protected override void created()
	{
		SXEventManager.SP.AddEvent(EXEvent.EXUI_GameUI_AddChild, new SXEventHandler(this.onAddChild), this);
		SXEventManager.SP.AddEvent(EXEvent.ShowRectADS, new SXEventHandler(this.onShowRectADS), this);
		this.m_view.HomeBtn.onClick.AddListener(new UnityAction(this.onClickHome));
		this.m_view.ResetBtn.onClick.AddListener(new UnityAction(this.onClickReset));
		this.m_view.TipBtn.onClick.AddListener(new UnityAction(this.onClickTip));
	}

	protected override void showed()
	{
		base.showed();
		// Optional Sprite user data fills TagImg; without it, the image is disabled.
		this.m_view.TagImg.enabled = (this.m_userData != null);
		if (this.m_userData != null)
		{
			this.m_view.TagImg.sprite = (this.m_userData as Sprite);
		}
		EXADSManager.HideBanner(EXADSManager.BannerAdsID);
		// Swaps the banner ad for the rectangular ad placed at AdsBox.
		EXADSManager.ShowBanner(EXADSManager.RectAdsID, this.m_view.AdsBox.position, SXDirector.SP.MainCamera);
		SXAudioManager.SP.PlaySound(this.m_view.audioClip, false);
		this.m_userData = null;
	}

	protected override void destoryed()
	{
		EXADSManager.HideBanner(EXADSManager.RectAdsID);
		// Removes every handler registered with this controller as owner, including the two added
		// in created.
		SXEventManager.SP.RemoveAllEvent(this);
		base.destoryed();
	}

	/// <summary>
	/// Home and reset call LevelManager first and destroy this panel only at end of frame, through
	/// a coroutine hosted on SXDirector.
	/// </summary>
	private void onClickHome()
	{
		LevelManager.SP.BackLevelScene();
		SXDirector.SP.StartCoroutine(this.delayClose());
	}

	private void onClickReset()
	{
		LevelManager.SP.ResetLevel();
		SXDirector.SP.StartCoroutine(this.delayClose());
	}

	private void onShowAnswer()
	{
		SXEventManager.SP.ExecuteEvent(SXUIEvent.UIShow, new object[]
		{
			EXUIConfig.AnswerPanel
		});
	}

	private void onClickTip()
	{
		AdsUtils.SP.ShowRewardedVideo(new SXEventHandler(this.onTipHandle));
	}

	/// <summary>
	/// args[0] is whether the rewarded video succeeded. The first success marks the tip used and
	/// shows TipPanel, and any later success marks the answer used and shows AnswerPanel. The level
	/// must already have user data, since levelData is not checked for null.
	/// </summary>
	private void onTipHandle(string tag, object[] args)
	{
		if ((bool)args[0])
		{
			EXADSManager.HideBanner(EXADSManager.RectAdsID);
			LevelVo curLevelVo = LevelManager.SP.CurLevelVo;
			UserLevelData levelData = EXUserDataManager.SP.GetLevelData(curLevelVo.ID);
			if (!levelData.IsTip)
			{
				EXUserDataManager.SP.ChangeLevelDataTip(curLevelVo.ID);
				levelData.IsTip = true;
				SXEventManager.SP.ExecuteEvent(SXUIEvent.UIShow, new object[]
				{
					EXUIConfig.TipPanel
				});
				return;
			}
			EXUserDataManager.SP.ChangeLevelDataAnswer(curLevelVo.ID);
			levelData.IsAnswer = true;
			this.onShowAnswer();
		}
	}

	private void onShowRectADS(string tag, params object[] args)
	{
		EXADSManager.ShowBanner(EXADSManager.RectAdsID, this.m_view.AdsBox.position, SXDirector.SP.MainCamera);
	}
	private void onAddChild(string tag, params object[] args)
	{
		(args[0] as SXUIBaseView).transform.SetParent(this.m_view.transform, false);
	}

	private IEnumerator delayClose()
	{
		yield return new WaitForEndOfFrame();
		SXEventManager.SP.ExecuteEvent(SXUIEvent.UIDestory, new object[]
		{
			EXUIConfig.GameLosePanel
		});
		yield break;
	}
}
public class GameUICtrl : SXUICtrlTemplate<GameUI>
{
	/// <summary>
	/// Bit mask of reasons to hide the stage button box; the box is visible only while no bit is
	/// set.
	/// </summary>
	private int m_VisbleTag;

	public GameUICtrl(SXUIVo vo) : base(vo)
	{
	}

	protected override void created()
	{
		this.m_VisbleTag = 0;
		SXEventManager.SP.AddEvent(EXEvent.EXUI_GameUI_UpdateStageBtn, new SXEventHandler(this.onUpdateStageBtn), this);
		SXEventManager.SP.AddEvent(EXEvent.EXUI_GameUI_UpdateTipBtn, new SXEventHandler(this.onUpdateTipBtn), this);
		SXEventManager.SP.AddEvent(EXEvent.EXUI_GameUI_VisbleStageBtnBox, new SXEventHandler(this.onVisbleStageBtnBox), this);
		SXEventManager.SP.AddEvent(EXEvent.EXUI_GameUI_AddChild, new SXEventHandler(this.onAddChild), this);
		SXEventManager.SP.AddEvent(EXEvent.GameTouchBan, new SXEventHandler(this.onGameTouchBan), this);
		// Shared drag layer used by BagItem.StartDrag, and reset to null in destoryed.
		EXHelpUtils.ItemDragLayer = (this.m_view.transform as RectTransform);
		this.m_view.PreStageBtn.onClick.AddListener(new UnityAction(this.onClickPreStage));
		this.m_view.NextStageBtn.onClick.AddListener(new UnityAction(this.onClickNextStage));
		this.m_view.TipBtn.onClick.AddListener(new UnityAction(this.onClickTipBtn));
		this.m_view.MenuBtn.onClick.AddListener(new UnityAction(this.onClickMenuBtn));
		// Sets the tip button sprite from saved data when the UI is created.
		this.onUpdateTipBtn(null, new object[0]);
	}

	private void onClickMenuBtn()
	{
		SXEventManager.SP.ExecuteEvent(SXUIEvent.UIShow, new object[]
		{
			EXUIConfig.SetUpPanel
		});
	}

	private void onShowAnswer()
	{
		SXEventManager.SP.ExecuteEvent(SXUIEvent.UIShow, new object[]
		{
			EXUIConfig.AnswerPanel
		});
	}

	private void onClickTipBtn()
	{
		this.onShowAnswer();
	}

	private void onTipHandle(string tag, object[] args)
	{
		if ((bool)args[0])
		{
			LevelVo curLevelVo = LevelManager.SP.CurLevelVo;
			UserLevelData levelData = EXUserDataManager.SP.GetLevelData(curLevelVo.ID);
			if (!levelData.IsTip)
			{
				EXUserDataManager.SP.ChangeLevelDataTip(curLevelVo.ID);
				levelData.IsTip = true;
				SXEventManager.SP.ExecuteEvent(SXUIEvent.UIShow, new object[]
				{
					EXUIConfig.TipPanel
				});
				return;
			}
			EXUserDataManager.SP.ChangeLevelDataAnswer(curLevelVo.ID);
			levelData.IsAnswer = true;
			this.onShowAnswer();
		}
	}

	private void onGameTouchBan(string tag, params object[] args)
	{
		// args[0] enables or disables both stage buttons, changing the Button component's enabled
		// flag and leaving them visible.
		this.m_view.PreStageBtn.enabled = (this.m_view.NextStageBtn.enabled = (bool)args[0]);
	}

	protected override void destoryed()
	{
		EXHelpUtils.ItemDragLayer = null;
		SXEventManager.SP.RemoveAllEvent(this);
	}

	private void onClickNextStage()
	{
		// Hides the box under the switch mask bit before requesting the stage change. It stays
		// hidden until a VisbleStageBtnBox event with true clears that same bit.
		this.onVisbleStageBtnBox(null, new object[]
		{
			false,
			EXHelpUtils.StageVisbleBox_Switch_Mask
		});
		SXEventManager.SP.ExecuteEvent(EXEvent.ChangeStage, new object[]
		{
			1
		});
	}

	private void onClickPreStage()
	{
		this.onVisbleStageBtnBox(null, new object[]
		{
			false,
			EXHelpUtils.StageVisbleBox_Switch_Mask
		});
		SXEventManager.SP.ExecuteEvent(EXEvent.ChangeStage, new object[]
		{
			-1
		});
	}

	private void onUpdateStageBtn(string tag, params object[] args)
	{
		// 0 shows only Next, 1 shows both, 2 shows only Pre, and any other value hides both.
		switch ((int)args[0])
		{
		case 0:
			this.m_view.PreStageBtn.gameObject.SetActive(false);
			this.m_view.NextStageBtn.gameObject.SetActive(true);
			return;
		case 1:
			this.m_view.PreStageBtn.gameObject.SetActive(true);
			this.m_view.NextStageBtn.gameObject.SetActive(true);
			return;
		case 2:
			this.m_view.PreStageBtn.gameObject.SetActive(true);
			this.m_view.NextStageBtn.gameObject.SetActive(false);
			return;
		default:
			this.m_view.PreStageBtn.gameObject.SetActive(false);
			this.m_view.NextStageBtn.gameObject.SetActive(false);
			return;
		}
	}

	private void onUpdateTipBtn(string tag, params object[] args)
	{
		UserLevelData levelData = EXUserDataManager.SP.GetLevelData(LevelManager.SP.CurLevelVo.ID);
		if (levelData == null)
		{
			return;
		}
		// Once a tip or answer has been used, the light sprite is applied; nothing here switches
		// it back.
		if (levelData.IsAnswer || levelData.IsTip)
		{
			this.m_view.TipBtn.GetComponent<Image>().sprite = this.m_view.TipLight;
		}
	}

	/// <summary>
	/// Starting from 0, hiding with mask 1 then 2 gives 3. Showing with 1 leaves 2, so the box
	/// stays hidden, and showing with 2 brings it to 0 and shows the box.
	/// </summary>
	private void onVisbleStageBtnBox(string tag, params object[] args)
	{
		bool visible = (bool)args[0];
		int mask = (int)args[1];
		if (visible)
		{
			this.m_VisbleTag &= ~mask;
		}
		else
		{
			this.m_VisbleTag |= mask;
		}
		this.m_view.StageBtnBox.SetActive(this.m_VisbleTag == 0);
	}

	private void onAddChild(string tag, params object[] args)
	{
		(args[0] as SXUIBaseView).transform.SetParent(this.m_view.transform, false);
	}
}
