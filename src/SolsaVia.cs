using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SolsaVia
{
	public delegate void SXEventHandler(string tag, params object[] args);

	public class SXEventManager
	{
		private class Listener
		{
			public string Tag;

			public SXEventHandler Handler;

			public object Owner;

			public bool Removed;
		}

		private static SXEventManager m_SP;

		private readonly List<SXEventManager.Listener> m_Listeners = new List<SXEventManager.Listener>();

		public static SXEventManager SP
		{
			get { return SXEventManager.m_SP ?? (SXEventManager.m_SP = new SXEventManager()); }
		}

		public void AddEvent(string tag, SXEventHandler handler, object owner)
		{
			this.m_Listeners.Add(new SXEventManager.Listener { Tag = tag, Handler = handler, Owner = owner });
		}

		public void RemoveAllEvent(object owner)
		{
			foreach (SXEventManager.Listener listener in this.m_Listeners.FindAll(l => l.Owner == owner))
			{
				listener.Removed = true;
				this.m_Listeners.Remove(listener);
			}
		}

		/// <summary>
		/// Calls the tag's handlers as they stood when it began, but for those removed on the way, so
		/// a handler may add or remove handlers.
		/// </summary>
		public void ExecuteEvent(string tag, params object[] args)
		{
			foreach (SXEventManager.Listener listener in this.m_Listeners.FindAll(l => l.Tag == tag))
			{
				if (!listener.Removed)
				{
					listener.Handler(tag, args);
				}
			}
		}
	}

	public static class SXUIEvent
	{
		public const string UIShow = "UIShow";

		public const string UIHide = "UIHide";

		public const string UIDestory = "UIDestory";

		public const string UIUserData = "UIUserData";
	}

	public class SXUIVo
	{
		public int ID;

		public string PrefabName;

		public int Layer;

		public bool Flag;

		public static SXUIVo Create(int id, string prefabName, int layer, bool flag)
		{
			return new SXUIVo { ID = id, PrefabName = prefabName, Layer = layer, Flag = flag };
		}
	}

	public class SXUIBaseView : MonoBehaviour
	{
	}

	/// <summary>
	/// What the UI manager holds of each UI: its view is made on the first show and again after a
	/// destroy.
	/// </summary>
	public abstract class SXUICtrlBase
	{
		protected readonly SXUIVo m_vo;

		protected internal object m_userData;

		private SXUIBaseView m_baseView;

		protected SXUICtrlBase(SXUIVo vo)
		{
			this.m_vo = vo;
		}

		protected virtual void created()
		{
		}

		protected virtual void showed()
		{
		}

		protected virtual void destoryed()
		{
		}

		internal abstract SXUIBaseView load();

		internal void Show()
		{
			if (this.m_baseView == null)
			{
				this.m_baseView = this.load();
				this.created();
			}
			this.m_baseView.gameObject.SetActive(true);
			this.showed();
		}

		internal void Hide()
		{
			this.m_baseView?.gameObject.SetActive(false);
		}

		internal void Destory()
		{
			if (this.m_baseView != null)
			{
				this.destoryed();
				UnityEngine.Object.Destroy(this.m_baseView.gameObject);
				this.m_baseView = null;
			}
		}
	}

	public class SXUICtrlTemplate<TView> : SXUICtrlBase where TView : SXUIBaseView
	{
		protected TView m_view;

		public SXUICtrlTemplate(SXUIVo vo) : base(vo)
		{
		}

		internal override SXUIBaseView load()
		{
			this.m_view = UnityEngine.Object.Instantiate<TView>(Resources.Load<TView>(this.m_vo.PrefabName), SXDirector.SP.transform, false);
			return this.m_view;
		}
	}

	public class SXUIManager : MonoBehaviour
	{
		private readonly Dictionary<int, SXUICtrlBase> m_Ctrls = new Dictionary<int, SXUICtrlBase>();

		private void Awake()
		{
			SXEventManager.SP.AddEvent(SXUIEvent.UIShow, (tag, args) => this.getCtrl((int)args[0]).Show(), this);
			SXEventManager.SP.AddEvent(SXUIEvent.UIHide, (tag, args) => this.getCtrl((int)args[0]).Hide(), this);
			SXEventManager.SP.AddEvent(SXUIEvent.UIDestory, (tag, args) => this.getCtrl((int)args[0]).Destory(), this);
			SXEventManager.SP.AddEvent(SXUIEvent.UIUserData, (tag, args) => this.getCtrl((int)args[0]).m_userData = args[1], this);
		}

		/// <summary>
		/// Makes a UI's controller on first use: the class named after its prefab with "Ctrl", or the
		/// plain template for a panel that has none.
		/// </summary>
		private SXUICtrlBase getCtrl(int uiid)
		{
			SXUICtrlBase ctrl;
			if (!this.m_Ctrls.TryGetValue(uiid, out ctrl))
			{
				SXUIVo vo = UIConfig.GetSXUIVo(uiid);
				Type type = typeof(SXUIManager).Assembly.GetType(vo.PrefabName + "Ctrl") ?? typeof(SXUICtrlTemplate<SXUIBaseView>);
				ctrl = (SXUICtrlBase)Activator.CreateInstance(type, vo);
				this.m_Ctrls.Add(uiid, ctrl);
			}
			return ctrl;
		}
	}

	/// <summary>
	/// Kept across scenes; the UI views live under it and coroutines run on it.
	/// </summary>
	public class SXDirector : MonoBehaviour
	{
		private static SXDirector m_SP;

		public Camera MainCamera;

		public static SXDirector SP
		{
			get { return SXDirector.m_SP; }
		}

		private void Awake()
		{
			SXDirector.m_SP = this;
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		}

		public void LoadScene(string name)
		{
			SceneManager.LoadScene(name);
		}
	}

	public class SXAudioManager : MonoBehaviour
	{
		private static SXAudioManager m_SP;

		[SerializeField]
		private AudioSource m_Source;

		public static SXAudioManager SP
		{
			get { return SXAudioManager.m_SP ?? (SXAudioManager.m_SP = SXDirector.SP.gameObject.AddComponent<SXAudioManager>()); }
		}

		public void PlaySound(AudioClip clip, bool loop)
		{
			this.m_Source.clip = clip;
			this.m_Source.loop = loop;
			this.m_Source.Play();
		}
	}

	public interface ITabItemWith1Key<TKey>
	{
		TKey GetKey1();
	}

	public class CCfg1KeyMgrTemplate<TMgr, TKey, TVo> where TMgr : CCfg1KeyMgrTemplate<TMgr, TKey, TVo>, new() where TVo : ITabItemWith1Key<TKey>
	{
		private static TMgr m_SP;

		public readonly Dictionary<TKey, TVo> ItemTable = new Dictionary<TKey, TVo>();

		/// <summary>
		/// Loads the table once, from the JSON array of rows in Resources/Config named after the row class.
		/// </summary>
		public static TMgr SP
		{
			get
			{
				if (CCfg1KeyMgrTemplate<TMgr, TKey, TVo>.m_SP == null)
				{
					TMgr mgr = new TMgr();
					foreach (TVo vo in JsonConvert.DeserializeObject<TVo[]>(Resources.Load<TextAsset>("Config/" + typeof(TVo).Name).text))
					{
						mgr.ItemTable.Add(vo.GetKey1(), vo);
					}
					CCfg1KeyMgrTemplate<TMgr, TKey, TVo>.m_SP = mgr;
				}
				return CCfg1KeyMgrTemplate<TMgr, TKey, TVo>.m_SP;
			}
		}

		public TVo GetConfig(TKey key)
		{
			return this.ItemTable[key];
		}
	}

	public interface IDrag
	{
		DragDataInfo StartDrag();
	}

	/// <summary>
	/// The drag prefab's script: it follows the pointer and decides what the drop does.
	/// </summary>
	public abstract class SXDragEntry : MonoBehaviour
	{
		public abstract void EndDrag(object data, GameObject target);
	}

	public class DragDataInfo
	{
		public SXDragEntry DragEntry;

		public object Data;
	}

	/// <summary>
	/// What the engine's input calls: a drag begun on an object that can be dragged, its moves and its drop.
	/// </summary>
	public static class SXDragDriver
	{
		private static DragDataInfo m_Drag;

		public static void BeginDrag(GameObject obj)
		{
			IDrag drag = obj.GetComponent<IDrag>();
			SXDragDriver.m_Drag = drag?.StartDrag();
		}

		public static void MoveDrag(Vector3 position)
		{
			if (SXDragDriver.m_Drag != null)
			{
				SXDragDriver.m_Drag.DragEntry.transform.position = position;
			}
		}

		/// <summary>
		/// Hands the drag's data and the object dropped on, or null, to the drag entry.
		/// </summary>
		public static void Drop(GameObject target)
		{
			DragDataInfo drag = SXDragDriver.m_Drag;
			SXDragDriver.m_Drag = null;
			drag?.DragEntry.EndDrag(drag.Data, target);
		}
	}
}
