// The start: plays the engine's part of running the game and no more. It sets the engine's paths,
// registers the scene builders, loads the first scene (Login) and runs the frame loop at the
// engine's steady rate, reading commands (see Commands.cs) between frames.
//
//   dotnet run --project host -- [--data DIR] [--script FILE] [--assets DIR] [--platform android]
//                                  [--sdk-user NAME]
//     --data DIR     writable folder of the game (Application.persistentDataPath); default under
//                    the user's data folder
//     --script FILE  read the commands from FILE and end after the last one
//     --assets DIR   the shipped files (Application.streamingAssetsPath); default: the repository's
//                    StreamingAssets/
//     --platform android  run as on an Android phone (Application.platform): the game takes its
//                    phone branches, and the activity it reaches through the Java bridge is the
//                    SF platform stand-in (stubs/Plugins/SFPlatform)
//     --sdk-user NAME  the user that stand-in signs in (default sfplayer), and the HJR kit's stand-in
//                    (stubs/Plugins/HJRSDK) on the LINYOU channel
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string dataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-host");
			string scriptFile = null;
			string assetsDir = null;
			bool android = false;
			string sdkUser = "sfplayer";
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					case "--data": dataDir = args[++i]; break;
					case "--script": scriptFile = args[++i]; break;
					case "--assets": assetsDir = args[++i]; break;
					case "--platform":
						if (args[++i] != "android")
						{
							Console.Error.WriteLine("unknown platform " + args[i] + " (android)");
							return 2;
						}
						android = true;
						break;
					case "--sdk-user": sdkUser = args[++i]; break;
					default:
						Console.Error.WriteLine("unknown option " + args[i]);
						return 2;
				}
			}
			if (assetsDir == null)
			{
				assetsDir = FindAssetsDir(AppContext.BaseDirectory) ?? FindAssetsDir(Environment.CurrentDirectory);
			}
			if (assetsDir == null)
			{
				Console.Error.WriteLine("StreamingAssets/ not found; name it with --assets DIR");
				return 2;
			}
			Directory.CreateDirectory(dataDir);

			Application.SetPaths(assetsDir, dataDir);
			if (android)
			{
				Application.SetPlatform(RuntimePlatform.Android);
				AndroidJavaObject.RegisterClass("com.unity3d.player.UnityPlayer", typeof(UnityPlayer));
				AndroidJavaObject.RegisterClass("com.lanvario.cba.GetuiSDK", typeof(GetuiPush));
				UnityPlayer.currentActivity = new SFPlatformActivity(sdkUser);
				HJRSDKKitUnityCore.Instance.SetStandInUser(sdkUser, Scenes.LoginPageUp);
			}
			Scenes.Register();
			Application.LoadLevel("Login");

			Func<string> nextLine = scriptFile != null ? ScriptLines(scriptFile) : ConsoleLines();
			bool echo = scriptFile != null;
			Commands commands = new Commands();
			Stopwatch clock = Stopwatch.StartNew();
			long frame = 0;
			while (!commands.Quit && !Application.isQuitRequested)
			{
				while (commands.FramesToRun == 0 && !commands.Quit)
				{
					string line = nextLine();
					if (line == null)
					{
						break;
					}
					if (line == End)
					{
						commands.Quit = true;
						break;
					}
					if (echo && line.Trim().Length > 0 && !line.TrimStart().StartsWith("#"))
					{
						Console.WriteLine("> " + line.Trim());
					}
					try
					{
						commands.Run(line);
					}
					catch (Exception e)
					{
						Console.WriteLine(line.Trim() + ": " + e.Message);
					}
					Console.Out.Flush();
				}
				if (commands.Quit || Application.isQuitRequested)
				{
					break;
				}

				EngineLoop.Frame();
				frame++;
				if (commands.FramesToRun > 0)
				{
					commands.FramesToRun--;
				}

				// keep the engine's rate: frame n starts n steps after the start
				long due = (long)(frame * EngineLoop.FrameStep * 1000);
				long ahead = due - clock.ElapsedMilliseconds;
				if (ahead > 0)
				{
					Thread.Sleep((int)ahead);
				}
			}
			if (Application.isQuitRequested)
			{
				Console.WriteLine("the game quit");
			}
			// as the engine does when the application ends
			PlayerPrefs.Save();
			Console.Out.Flush();
			return 0;
		}

		/// <summary>Marks the end of the commands.</summary>
		static readonly string End = new string('\0', 1);

		static Func<string> ScriptLines(string file)
		{
			Queue<string> lines = new Queue<string>(File.ReadAllLines(file));
			return () => lines.Count > 0 ? lines.Dequeue() : End;
		}

		/// <summary>Lines typed on standard input, read on a thread of their own so that the frames go
		/// on while nothing is typed; null while no line is waiting.</summary>
		static Func<string> ConsoleLines()
		{
			ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
			Thread reader = new Thread(() =>
			{
				string line;
				while ((line = Console.In.ReadLine()) != null)
				{
					lines.Enqueue(line);
				}
				lines.Enqueue(End);
			});
			reader.IsBackground = true;
			reader.Start();
			return () =>
			{
				string line;
				return lines.TryDequeue(out line) ? line : null;
			};
		}

		static string FindAssetsDir(string start)
		{
			for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
			{
				string candidate = Path.Combine(dir.FullName, "StreamingAssets");
				if (File.Exists(Path.Combine(candidate, "GlobalSetting.xml")))
				{
					return candidate;
				}
			}
			return null;
		}
	}
}
