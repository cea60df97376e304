/*
 * Game-side scripts and data. The welcome scene sets up the kept director and its UI manager once,
 * and each stage item reports a click on itself to whoever set its callback. LevelManager opens a
 * level by loading the Game scene and then showing its panels through UIShow events. Config rows
 * come from JSON tables keyed by their ID. Each level's progress is kept in EXUserDataManager,
 * which writes it to PlayerPrefs on every change. A dragged bag item is used or sent back by
 * EXItemDragEntry, which reports the result through DeleteItem and BagItemDrop events.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SolsaVia;
using UnityEngine;
using UnityEngine.UI;

public class WelcomeScene : MonoBehaviour
{
	/// <summary>
	/// The director, kept across scenes, and the UI it serves are set up on the first visit only.
	/// </summary>
	private void Start()
	{
		// SP is set in SXDirector's Awake, which runs inside AddComponent, and the director is
		// kept across scene loads. On every later Welcome visit the check is false, so the
		// director, its UI manager and UIConfig.Init are set up once.
		if (SXDirector.SP == null)
		{
			// SXUIManager sits on the same kept object, and its Awake registers the UI event
			// handlers at this point.
			new GameObject("SXDirector").AddComponent<SXDirector>().gameObject.AddComponent<SXUIManager>();
			UIConfig.Init();
		}
	}

	public void onClickStart()
	{
		// Loading destroys every root object that is not kept, this scene's own object among them.
		SXDirector.SP.LoadScene("Stage");
	}
}
public class StageItem : MonoBehaviour
{
	[SerializeField]
	private Button m_Btn;

	[SerializeField]
	private Text m_NumTxt;

	[SerializeField]
	private Image m_TypeImg;

	[SerializeField]
	private GameObject m_Selected;

	public int LevelID;

	public Action<StageItem> OnSelectedHanld;

	private void Awake()
	{
		// The callback is read when the click happens, so it may be set after Awake, but it must
		// be set before the first click.
		this.m_Btn.onClick.AddListener(() => this.OnSelectedHanld(this));
		this.SelectType = 0;
	}

	public int SelectType
	{
		set
		{
			// Only the value 1 shows the marker; any other value hides it. The property can only
			// be set.
			this.m_Selected.SetActive(value == 1);
		}
	}

	public void InitData(int levelID, int number, int type)
	{
		this.LevelID = levelID;
		this.m_NumTxt.text = number.ToString();
		// The sprite name is "StageType" followed by the type, so type 2 loads "StageType2".
		this.m_TypeImg.sprite = EXAtlasManager.SP.GetSprite("StageType" + type);
	}
}
public class LevelVoCfgMgr : CCfg1KeyMgrTemplate<LevelVoCfgMgr, int, LevelVo>
{
}
public class LevelVo : ITabItemWith1Key<int>
{
	public int ID;

	public int Order;

	public int AnswerID;

	public int GetKey1()
	{
		return this.ID;
	}
}
public class UserLevelData
{
	public int Type;

	public bool IsTip;

	public bool IsAnswer;
}
/// <summary>
/// Keeps every level's saved data in PlayerPrefs as one JSON object, read back when SP is made.
/// </summary>
public class EXUserDataManager
{
	private static readonly string LevelDataKey = "LevelData";

	private static EXUserDataManager m_SP;

	private readonly Dictionary<int, UserLevelData> m_LevelDatas;

	private EXUserDataManager()
	{
		// A missing key gives "{}", which is an empty table. Level IDs are stored as the JSON
		// object's keys.
		this.m_LevelDatas = JsonConvert.DeserializeObject<Dictionary<int, UserLevelData>>(PlayerPrefs.GetString(EXUserDataManager.LevelDataKey, "{}"));
	}

	public static EXUserDataManager SP
	{
		get { return EXUserDataManager.m_SP ?? (EXUserDataManager.m_SP = new EXUserDataManager()); }
	}

	public UserLevelData GetLevelData(int levelID)
	{
		UserLevelData levelData;
		// TryGetValue leaves the variable null when the key is absent, so a level never played
		// returns null.
		this.m_LevelDatas.TryGetValue(levelID, out levelData);
		return levelData;
	}

	/// <summary>
	/// Each change creates the entry if it is missing and then saves the whole table at once.
	/// </summary>
	public void ChangeLevelDataType(int levelID, int type)
	{
		this.getOrAdd(levelID).Type = type;
		this.save();
	}

	public void ChangeLevelDataTip(int levelID)
	{
		this.getOrAdd(levelID).IsTip = true;
		this.save();
	}

	public void ChangeLevelDataAnswer(int levelID)
	{
		this.getOrAdd(levelID).IsAnswer = true;
		this.save();
	}

	private UserLevelData getOrAdd(int levelID)
	{
		UserLevelData levelData = this.GetLevelData(levelID);
		if (levelData == null)
		{
			levelData = new UserLevelData();
			// A duplicate key cannot occur here, because GetLevelData has just returned null for
			// this ID.
			this.m_LevelDatas.Add(levelID, levelData);
		}
		return levelData;
	}

	private void save()
	{
		PlayerPrefs.SetString(EXUserDataManager.LevelDataKey, JsonConvert.SerializeObject(this.m_LevelDatas));
	}
}
public class LevelManager
{
	private static LevelManager m_SP;

	public LevelVo CurLevelVo;

	public static LevelManager SP
	{
		get { return LevelManager.m_SP ?? (LevelManager.m_SP = new LevelManager()); }
	}

	/// <summary>
	/// A level played for the first time is saved with Type 1, so its data exists while it is played.
	/// </summary>
	public void CreateLevel(int levelID)
	{
		// GetConfig throws for an ID that is not in the table, before anything is saved or loaded.
		this.CurLevelVo = LevelVoCfgMgr.SP.GetConfig(levelID);
		// Only a first play writes Type; data a level already has is left untouched.
		if (EXUserDataManager.SP.GetLevelData(levelID) == null)
		{
			EXUserDataManager.SP.ChangeLevelDataType(levelID, 1);
		}
		// The views are children of the kept director, so they survive this load; the scene is
		// loaded first and the panels are shown afterwards.
		SXDirector.SP.LoadScene("Game");
		SXEventManager.SP.ExecuteEvent(SXUIEvent.UIShow, new object[]
		{
			EXUIConfig.GameUI
		});
		SXEventManager.SP.ExecuteEvent(SXUIEvent.UIShow, new object[]
		{
			EXUIConfig.BagPanel
		});
	}

	public void BackLevelScene()
	{
		// The views would outlive the scene change, so they are destroyed before the Stage scene
		// loads.
		this.destroyLevelUI();
		SXDirector.SP.LoadScene("Stage");
	}

	public void ResetLevel()
	{
		this.destroyLevelUI();
		// This needs CurLevelVo from an earlier CreateLevel. Because the views were destroyed,
		// CreateLevel's UIShow builds them fresh.
		this.CreateLevel(this.CurLevelVo.ID);
	}

	private void destroyLevelUI()
	{
		SXEventManager.SP.ExecuteEvent(SXUIEvent.UIDestory, new object[]
		{
			EXUIConfig.GameUI
		});
		SXEventManager.SP.ExecuteEvent(SXUIEvent.UIDestory, new object[]
		{
			EXUIConfig.BagPanel
		});
	}
}
/// <summary>
/// SXEventManager matches these tags as exact strings.
/// </summary>
public static class EXEvent
{
	public const string PickUpItem = "PickUpItem";

	public const string DeleteItem = "DeleteItem";

	public const string BagAddItem = "BagAddItem";

	public const string BagDragItem = "BagDragItem";

	public const string BagItemDrop = "BagItemDrop";

	public const string ChangeStage = "ChangeStage";

	public const string GameTouchBan = "GameTouchBan";

	public const string ShowRectADS = "ShowRectADS";

	public const string EXUI_GameUI_AddChild = "EXUI_GameUI_AddChild";

	public const string EXUI_GameUI_UpdateStageBtn = "EXUI_GameUI_UpdateStageBtn";

	public const string EXUI_GameUI_UpdateTipBtn = "EXUI_GameUI_UpdateTipBtn";

	public const string EXUI_GameUI_VisbleStageBtnBox = "EXUI_GameUI_VisbleStageBtnBox";
}
/// <summary>
/// These IDs are what UIShow, UIHide and UIDestory receive as their first argument.
/// </summary>
public static class EXUIConfig
{
	public const int GameUI = 1;

	public const int GameWinPanel = 2;

	public const int GameLosePanel = 3;

	public const int BagItemPanel = 4;

	public const int SetUpPanel = 5;

	public const int AnswerPanel = 6;

	public const int TipPanel = 7;

	public const int BagPanel = 8;

	public const int GuidePanel = 9;
}
public static class WordGameUIConfig
{
	public const int Level1Panel = 101;

	public const int Level2Panel = 102;

	public const int Level3Panel = 103;
}
public static class EXHelpUtils
{
	public const int StageVisbleBox_Switch_Mask = 1;

	public static RectTransform ItemDragLayer;

	public static SystemLanguage SystemLanguage
	{
		get { return Application.systemLanguage; }
	}
}
public class EXAtlasManager
{
	private static EXAtlasManager m_SP;

	public static EXAtlasManager SP
	{
		get { return EXAtlasManager.m_SP ?? (EXAtlasManager.m_SP = new EXAtlasManager()); }
	}

	public Sprite GetSprite(string name)
	{
		// The name is used as the resource path, and each call loads it again.
		return Resources.Load<Sprite>(name);
	}
}
public class AnswerVoCfgMgr : CCfg1KeyMgrTemplate<AnswerVoCfgMgr, int, AnswerVo>
{
	/// <summary>
	/// The group's answers in the order of the file; none is an empty list.
	/// </summary>
	public List<AnswerVo> GetGroup(int groupID)
	{
		List<AnswerVo> list = new List<AnswerVo>();
		// Every row is scanned, so group 3 returns each row whose GroupID is 3.
		foreach (AnswerVo answerVo in this.ItemTable.Values)
		{
			if (answerVo.GroupID == groupID)
			{
				list.Add(answerVo);
			}
		}
		return list;
	}
}
public class AnswerVo : ITabItemWith1Key<int>
{
	public int ID;

	public int GroupID;

	public string TipImg;

	public string TextCN;

	public string TextEN;

	public int GetKey1()
	{
		return this.ID;
	}

	public string GetLang(SystemLanguage language)
	{
		// Only Chinese selects TextCN; every other language falls back to TextEN.
		return (language == SystemLanguage.Chinese) ? this.TextCN : this.TextEN;
	}
}
public class Level3Script : MonoBehaviour
{
	/// <summary>
	/// Ends the second step: the object is switched off.
	/// </summary>
	public void over2()
	{
		base.gameObject.SetActive(false);
	}
}
/// <summary>
/// The drag prefab's script. The item is used when the drop lands on an object named in its
/// UseTarget; the used unit is then deleted, otherwise it goes back to the bag.
/// </summary>
public class EXItemDragEntry : SXDragEntry
{
	[SerializeField]
	private Image m_Image;

	public void BeginDrag(BagItemVo vo)
	{
		this.m_Image.sprite = EXAtlasManager.SP.GetSprite(vo.IconUrl);
	}

	public override void EndDrag(object data, GameObject target)
	{
		EXItemDragDataObject dragData = (EXItemDragDataObject)data;
		// For example, with IsUse true and UseTarget {"Door","Box"}, a drop on "Box" sets IsDelete
		// to true, while a drop on nothing sets it to false. The result is stored in the drag data
		// for whoever holds it.
		dragData.IsDelete = dragData.Vo.IsUse && target != null && Array.IndexOf(dragData.Vo.UseTarget, target.name) >= 0;
		if (dragData.IsDelete)
		{
			// DeleteItem is sent before BagItemDrop, so its listeners handle the removal first.
			SXEventManager.SP.ExecuteEvent(EXEvent.DeleteItem, new object[]
			{
				dragData.Vo.ID
			});
		}
		SXEventManager.SP.ExecuteEvent(EXEvent.BagItemDrop, new object[]
		{
			dragData.IsDelete
		});
		// The drag entry destroys itself after every drop, whatever the outcome.
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
public class EXItemDragTriggerBase : MonoBehaviour
{
	/// <summary>
	/// This stays null until SetBagItemVo is called.
	/// </summary>
	protected BagItemVo m_BagItemVo;

	public void SetBagItemVo(BagItemVo vo)
	{
		this.m_BagItemVo = vo;
	}
}
