// The host's part for the network and UI stand-ins (not a Unity API): which hosts are this machine, outside hosts answered here, the request log, pointer taps.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public static partial class Host
	{
		// One request made through WWW or UnityWebRequest.
		public sealed class NetRequest
		{
			public string Url;
			public string Method;
			public byte[] Body;
			public Dictionary<string, string> Headers;
			public string BodyText { get { return Body == null ? null : Encoding.UTF8.GetString(Body); } }
			public override string ToString() { return Method + " " + Url; }
		}

		static readonly List<NetRequest> s_NetRequests = new List<NetRequest>();

		// Host names answered on this machine; requests to any other host fail as offline.
		public static readonly HashSet<string> LocalHosts = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "localhost", "127.0.0.1" };

		// Outside host names answered by this machine's server stand-in: name -> its port on 127.0.0.1 (the start and tests set them).
		public static readonly Dictionary<string, int> OutsideHosts = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

		// What EventSystem.IsPointerOverGameObject answers.
		public static bool PointerOverGameObject;

		// A copy of the requests made since the last Reset, oldest first.
		public static List<NetRequest> NetRequests
		{
			get { lock (s_NetRequests) return new List<NetRequest>(s_NetRequests); }
		}

		internal static bool IsLocalHost(string host) { return LocalHosts.Contains(host); }

		// Where a request goes: to a mapped outside host, 127.0.0.1 on its port with the same scheme, path and query; else as it is.
		public static Uri ToLocal(Uri uri)
		{
			int port;
			if (uri == null || !uri.IsAbsoluteUri || !OutsideHosts.TryGetValue(uri.Host, out port)) return uri;
			return new Uri(uri.Scheme + "://127.0.0.1:" + port + uri.PathAndQuery);
		}

		internal static void LogNetRequest(string url, string method, byte[] body, Dictionary<string, string> headers)
		{
			NetRequest r = new NetRequest { Url = url, Method = method, Body = body, Headers = new Dictionary<string, string>(headers) };
			lock (s_NetRequests) s_NetRequests.Add(r);
		}

#pragma warning disable CA2255 // the engine part registers its reset hook when the assembly loads
		[ModuleInitializer]
		internal static void InitNet() { ResetHooks += ResetNet; }

		static void ResetNet()
		{
			lock (s_NetRequests) s_NetRequests.Clear();
			LocalHosts.Clear();
			LocalHosts.Add("localhost");
			LocalHosts.Add("127.0.0.1");
			OutsideHosts.Clear();
			PointerOverGameObject = false;
			EventSystem.ResetAll();
		}

		// A finger tap on target, as the input module sends it: enter, selection, down, up, click, exit.
		// As in Unity, nothing happens without an active EventSystem. Returns true when a click handler received the click.
		public static bool Click(GameObject target)
		{
			EventSystem es = EventSystem.current;
			if (target == null || es == null) return false;
			Vector2 pos = RectTransformUtility.WorldToScreenPoint(null, target.transform.position);
			RaycastResult hit = new RaycastResult { gameObject = target, screenPosition = pos };
			PointerEventData data = new PointerEventData(es)
			{
				position = pos, pressPosition = pos, button = PointerEventData.InputButton.Left,
				pointerCurrentRaycast = hit, pointerPressRaycast = hit, eligibleForClick = true, clickCount = 1,
				clickTime = Time.unscaledTime, pointerEnter = target, rawPointerPress = target
			};

			for (Transform t = target.transform; t != null; t = t.parent)
				Send<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(data));

			if (HandlerOf<ISelectHandler>(target) != es.currentSelectedGameObject)
				es.SetSelectedGameObject(null, data);

			GameObject pressed = SendUp<IPointerDownHandler>(target, h => h.OnPointerDown(data));
			GameObject clickHandler = HandlerOf<IPointerClickHandler>(target);
			data.pointerPress = pressed != null ? pressed : clickHandler;
			data.pointerDrag = HandlerOf<IDragHandler>(target);
			if (data.pointerDrag != null) Send<IInitializePotentialDragHandler>(data.pointerDrag, h => h.OnInitializePotentialDrag(data));

			if (data.pointerPress != null) Send<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
			bool clicked = false;
			if (clickHandler != null && data.pointerPress == clickHandler)
				clicked = Send<IPointerClickHandler>(clickHandler, h => h.OnPointerClick(data));

			for (Transform t = target.transform; t != null; t = t.parent)
				Send<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(data));
			return clicked;
		}

		static bool Send<T>(GameObject go, Action<T> call) where T : class
		{
			bool sent = false;
			if (go == null || !go.activeInHierarchy) return false;
			foreach (Component c in go.GetComponents<Component>())
			{
				T h = c as T;
				Behaviour b = c as Behaviour;
				if (h == null || (b != null && !b.isActiveAndEnabled)) continue;
				call(h);
				sent = true;
			}
			return sent;
		}

		static GameObject SendUp<T>(GameObject go, Action<T> call) where T : class
		{
			GameObject handler = HandlerOf<T>(go);
			return handler != null && Send(handler, call) ? handler : null;
		}

		// The nearest object from go up its parents with an enabled handler of T.
		static GameObject HandlerOf<T>(GameObject go) where T : class
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				foreach (Component c in t.GetComponents<Component>())
				{
					Behaviour b = c as Behaviour;
					if (c is T && (b == null || b.isActiveAndEnabled)) return t.gameObject;
				}
			return null;
		}
	}
}
