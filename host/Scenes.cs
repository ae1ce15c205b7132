// The scenes the code loads, built the way the engine would load them: each scene's root objects
// stand for the scene's art (placeholders), carrying the scene's own scripts. The children and
// widgets the scripts look up are made by the placeholders when the scripts ask for them.
using UnityEngine;

namespace Host
{
	public static class Scenes
	{
		public static void Register()
		{
			Application.RegisterScene("Login", BuildLogin);
			Application.RegisterScene("LoadingSence", BuildLoading);
			Application.RegisterScene("MainUI", BuildMainUI);
			Application.RegisterScene("PVPScene", BuildPVP);

			// what the loading screen's two bundles hold: textures (LoadingSence loads them untyped)
			EngineLoop.DeclareAsset("loading_background", typeof(Texture2D));
			EngineLoop.DeclareAsset("loading_foreground", typeof(Texture2D));

			// the lineup's cards and change buttons (TeamInfoListUI: RoleCard_PG.., Sp_ChangePG..): the
			// position their name ends with; a change button goes back to the lineup, a card loads its
			// player itself (SYSTEM_OPEN)
			EngineLoop.DeclarePrefabValues(typeof(RoleInfoScript), c =>
			{
				RoleInfoScript card = (RoleInfoScript)c;
				foreach (PlayerPos pos in new[] { PlayerPos.PG, PlayerPos.SG, PlayerPos.SF, PlayerPos.PF, PlayerPos.C })
				{
					if (c.name.EndsWith(pos.ToString()))
					{
						card.Pos = (int)pos;
						break;
					}
				}
				card.prevUI = c.name.StartsWith("Sp_Change") ? BackToPage.TeamInfoListUI : BackToPage.SYSTEM_OPEN;
			});
			// the upgrade screen's training slots (PlayerUpUI: PlayerBox_1..5): the slot their name ends with
			EngineLoop.DeclarePrefabValues(typeof(PlayerTrainingBox), c =>
			{
				int slot;
				int.TryParse(c.name.Substring(c.name.LastIndexOf('_') + 1), out slot);
				((PlayerTrainingBox)c).trainingPos = slot;
			});
			// the tweens of a prefab that its code plays (the settings' switches) are saved switched off,
			// at their start
			EngineLoop.DeclareSavedOff(typeof(UITweener));
			// the item details are saved inactive: their script reads in Awake what Show sets
			EngineLoop.DeclareInactivePrefab("GoodsDetailInfoUI");
			// the exchange event's row template (ExchangeActivityUI: MainUI/ScrollView/Grid/Item), which
			// the prefab holds hidden: the rows are its copies, which the screen shows
			EngineLoop.DeclarePrefabValues(typeof(ExchangeActivityUI), c =>
				c.transform.Find("MainUI/ScrollView/Grid/Item").gameObject.SetActive(false));
			// the match scene's hair models, which it takes from their bundle by name
			// (playerinfo.dat's hair ids 1-10: RoleHairModel_01..10)
			string[] hair = new string[11];
			for (int i = 0; i < hair.Length; i++) hair[i] = "RoleHairModel_" + i.ToString("00");
			EngineLoop.DeclareBundle("RoleHairModelList", hair);
			// the player model carries the match's player script
			EngineLoop.DeclarePrefab("RoleModel_Normal", typeof(Player));
			// the phone's push and SF platform clients, which LoginSceneUI adds to _SceneManager (and sets up)
			EngineLoop.DeclareNotInPrefabs(typeof(GetuiSDK), typeof(SFPlatformSDK));
			// the match's one-shot animation clips: length, the time of their event and the function
			// it calls on the player (Player.SetAnimation names the clip of each)
			EngineLoop.DeclareClip("n_Block_2", 1f, 0.3f, "OnJumpBall");
			EngineLoop.DeclareClip("b_Stand_Jumpshot_Short", 2f, 0.4f, "OnShotBall");
			foreach (string dunk in new[] { "b_Stand_Dunk_Two_1", "b_Stand_Dunk_Two_2", "b_Stand_Dunk_F01", "b_Stand_Dunk_B01" })
				EngineLoop.DeclareClip(dunk, 1.5f, 0.6f, "OnDunkBall");
			EngineLoop.DeclareClip("n_Cap_Right", 1f, 0.3f, "OnCapRight");
			EngineLoop.DeclareClip("n_Steal_Right", 1f, 0.3f, "OnStealBall");
			EngineLoop.DeclareClip("n_Block_1", 1f, 0.3f, "OnRboundBall");
			EngineLoop.DeclareClip("n_Stand_Fastpass_Front", 1f, 0.3f, "OnCatchBall");
			foreach (string pass in new[] { "b_Stand_Pass_Chest", "b_Stand_Pass_Serve", "b_Stand_Allyoop_Pass", "b_Stand_Pass_Overhead_Right" })
				EngineLoop.DeclareClip(pass, 1f, 0.3f, "OnPassBall");
			EngineLoop.DeclareClip("b_Through_Crossover_Right", 1f, 0.5f, "OnCrossOver");
		}

