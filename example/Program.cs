// The example host plays the engine's part in a console: it builds each scene that is loaded, runs
// a frame after each typed command, and prints the scene's active objects as a numbered tree.
using System;
using System.Collections.Generic;
using SolsaVia;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Holds the objects in the order the last print numbered them. The tap and drag commands look
	/// up their N here, so a number holds only until the next print clears and refills the list.
	/// </summary>
	private static readonly List<GameObject> m_Objects = new List<GameObject>();

	public static void Main()
	{
		// Boot wires the scene builder before the first load, so "Welcome" is built at once. It
		// then runs a frame, so WelcomeScene.Start sets up the director before anything is
		// printed.
		Program.Boot();
		Program.print();
		string line;
		// ReadLine returns null at the end of input, which ends the loop.
		while ((line = Console.ReadLine()) != null)
		{
			try
			{
				Program.command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
			}
			catch (Exception e)
			{
				// A failing command prints only the exception's message, for example a bad index,
				// a missing word, or an empty line failing at words[0]. The frame and the print
				// still run.
				Console.WriteLine(e.Message);
			}
			// This runs Start on components the command added and steps every coroutine, so
			// anything a command starts shows in the next print.
			MonoBehaviour.RunFrame();
			Program.print();
		}
	}

	public static void Boot()
	{
		// Assigning replaces any earlier handler.
		SceneManager.sceneLoaded = Program.BuildScene;
		SceneManager.LoadScene("Welcome");
		MonoBehaviour.RunFrame();
	}

	/// <summary>
	/// Stands for the scene files: each scene's script and the buttons wired to it.
	/// </summary>
	public static void BuildScene(string name)
	{
		// An unknown scene name builds nothing, which leaves only the kept objects.
		switch (name)
		{
		case "Welcome":
			Program.button("Start", new GameObject("WelcomeScene").AddComponent<WelcomeScene>().onClickStart);
			break;
		case "Stage":
			Program.button("Home", new GameObject("StageScene").AddComponent<StageScene>().onClickHome);
			break;
		case "Game":
			new GameObject("GameUILevelTxt").AddComponent<GameUILevelTxt>();
			break;
		}
	}

	private static void button(string name, UnityAction action)
	{
		new GameObject(name).AddComponent<Button>().onClick.AddListener(action);
	}

	private static void command(string[] words)
	{
		switch (words[0])
		{
		case "tap":
			// Tapping an object without a button, or with a disabled one, does nothing.
			Button button = Program.m_Objects[int.Parse(words[1])].GetComponent<Button>();
			if (button != null && button.enabled)
			{
				button.onClick.Invoke();
			}
			break;
		case "drag":
			// "drag N M" drops object N on object M, and "-" drops on nothing at zero. If N has no
			// IDrag, no drag starts, so the move and the drop do nothing.
			GameObject target = (words[2] == "-") ? null : Program.m_Objects[int.Parse(words[2])];
			SXDragDriver.BeginDrag(Program.m_Objects[int.Parse(words[1])]);
			SXDragDriver.MoveDrag((target != null) ? target.transform.position : Vector3.zero);
			SXDragDriver.Drop(target);
			break;
		case "obj":
			GameObject obj = new GameObject(words[1]);
			if (words.Length > 2)
			{
				// The class is looked up in the game's assembly, and an unknown name throws. The
				// new component's Awake runs now and its Start on the next frame.
				obj.AddComponent(typeof(WelcomeScene).Assembly.GetType(words[2], true));
			}
			break;
		case "event":
			object[] args = new object[words.Length - 2];
			for (int i = 0; i < args.Length; i++)
			{
				int number;
				// Each argument is tried as an int and then as a bool, so "event ChangeStage 2
				// true" sends {2, true}. Any other word throws before the event fires.
				args[i] = int.TryParse(words[i + 2], out number) ? number : (object)bool.Parse(words[i + 2]);
			}
			SXEventManager.SP.ExecuteEvent(words[1], args);
			break;
		default:
			Console.WriteLine("commands: tap N, drag N M|-, obj NAME [CLASS], event TAG ARGS...");
			break;
		}
	}

	private static void print()
	{
		Program.m_Objects.Clear();
		Console.WriteLine("[" + SceneManager.ActiveScene + "]");
		foreach (GameObject root in SceneManager.Roots)
		{
			Program.print(root.transform, "");
		}
		// The banner line appears only while at least one banner is marked as showing.
		if (EXADSManager.Showing.Count > 0)
		{
			Console.WriteLine("banners: " + string.Join(", ", EXADSManager.Showing));
		}
	}

	private static void print(Transform transform, string indent)
	{
		GameObject obj = transform.gameObject;
		// An inactive object and its whole subtree are skipped and get no number, so the numbers
		// after them shift.
		if (!obj.activeSelf)
		{
			return;
		}
		Text text = obj.GetComponent<Text>();
		Image image = obj.GetComponent<Image>();
		Button button = obj.GetComponent<Button>();
		// A line reads like "  3     Start [button]". The number is right-aligned in three places,
		// followed by the indent and the name, then quoted text, then the sprite in angle brackets
		// or "(image off)", then a button mark. An image with no sprite adds nothing.
		Console.WriteLine("{0,3} {1}{2}{3}{4}{5}", Program.m_Objects.Count, indent, obj.name,
			(text != null) ? " \"" + text.text + "\"" : "",
			(image == null) ? "" : !image.enabled ? " (image off)" : (image.sprite != null) ? " <" + image.sprite.name + ">" : "",
			(button == null) ? "" : button.enabled ? " [button]" : " [button off]");
		// The object is added after its line is written, so its printed number equals its index in
		// the list.
		Program.m_Objects.Add(obj);
		foreach (Transform child in transform.children)
		{
			Program.print(child, indent + "  ");
		}
	}
}
