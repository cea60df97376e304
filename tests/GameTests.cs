/*
 * Plays the game end to end through its scenes. Every test builds on GameTest, whose constructor
 * wipes saved data and boots the program. Helpers then find objects by slash-separated paths, tap
 * buttons, fire level events and read the bag back as one string. Tests run one at a time, so each
 * one can change process-wide state such as the UI culture, PlayerPrefs and static singleton
 * fields.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using SolsaVia;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program afresh at the Welcome scene, as the example host does, with no
/// saved data, and plays it by taps and a level's events.
/// </summary>
public abstract class GameTest
{
	protected GameTest()
	{
		// The invariant culture makes panels show the default-language texts; a test that needs
		// another language sets it itself, and the next test's constructor resets it.
		CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
		// Restart keeps PlayerPrefs, so only the constructor gives a test an empty save.
		PlayerPrefs.DeleteAll();
		EXADSManager.Showing.Clear();
		GameTest.Restart();
	}

	/// <summary>
	/// Ends the run, its objects and singletons with it; PlayerPrefs stay.
	/// </summary>
	protected static void Restart()
	{
		foreach (GameObject root in SceneManager.Roots.ToArray())
		{
			UnityEngine.Object.Destroy(root);
		}
		// Clears the static m_SP field of every type in the game's assembly that has one, so the
		// next lookup builds a fresh singleton. Open generic types are skipped, because a static
		// field of an open generic type cannot be set.
		foreach (Type type in typeof(WelcomeScene).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
		{
			type.GetField("m_SP", BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, null);
		}
		Program.Boot();
	}

	protected static Transform Child(Transform parent, string name)
	{
		// First throws when no child has that name, so a missing object fails the test at the
		// lookup.
		return parent.children.First(child => child.gameObject.name == name);
	}

	protected static GameObject Find(string path)
	{
		// Only the first name goes through GameObject.Find; each later name is matched among the
		// direct children of the one before it. For example, "GameUI/PreStageBtn" finds GameUI,
		// then its child PreStageBtn.
		string[] names = path.Split('/');
		return names.Skip(1).Aggregate(GameObject.Find(names[0]).transform, GameTest.Child).gameObject;
	}

	protected static string Text(string path)
	{
		return GameTest.Find(path).GetComponent<Text>().text;
	}

	protected static string Sprite(string path)
	{
		// Returns null when the Image has no sprite, which lets tests assert that an image was
		// cleared.
		return GameTest.Find(path).GetComponent<Image>().sprite?.name;
	}

	protected static void Tap(GameObject obj)
	{
		obj.GetComponent<Button>().onClick.Invoke();
		// The frame runs after the click, before any assertion.
		MonoBehaviour.RunFrame();
	}

	protected static void Tap(string path)
	{
		GameTest.Tap(GameTest.Find(path));
	}

	protected static void Event(string tag, params object[] args)
	{
		// Unlike a direct ExecuteEvent call, this also runs a frame, so anything the event
		// triggers is on screen when the test checks.
		SXEventManager.SP.ExecuteEvent(tag, args);
		MonoBehaviour.RunFrame();
	}

	protected static GameObject LevelButton(int number)
	{
		// Level numbers start at 1, so level 3 is children[2] of m_Box.
		return GameTest.Child(GameTest.Find("StageScene/m_Box").transform.children[number - 1], "m_Btn").gameObject;
	}

	/// <summary>
	/// From the list, two taps on the numbered level.
	/// </summary>
	protected static void Choose(int number)
	{
		GameTest.Tap(GameTest.LevelButton(number));
		GameTest.Tap(GameTest.LevelButton(number));
	}

	protected static void Play(int number)
	{
		GameTest.Tap("Start");
		GameTest.Choose(number);
	}

	/// <summary>
	/// Needs the pickup panel to appear within that frame, because its OK button is tapped next.
	/// </summary>
	protected static void PickUp(int itemID)
	{
		GameTest.Event(EXEvent.PickUpItem, itemID);
		GameTest.Tap("BagItemPanel/okBtn");
	}

	protected static Transform[] Slots()
	{
		return GameTest.Find("BagPanel/ScrollView/content").transform.children.ToArray();
	}

	protected static string Icon(Transform slot)
	{
		return GameTest.Child(slot, "m_Image").GetComponent<Image>().sprite.name;
	}

	/// <summary>
	/// The bag as it shows: each slot's icon, its count when shown, and "(hidden)" for a hidden slot.
	/// </summary>
	protected static string Bag()
	{
		// A slot holding one unit hides its count. For example, three keys and one coin read
		// "keyx3 coin", and a bag with no slots reads "".
		return string.Join(" ", GameTest.Slots().Select(slot => GameTest.Icon(slot)
			+ (GameTest.Child(slot, "m_NumTxt").gameObject.activeSelf ? "x" + GameTest.Child(slot, "m_NumTxt").GetComponent<Text>().text : "")
			+ (slot.gameObject.activeSelf ? "" : "(hidden)")));
	}

	protected static GameObject Slot(string icon)
	{
		return GameTest.Slots().First(slot => GameTest.Icon(slot) == icon).gameObject;
	}

	protected static void Drag(string icon, string target)
	{
		SXDragDriver.BeginDrag(GameTest.Slot(icon));
		// A null target drops the item on nothing. Otherwise the target is found by its root name.
		SXDragDriver.Drop((target != null) ? GameObject.Find(target) : null);
		MonoBehaviour.RunFrame();
	}
}

public class StartTests : GameTest
{
	[Fact]
	public void StartGoesFromWelcomeToTheLevelList()
	{
		Assert.Equal("Welcome", SceneManager.ActiveScene);
		GameTest.Tap("Start");
		Assert.Equal("Stage", SceneManager.ActiveScene);
		// The level list has three entries.
		Assert.Equal(3, GameTest.Find("StageScene/m_Box").transform.children.Count);
	}
}

public class LevelListTests : GameTest
{
	[Fact]
	public void LevelsShowInOrderAndASecondTapStartsOne()
	{
		// Marks level 2 as type 2 before the list is built, so its row shows the StageType2
		// sprite.
		EXUserDataManager.SP.ChangeLevelDataType(2, 2);
		GameTest.Tap("Start");
		GameTest.Tap("Home");
		Assert.Equal("Welcome", SceneManager.ActiveScene);
		GameTest.Tap("Start");
		// Going Home and back leaves exactly one SXDirector root.
		Assert.Single(SceneManager.Roots, root => root.name == "SXDirector");
		Transform[] items = GameTest.Find("StageScene/m_Box").transform.children.ToArray();
		Assert.Equal(new[] { "1 StageType0", "2 StageType2", "3 StageType0" }, items.Select(item =>
			GameTest.Child(item, "m_NumTxt").GetComponent<Text>().text + " " + GameTest.Child(item, "m_TypeImg").GetComponent<Image>().sprite.name));
		Func<int, bool> lit = number => GameTest.Child(items[number - 1], "m_Selected").gameObject.activeSelf;
		GameTest.Tap(GameTest.LevelButton(1));
		Assert.True(lit(1));
		GameTest.Tap(GameTest.LevelButton(3));
		// Tapping another level moves the highlight to it and stays on the list; only a second tap
		// on the lit level starts it.
		Assert.Equal((false, true, "Stage"), (lit(1), lit(3), SceneManager.ActiveScene));
		GameTest.Tap(GameTest.LevelButton(3));
		Assert.Equal("Game", SceneManager.ActiveScene);
		Assert.Equal("3", GameTest.Text("GameUILevelTxt/m_LevelText"));
		// Starting level 3 saved its type as 1.
		Assert.Equal(1, EXUserDataManager.SP.GetLevelData(3).Type);
	}
}

public class HudTests : GameTest
{
	[Fact]
	public void ArrowsTheirBoxTouchBanMenuAndTip()
	{
		GameTest.Play(2);
		GameObject pre = GameTest.Find("GameUI/PreStageBtn");
		GameObject next = GameTest.Find("GameUI/NextStageBtn");
		GameObject box = GameTest.Find("GameUI/StageBtnBox");
		// Each case is a stage value and the arrow pair it should show. Stage 0 shows only the
		// next arrow, stage 2 only the previous one, stage 1 both, and stage 5 neither.
		foreach ((int stage, bool preShown, bool nextShown) in new[] { (5, false, false), (0, false, true), (2, true, false), (1, true, true) })
		{
			GameTest.Event(EXEvent.EXUI_GameUI_UpdateStageBtn, stage);
			Assert.Equal((preShown, nextShown), (pre.activeSelf, next.activeSelf));
		}
		int change = 0;
		// The handler keeps the stage number carried by ChangeStage. Tapping next at stage 1
		// passes 1.
		SXEventManager.SP.AddEvent(EXEvent.ChangeStage, (tag, args) => change = (int)args[0], this);
		GameTest.Tap(next);
		GameTest.Event(EXEvent.EXUI_GameUI_VisbleStageBtnBox, false, 2);
		// Showing the box with the switch mask keeps it hidden after the box was hidden with 2;
		// only showing it with 2 brings it back.
		GameTest.Event(EXEvent.EXUI_GameUI_VisbleStageBtnBox, true, EXHelpUtils.StageVisbleBox_Switch_Mask);
		Assert.Equal((1, false), (change, box.activeSelf));
		GameTest.Event(EXEvent.EXUI_GameUI_VisbleStageBtnBox, true, 2);
		Assert.True(box.activeSelf);
		GameTest.Event(EXEvent.GameTouchBan, false);
		Assert.False(pre.GetComponent<Button>().enabled || next.GetComponent<Button>().enabled);
		GameTest.Tap("GameUI/MenuBtn");
		Assert.NotNull(GameObject.Find("SetUpPanel"));
		GameTest.Tap("GameUI/TipBtn");
		Assert.NotNull(GameObject.Find("AnswerPanel"));
		// Opening the tip clears the tip button's sprite.
		Assert.Null(GameTest.Sprite("GameUI/TipBtn"));
	}
}

public class AnswerPanelTests : GameTest
{
	private static (bool, bool) Arrows()
	{
		return (GameTest.Find("AnswerPanel/PreBtn").activeSelf, GameTest.Find("AnswerPanel/NextBtn").activeSelf);
	}

	[Fact]
	public void PagesTheLevelsAnswersInThePlayersLanguage()
	{
		GameTest.Play(2);
		GameTest.Tap("GameUI/TipBtn");
		// Level 2 has three answer pages. The first page shows only the next arrow, the middle
		// page both and the last page only the previous one.
		Assert.Equal(("Answer/2_1", "First pick up both gears.", (false, true)), (GameTest.Sprite("AnswerPanel/TipImg"), GameTest.Text("AnswerPanel/TipText"), AnswerPanelTests.Arrows()));
		GameTest.Tap("AnswerPanel/NextBtn");
		Assert.Equal((true, true), AnswerPanelTests.Arrows());
		GameTest.Tap("AnswerPanel/NextBtn");
		Assert.Equal(("Drag the mended machine onto the door.", (true, false)), (GameTest.Text("AnswerPanel/TipText"), AnswerPanelTests.Arrows()));
		// The culture is read when a page is shown, so going back one page after this shows the
		// middle page's text in Chinese.
		CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
		GameTest.Tap("AnswerPanel/PreBtn");
		Assert.Equal("再捡起扳手。", GameTest.Text("AnswerPanel/TipText"));
	}

	[Fact]
	public void ALevelWithOneAnswerOrNoneAfterPagingAnother()
	{
		GameTest.Play(2);
		GameTest.Tap("GameUI/TipBtn");
		GameTest.Tap("AnswerPanel/NextBtn");
		GameTest.Tap("AnswerPanel/NextBtn");
		GameTest.Event(SXUIEvent.UIShow, EXUIConfig.GameLosePanel);
		GameTest.Tap("GameLosePanel/HomeBtn");
		GameTest.Choose(1);
		GameTest.Tap("GameUI/TipBtn");
		Assert.Equal(("Open the drawer and take the key.", (false, false)), (GameTest.Text("AnswerPanel/TipText"), AnswerPanelTests.Arrows()));
		// Answer ID 99 has no pages, so the panel shows no image and empty text.
		LevelManager.SP.CurLevelVo = new LevelVo { ID = 1, AnswerID = 99 };
		GameTest.Tap("GameUI/TipBtn");
		Assert.Equal((null, ""), (GameTest.Sprite("AnswerPanel/TipImg"), GameTest.Text("AnswerPanel/TipText")));
	}
}

public class BagTests : GameTest
{
	[Fact]
	public void PickupsShowOneAtATimeAndStackUpToNumPile()
	{
		GameTest.Play(3);
		new GameObject("XSJC3").AddComponent<Level3Script>();
		// Called without running a frame, so the panel for item 1 has not appeared yet. Queued
		// pickups are shown one at a time, key first and then coin.
		SXEventManager.SP.ExecuteEvent(EXEvent.PickUpItem, 1);
		Assert.Null(GameObject.Find("BagItemPanel"));
		GameTest.Event(EXEvent.PickUpItem, 2);
		Assert.Equal("key", GameTest.Sprite("BagItemPanel/itemImg"));
		GameTest.Tap("BagItemPanel/okBtn");
		// The OK tap on the first pickup panel destroyed the XSJC3 object holding Level3Script.
		Assert.Null(GameObject.Find("XSJC3"));
		Assert.Equal(("key", "coin"), (GameTest.Bag(), GameTest.Sprite("BagItemPanel/itemImg")));
		GameTest.Tap("BagItemPanel/okBtn");
		Assert.Null(GameObject.Find("BagItemPanel"));
		GameTest.PickUp(2);
		GameTest.PickUp(1);
		Assert.Equal("keyx2 coin", GameTest.Bag());
		GameTest.PickUp(1);
		GameTest.PickUp(1);
		// Four keys stack to only three.
		Assert.Equal("keyx3 coin", GameTest.Bag());
	}

	[Fact]
	public void IngredientsInTheirNumbersCombineIntoTheResult()
	{
		GameTest.Play(1);
		GameTest.PickUp(4);
		GameTest.PickUp(3);
		Assert.Equal("gear wrench", GameTest.Bag());
		GameTest.PickUp(4);
		// Two gears and a wrench become a machine. The bag shows empty until the machine's panel
		// is dismissed.
		Assert.Equal(("", "machine"), (GameTest.Bag(), GameTest.Sprite("BagItemPanel/itemImg")));
		GameTest.Tap("BagItemPanel/okBtn");
		Assert.Equal("machine", GameTest.Bag());
	}

	[Fact]
	public void DeleteTakesOneUnitOrTheStackAndKeepsASlotWithUnits()
	{
		GameTest.Play(1);
		GameTest.PickUp(1);
		GameTest.PickUp(1);
		GameTest.PickUp(1);
		GameTest.Event(EXEvent.DeleteItem, 1, false);
		GameTest.Event(EXEvent.DeleteItem, 1);
		GameTest.Event(EXEvent.DeleteItem, 2, true);
		// From three keys, these three calls together leave two.
		Assert.Equal("keyx2", GameTest.Bag());
		// With true, the whole remaining stack goes and its slot with it.
		GameTest.Event(EXEvent.DeleteItem, 1, true);
		Assert.Equal("", GameTest.Bag());
	}

	[Fact]
	public void ADraggedItemIsUsedOnItsTargetOrComesBack()
	{
		GameTest.Play(1);
		GameTest.PickUp(1);
		GameTest.PickUp(1);
		GameTest.PickUp(1);
		GameTest.PickUp(2);
		new GameObject("Door");
		new GameObject("Table");
		GameTest.Drag("key", null);
		Assert.Equal("keyx3 coin", GameTest.Bag());
		GameTest.Drag("key", "Door");
		GameTest.Drag("key", "Table");
		// The door uses up one key. A drop on nothing or on the table returns the key to its
		// stack.
		Assert.Equal("keyx2 coin", GameTest.Bag());
		SXDragDriver.BeginDrag(GameTest.Slot("coin"));
		// While dragging, the source slot is hidden and DragItem shows the dragged icon.
		Assert.Equal(("keyx2 coin(hidden)", "coin"), (GameTest.Bag(), GameTest.Sprite("GameUI/DragItem/m_Image")));
		SXDragDriver.Drop(GameObject.Find("Door"));
		Assert.Equal("keyx2 coin", GameTest.Bag());
		// The coin does not fit the door, so it returns and its drag copy is removed.
		Assert.DoesNotContain(GameTest.Find("GameUI").transform.children, child => child.gameObject.name == "DragItem");
		GameTest.Drag("key", "Door");
		GameTest.Drag("key", "Door");
		Assert.Equal("coin", GameTest.Bag());
		GameTest.PickUp(1);
		// When the last key is used, its slot goes, so a new key gets a slot after the coin.
		Assert.Equal("coin key", GameTest.Bag());
		SXDragDriver.BeginDrag(GameTest.Slot("key"));
		GameTest.Event(EXEvent.BagItemDrop, true);
		GameTest.PickUp(1);
		// A true BagItemDrop used up the dragged key, so the next pickup gives a single key again
		// instead of two.
		Assert.Equal("coin key", GameTest.Bag());
	}
}

public class LosePanelTests : GameTest
{
	[Fact]
	public void TipUnlocksTheTipThenTheAnswerAndResetAndHomeCloseThePanel()
	{
		GameTest.Play(1);
		GameTest.Event(SXUIEvent.UIShow, EXUIConfig.GameLosePanel);
		// With no user data given, the tag image stays disabled.
		Assert.False(GameTest.Find("GameLosePanel/TagImg").GetComponent<Image>().enabled);
		Assert.Equal(new[] { EXADSManager.RectAdsID }, EXADSManager.Showing);
		GameTest.Tap("GameLosePanel/TipBtn");
		// The first tip tap opens only TipPanel; the second also unlocks the answer.
		Assert.Equal((true, false), (GameObject.Find("TipPanel") != null, GameObject.Find("AnswerPanel") != null));
		GameTest.Tap("GameLosePanel/TipBtn");
		UserLevelData levelData = EXUserDataManager.SP.GetLevelData(1);
		Assert.Equal((true, true, true), (levelData.IsTip, levelData.IsAnswer, GameObject.Find("AnswerPanel") != null));
		GameTest.Tap("GameLosePanel/ResetBtn");
		Assert.Equal(("Game", null, "TipLight"), (SceneManager.ActiveScene, GameObject.Find("GameLosePanel"), GameTest.Sprite("GameUI/TipBtn")));
		// A sprite passed as user data shows on the tag image the next time the panel opens.
		GameTest.Event(SXUIEvent.UIUserData, EXUIConfig.GameLosePanel, new Sprite { name = "Trap" });
		GameTest.Event(SXUIEvent.UIShow, EXUIConfig.GameLosePanel);
		Assert.Equal("Trap", GameTest.Sprite("GameLosePanel/TagImg"));
		GameTest.Tap("GameLosePanel/HomeBtn");
		Assert.Equal("Stage", SceneManager.ActiveScene);
		Assert.All(new[] { "GameUI", "BagPanel", "GameLosePanel" }, name => Assert.Null(GameObject.Find(name)));
		// Going home removes the game's panels and clears the shown ads.
		Assert.Empty(EXADSManager.Showing);
	}
}

public class SavedProgressTests : GameTest
{
	[Fact]
	public void LevelDataIsReadBackAfterARestart()
	{
		Assert.Null(EXUserDataManager.SP.GetLevelData(1));
		EXUserDataManager.SP.ChangeLevelDataType(1, 2);
		EXUserDataManager.SP.ChangeLevelDataTip(1);
		EXUserDataManager.SP.ChangeLevelDataAnswer(3);
		// The saved level data survives Restart because PlayerPrefs are kept.
		GameTest.Restart();
		UserLevelData one = EXUserDataManager.SP.GetLevelData(1);
		UserLevelData three = EXUserDataManager.SP.GetLevelData(3);
		Assert.Equal((2, true, false, 0, false, true), (one.Type, one.IsTip, one.IsAnswer, three.Type, three.IsTip, three.IsAnswer));
		// Level 2 was never changed, so it has no record.
		Assert.Null(EXUserDataManager.SP.GetLevelData(2));
	}
}