		/// <summary>The first scene: the NGUI root with the login screen's script. _SceneManager is not
		/// part of it (LoginSceneUI makes it).</summary>
		static void BuildLogin()
		{
			GameObject root = EngineLoop.NewPlaceholder("UI Root");
			root.AddComponent<UIRoot>();
			root.AddComponent<LoginSceneUI>();
			// after LoginSceneUI, which reads the channel from GlobalSetting.xml
			AddKitSide();
		}

		/// <summary>On a phone, the login, main and match scenes of the LINYOU channel hold the HJR
		/// kit's side of the game (LYSDKInvoke), which starts the kit and takes its answers: its login,
		/// and its exit panel, which has the back key on that channel (DataManager shows no exit box of
		/// its own).</summary>
		static void AddKitSide()
		{
			if (Application.platform == RuntimePlatform.Android && GlobalSetting.game_SDKPltform == GameSDKPltform.LINYOUSDK)
			{
				EngineLoop.NewPlaceholder("LYSDKInvoke").AddComponent(typeof(LoginSceneUI).Assembly.GetType("Asset.LYSDKInvoke"));
			}
		}

		/// <summary>The login page is up: the login screen is there and shows neither its main page nor
		/// the resource update (the version check is over), and a channel's own login screen comes
		/// over it.</summary>
		public static bool LoginPageUp()
		{
			GameObject login = GameObject.Find("UI Root/Login_UI");
			return login != null && !login.transform.Find("LoginUI_Main").gameObject.activeSelf
				&& !login.transform.Find("LoginUI_HotUpdateResource").gameObject.activeSelf;
		}

		/// <summary>The loading screen between two scenes: one object with its script, which draws with
		/// OnGUI and loads the next scene.</summary>
		static void BuildLoading()
		{
			GameObject root = EngineLoop.NewPlaceholder("LoadingSence");
			root.AddComponent<LoadingSence>();
		}

		/// <summary>The main scene: the NGUI root (every function window is put under it) with the main
		/// scene's script, its main button (UIMainPage, which reopens the main window) and the top bar
		/// (UIPlayerInfo: team name, level, money; its labels are the prefab's references; its buttons,
		/// NameAndLevel and the + buttons, answer to the screen showing), and the reconnect watch
		/// (ReConnectServerUI, on the root as in the match scene). No code adds these scripts, so they
		/// are the scene's own. The root holds only this art (not a placeholder): a screen the
		/// code looks for under it (BatchBuyGoodsUI asks for the three shops) is there only once opened.</summary>
		static void BuildMainUI()
		{
			GameObject root = new GameObject("UI Root");
			foreach (string part in new[] { "Camera", "MainBtn", "PlayerInfo" })
			{
				EngineLoop.NewPlaceholder(part).transform.parent = root.transform;
			}
			root.AddComponent<UIRoot>();
			root.AddComponent<MainUIScence>();
			root.AddComponent<ReConnectServerUI>();
			root.transform.Find("MainBtn").gameObject.AddComponent<UIMainPage>();
			GameObject bar = root.transform.Find("PlayerInfo").gameObject;
			bar.AddComponent<UIPlayerInfo>();
			bar.AddComponent<ShowingScreenWiring>();
			AddKitSide();
		}

		/// <summary>The match scene: the main camera with the match's scripts.</summary>
		static void BuildPVP()
		{
			GameObject root = EngineLoop.NewPlaceholder("Main Camera");
			root.tag = "MainCamera";
			root.AddComponent<Camera>();
			root.AddComponent<PVPUILoadMgr>();
			root.AddComponent<PVPCameraControl>();
			AddKitSide();
		}
	}
}
