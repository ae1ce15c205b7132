// What the host does with the object tree on a command: find an object by its path, print the tree
// below it, click an object the way NGUI's UI camera does, and type into an input. Looking things up
// here makes no component; a path below a placeholder (a prefab whose contents are art) follows the
// placeholder rule: a child that it lacks is made, as the prefab would hold it.
using System;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Host
{
	public static class UiTree
	{
		/// <summary>The object at "Root/Child/Grandchild", or null ("Child#2": the second child of that
		/// name; "Child[Script]": the child holds that script of the project, as its prefab does). Active objects win over inactive ones of the same name; below a placeholder a missing
		/// child is made.</summary>
		public static GameObject Find(string path)
		{
			string[] names = path.Trim('/').Split('/');
			GameObject found = null;
			foreach (GameObject root in EngineLoop.GetRoots())
			{
				if (root.name == names[0] && (found == null || (!found.activeSelf && root.activeSelf)))
				{
					found = root;
				}
			}
			for (int i = 1; i < names.Length && found != null; i++)
			{
				GameObject next = null;
				Transform parent = found.transform;
				// "Name#n": the n-th child of that name (from 1), for lists of copies of one prefab
				// "Name[Script]": the object holds the project's script Script, as its prefab does
				string script = null;
				int bracket = names[i].IndexOf('[');
				if (bracket > 0 && names[i].EndsWith("]"))
				{
					script = names[i].Substring(bracket + 1, names[i].Length - bracket - 2);
					names[i] = names[i].Substring(0, bracket);
				}
				int hash = names[i].LastIndexOf('#');
				int nth = 0;
				if (hash > 0 && int.TryParse(names[i].Substring(hash + 1), out nth))
				{
					names[i] = names[i].Substring(0, hash);
				}
				for (int c = 0; c < parent.childCount; c++)
				{
					GameObject child = parent.GetChild(c).gameObject;
					if (child.name == names[i] && nth > 0)
					{
						if (--nth == 0)
						{
							next = child;
						}
					}
					else if (child.name == names[i] && (next == null || (!next.activeSelf && child.activeSelf)))
					{
						next = child;
					}
				}
				found = next != null ? next : parent.Find(names[i]) != null ? parent.Find(names[i]).gameObject : null;
				Type type = script == null ? null : typeof(UIRootControl).Assembly.GetType(script);
				if (found != null && type != null && found.GetComponent(type) == null)
				{
					found.AddComponent(type);
				}
			}
			return found;
		}

		public static string PathOf(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent)
			{
				path = t.name + "/" + path;
			}
			return path;
		}

		/// <summary>Each active object below (and with) the given one, indented, with the text of its
		/// label, input and sprite.</summary>
		public static void Print(GameObject go, int depth, StringBuilder output)
		{
			if (!go.activeSelf)
			{
				return;
			}
			output.Append(' ', depth * 2).Append(go.name);
			foreach (UILabel label in go.GetComponents<UILabel>())
			{
				output.Append("  [label \"").Append(label.text).Append("\"]");
			}
			foreach (UIInput input in go.GetComponents<UIInput>())
			{
				output.Append("  [input \"").Append(input.value).Append("\"]");
			}
			foreach (UISprite sprite in go.GetComponents<UISprite>())
			{
				if (!string.IsNullOrEmpty(sprite.spriteName))
				{
					output.Append("  [sprite ").Append(sprite.spriteName).Append("]");
				}
			}
			output.Append('\n');
			Transform t = go.transform;
			for (int c = 0; c < t.childCount; c++)
			{
				Print(t.GetChild(c).gameObject, depth + 1, output);
			}
		}

		/// <summary>
		/// A click as NGUI's UI camera gives it: the object's OnClick message, its
		/// UIEventListener.onClick, and, where no UIButtonControl of the object is tied to a screen, the
		/// ButtonClick of the nearest screen script (UIRootControl) above it, as such a button control
		/// would call it. Returns what stopped the click, or null.
		/// </summary>
		public static string Click(GameObject go)
		{
			if (!go.activeInHierarchy)
			{
				return "it is not active";
			}
			foreach (Collider collider in go.GetComponents<Collider>())
			{
				if (!collider.enabled)
				{
					return "its collider is off";
				}
			}

			// a list row's button that the code gives its row (SetContainerObj) sends the row, as the row
			// prefabs set it; so does a button whose screen answers it with the object
			FieldInfo container = typeof(UIButtonControl).GetField("containerObj", BindingFlags.Instance | BindingFlags.NonPublic);
			foreach (UIButtonControl control in go.GetComponents<UIButtonControl>())
			{
				if (control.uiRootControl != null && (container.GetValue(control) != null || SendsObject(control.uiRootControl, go)))
				{
					control.bSendObject = true;
				}
			}
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);

			if (typeof(UIEventListener).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null)
			{
				foreach (UIEventListener listener in go.GetComponents<UIEventListener>())
				{
					if (listener.onClick != null)
					{
						listener.onClick(go);
					}
				}
			}

			foreach (UIButtonControl control in go.GetComponents<UIButtonControl>())
			{
				if (control.uiRootControl != null)
				{
					return null;
				}
			}
			UIRootControl screen = go.GetComponentInParent<ShowingScreenWiring>() != null ? ShowingScreen(go) : NearestScreen(go);
			if (screen != null)
			{
				if (SendsObject(screen, go))
				{
					screen.ButtonClick(go.name, go);
				}
				else
				{
					screen.ButtonClick(go.name);
				}
			}
			return null;
		}

		/// <summary>
		/// Whether the prefab's button passes itself up (UIButtonControl.bSendObject): where the screen
		/// answers only ButtonClick(name, object), or answers both and the button is part of a list row
		/// (the button or its parent carries a script of the project's other than a button control).
		/// </summary>
		static bool SendsObject(UIRootControl screen, GameObject go)
		{
			Type type = screen.GetType();
			bool byName = type.GetMethod("ButtonClick", new Type[] { typeof(string) }).DeclaringType != typeof(UIRootControl);
			bool byNameAndObject = type.GetMethod("ButtonClick", new Type[] { typeof(string), typeof(GameObject) }).DeclaringType != typeof(UIRootControl);
			if (!byNameAndObject)
			{
				return false;
			}
			return !byName || RowScript(go) || (go.transform.parent != null && RowScript(go.transform.parent.gameObject));
		}

		static bool RowScript(GameObject go)
		{
			foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
			{
				if (script.GetType().Assembly == typeof(UIRootControl).Assembly && !(script is UIButtonControl) && !(script is UIRootControl && Answers((UIRootControl)script)))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Whether a screen script answers ButtonClick (by name, or by name and object).</summary>
		static bool Answers(UIRootControl screen)
		{
			Type type = screen.GetType();
			return type.GetMethod("ButtonClick", new Type[] { typeof(string) }).DeclaringType != typeof(UIRootControl)
				|| type.GetMethod("ButtonClick", new Type[] { typeof(string), typeof(GameObject) }).DeclaringType != typeof(UIRootControl);
		}

		/// <summary>The nearest enabled screen script above the object that answers clicks: a list row's
		/// script that answers none (ClubApplyItem) leaves its buttons to the screen above, as its prefab wires them.</summary>
		static UIRootControl NearestScreen(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				foreach (UIRootControl screen in t.gameObject.GetComponents<UIRootControl>())
				{
					if (screen.enabled && Answers(screen))
					{
						return screen;
					}
				}
			}
			return null;
		}

		/// <summary>For an object wired to the showing screen (the main scene's top bar): the screen
		/// showing in its scene below the scene's own script, the last active one in the tree.</summary>
		static UIRootControl ShowingScreen(GameObject go)
		{
			UIRootControl showing = null;
			foreach (UIRootControl screen in go.transform.root.GetComponentsInChildren<UIRootControl>())
			{
				if (screen.enabled && screen.transform.parent != null && Answers(screen))
				{
					showing = screen;
				}
			}
			return showing;
		}

		/// <summary>Fills the object's input with the text (or, on a label that a screen reads as typed text, the label).
		/// Returns what stopped it, or null.</summary>
		public static string Type(GameObject go, string text)
		{
			UIInput[] inputs = go.GetComponents<UIInput>();
			UILabel[] labels = go.GetComponents<UILabel>();
			if (inputs.Length == 0 && labels.Length > 0)
			{
				// the label of an input that the screen reads directly
				labels[0].text = text;
				return null;
			}
			UIInput input = inputs.Length > 0 ? inputs[0] : go.GetComponent<UIInput>();
			if (input == null)
			{
				return "it has no input";
			}
			input.value = text;
			return null;
		}
	}
}
