// The commands the host reads, one a line, from standard input or from a script:
//   tree [path]          the object tree below a path (all scene roots without one)
//   click <path>         click the object as the UI camera does
//   type <path> <text>   fill the object's input with the text
//   key <name>           press a key (KeyCode name: Escape) for one frame
//   frames <n>           let the game run n frames
//   wait <seconds>       let the game run that long
//   quit                 end
// A path is "Root/Child/...". A path with spaces may stand in double quotes; for click and tree the
// whole rest of the line is the path. Lines starting with # are comments.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Host
{
	public class Commands
	{
		/// <summary>Frames still to run before the next command is read.</summary>
		public int FramesToRun;
		public bool Quit;

		public void Run(string line)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				return;
			}
			int space = line.IndexOf(' ');
			string verb = space < 0 ? line : line.Substring(0, space);
			string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();

			switch (verb)
			{
				case "tree":
					Tree(Unquote(rest));
					break;
				case "click":
					Click(Unquote(rest));
					break;
				case "type":
					Type(rest);
					break;
				case "key":
					Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
					FramesToRun = 1;
					break;
				case "frames":
					FramesToRun = int.Parse(rest, CultureInfo.InvariantCulture);
					break;
				case "wait":
					FramesToRun = Mathf.CeilToInt(float.Parse(rest, CultureInfo.InvariantCulture) / EngineLoop.FrameStep);
					break;
				case "quit":
					Quit = true;
					break;
				default:
					Console.WriteLine("unknown command: " + verb + " (tree, click, type, key, frames, wait, quit)");
					break;
			}
		}

		static void Tree(string path)
		{
			StringBuilder output = new StringBuilder();
			if (path.Length == 0)
			{
				foreach (GameObject root in EngineLoop.GetRoots())
				{
					UiTree.Print(root, 0, output);
				}
			}
			else
			{
				GameObject go = UiTree.Find(path);
				if (go == null)
				{
					Console.WriteLine("no object " + path);
					return;
				}
				UiTree.Print(go, 0, output);
			}
			Console.Write(output.ToString());
		}

		static void Click(string path)
		{
			GameObject go = UiTree.Find(path);
			if (go == null)
			{
				Console.WriteLine("no object " + path);
				return;
			}
			string refused = UiTree.Click(go);
			if (refused != null)
			{
				Console.WriteLine("cannot click " + path + ": " + refused);
			}
		}

		static void Type(string rest)
		{
			string path;
			string text;
			if (rest.StartsWith("\""))
			{
				int end = rest.IndexOf('"', 1);
				if (end < 0)
				{
					Console.WriteLine("type: missing closing quote");
					return;
				}
				path = rest.Substring(1, end - 1);
				text = rest.Substring(end + 1).Trim();
			}
			else
			{
				int space = rest.IndexOf(' ');
				path = space < 0 ? rest : rest.Substring(0, space);
				text = space < 0 ? string.Empty : rest.Substring(space + 1).Trim();
			}
			text = Unquote(text);
			GameObject go = UiTree.Find(path);
			if (go == null)
			{
				Console.WriteLine("no object " + path);
				return;
			}
			string refused = UiTree.Type(go, text);
			if (refused != null)
			{
				Console.WriteLine("cannot type into " + path + ": " + refused);
			}
		}

		static string Unquote(string text)
		{
			if (text.Length >= 2 && text.StartsWith("\"") && text.EndsWith("\""))
			{
				return text.Substring(1, text.Length - 2);
			}
			return text;
		}
	}
}
