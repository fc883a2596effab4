/*
 * Builds the main menu window on a FairyGUI component and wires its buttons to the ways a game can
 * start: the tutorial, a preset newcomer game, a custom new game, or loading a save. Each choice
 * is written into the shared GameWatch.Instance settings, and then the "GameWorld" scene is
 * loaded. Show replaces the static Instance. OnInit subscribes to RemoteSettings updates, which
 * start a coroutine that fetches version and update text, and Dispose removes that subscription.
 * The activation-key check runs only on the first open in a process, and a failed check quits the
 * application.
 */
using Assets;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using XiaWorld;
using XiaWorld.UI.InGame;
using FairyGUI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Wnd_MainMenu : Window
{
	/// <summary>
	/// Most recent window from Show; kept static so Show can dispose of the previous window before
	/// making a new one.
	/// </summary>
	public static Wnd_MainMenu Instance;

	private UI_GameMenu UIInfo;

	private Controller m_Mode;

	/// <summary>
	/// Static, so it outlives each window: it is true only during the first OnInit, which shows the
	/// description panel and runs the key check.
	/// </summary>
	private static bool FristOpen = true;

	/// <summary>
	/// Indexed by the difficulty list's selectedIndex in DriverChanged, so the order must match
	/// that list's three items (index 0 to 2).
	/// </summary>
	private static string[] DriverDesc = new string[]
	{
		"波澜不惊\n事件发生的概率正常\n修炼难度大幅降低\n生存难度大幅降低\n心境调节更容易\n天劫威力较低\n快速模式仅推荐新手游玩",
		"芸芸众生\n事件发生的概率正常\n更快的修炼速度\n更少的参悟消耗\n偶尔会发生危险\n天劫威力正常\n适合大部分玩家",
		"大起大落\n事件发生的概率很频繁\n正常的修炼速度\n正常的参悟消耗\n经常发生激烈的战斗或事件\n天劫威力很强\n适合渴望挑战的玩家"
	};

	/// <summary>
	/// Set from PlayerPrefs or the input dialog before _CheckGameKey starts, because that coroutine
	/// hashes and compares this value.
	/// </summary>
	private string GameKey;

	/// <summary>
	/// Counts left-Ctrl clicks on m_n45; the tenth click enables m_n35.
	/// </summary>
	private int build;

	public static void Show()
	{
		// The old window is hidden and disposed first, so its RemoteSettings handler is removed
		// before the new window subscribes.
		if (Instance != null)
		{
			Instance.HideImmediately();
			Instance.Dispose();
		}
		Instance = new Wnd_MainMenu();
		Instance.ShowOrUpdate();
	}

	public override void Dispose()
	{
		RemoteSettings.Updated -= CheckGameVaild;
		base.Dispose();
	}

	protected override void OnInit()
	{
		// Subscribing before ForceUpdate lets the forced refresh reach CheckGameVaild.
		RemoteSettings.Updated += CheckGameVaild;
		RemoteSettings.ForceUpdate();
		GameWatch.Instance.InitUISystem();
		UIInfo = UI_GameMenu.CreateInstance();
		base.contentPane = UIInfo;
		UIInfo.opaque = false;
		base.modal = true;
		// m_n35 is the hard-core toggle read at start; it stays disabled until the classic button
		// is used or m_n45 gets ten Ctrl-clicks.
		UIInfo.m_n35.enabled = false;
		GameWatch.Instance.NormalBegin = true;
		UIInfo.m_Desc.visible = FristOpen;
		UIInfo.m_n45.onClick.Add(delegate
		{
			if (Input.GetKey(KeyCode.LeftControl))
			{
				build++;
				if (build >= 10)
				{
					UIInfo.m_n35.enabled = true;
				}
			}
		});
		if (FristOpen)
		{
			CheckGameKey();
		}
		FristOpen = false;
		// Controller 0 selects the page: 0 is the main page, 1 the new-game setup, 2 the save
		// list.
		m_Mode = UIInfo.GetControllerAt(0);
		// "Teach" becomes 1 when the tutorial button is used, and only then do the classic and
		// newcomer buttons become active.
		if (GlobleDataMgr.Instance.GetInt("Teach", 0) > 0)
		{
			UIInfo.m_n6.grayed = false;
			UIInfo.m_n6.onClick.Add(delegate
			{
				// With no new games counted, the player must confirm with answer "1"; m_n35 is
				// enabled after the click whichever way the dialog is answered.
				if (GlobleDataMgr.Instance.NewCount == 0)
				{
					Wnd_Message.Show("我们强烈建议您先进行一次[color=#D06508]新人模式[/color]。\n新人模式下会使用我们预制好的地图和角色开局，这会让您更加容易上手并熟悉游戏。\n当然这并不是必须的,确定要使用经典模式吗？", 2, delegate(string rs)
					{
						if (rs == "1")
						{
							// The seed is the absolute hash of the current time, passed through
							// Nums2BigString; m_n59 can replace it later.
							GameWatch.Instance.Seed = GameUlt.Nums2BigString(Mathf.Abs(DateTime.Now.GetHashCode()));
							m_Mode.selectedIndex = 1;
						}
					}, true, null, 0, 0, string.Empty);
				}
				else
				{
					GameWatch.Instance.Seed = GameUlt.Nums2BigString(Mathf.Abs(DateTime.Now.GetHashCode()));
					m_Mode.selectedIndex = 1;
				}
				UIInfo.m_n35.enabled = true;
			});
			UIInfo.m_n64.grayed = false;
			UIInfo.m_n64.onClick.Add(delegate
			{
				// Newcomer mode uses fixed settings, including the "EasyFate" driver, size 0 and a
				// fixed seed, and loads the world without the setup page.
				GameWatch.Instance.NewbeeMode = true;
				GameWatch.Instance.RealMode = false;
				m_Mode.selectedIndex = 0;
				GameWatch.Instance.SizeLevel = 0;
				GameWatch.Instance.DriverName = "EasyFate";
				GameWatch.Instance.LoadFile = string.Empty;
				GameWatch.Instance.LoadVersion = 0f;
				GameWatch.Instance.ReplayFile = string.Empty;
				GameWatch.Instance.Mode = g_emGameMode.Normal;
				GameWatch.Instance.Seed = "49589";
				SceneManager.LoadScene("GameWorld");
			});
		}
		else
		{
			UIInfo.m_n6.onClick.Add(delegate
			{
				Wnd_Message.Show("经典模式需要先完成基础教学才能解锁", 1, null, true, null, 0, 0, string.Empty);
			});
			UIInfo.m_n64.onClick.Add(delegate
			{
				Wnd_Message.Show("新人模式需要先完成基础教学才能解锁", 1, null, true, null, 0, 0, string.Empty);
			});
		}
		UIInfo.m_n64.onClick.Add(delegate
		{
		});
		UIInfo.m_n32.onClick.Add(delegate
		{
			// Saving Teach=1 before the scene change means the next menu unlocks the classic and
			// newcomer buttons; LoadFile is set to a fixed tutorial name.
			GameWatch.Instance.RealMode = false;
			GameWatch.Instance.NewbeeMode = false;
			GlobleDataMgr.Instance.SetInt("Teach", 1);
			GlobleDataMgr.SaveData();
			GameWatch.Instance.LoadFile = ".Teach.";
			SceneManager.LoadScene("GameWorld");
		});
		UIInfo.m_n8.onClick.Add(delegate
		{
			m_Mode.selectedIndex = 2;
			UpdateSaveFile();
		});
		UIInfo.m_n10.onClick.Add(delegate
		{
			// Global data is saved before quitting so counters such as NewCount persist.
			GlobleDataMgr.SaveData();
			Application.Quit();
		});
		UIInfo.m_n35.onClick.Add(delegate
		{
			// Difficulty 0 never allows hard-core, so the toggle is forced off. Turning it on with
			// fewer than 5 new games asks for confirmation, and any answer other than "1" reverts
			// it.
			if (UIInfo.m_n16.selectedIndex == 0)
			{
				Wnd_Message.Show("波澜不惊不能开启真仙模式", 1, null, true, null, 0, 0, string.Empty);
				UIInfo.m_n35.selected = false;
			}
			else if (UIInfo.m_n35.selected && GlobleDataMgr.Instance.NewCount < 5)
			{
				Wnd_Message.Show("我们强烈建议您在进行真仙模式前尽可能的熟悉游戏，真仙模式下您将会面临极大的挑战。\n确定要打开真仙模式吗？", 2, delegate(string rs)
				{
					if (rs != "1")
					{
						UIInfo.m_n35.selected = false;
					}
				}, true, null, 0, 0, string.Empty);
			}
		});
		UIInfo.m_n16.onChanged.Add(DriverChanged);
		UIInfo.m_n17.onClick.Add(delegate
		{
			GameWatch.Instance.RealMode = false;
			GameWatch.Instance.NewbeeMode = false;
			GameWatch.Instance.SizeLevel = UIInfo.m_n15.selectedIndex;
			GameWatch.Instance.DriverName = UIInfo.m_n16.value;
			GameWatch.Instance.LoadFile = string.Empty;
			GameWatch.Instance.LoadVersion = 0f;
			GameWatch.Instance.ReplayFile = string.Empty;
			// Mode rule: HardCore if m_n35 is on, else Build if m_n44 is visible and selected,
			// else Normal. For example, m_n35 off and m_n44 visible and on gives Build with
			// RealMode false.
			GameWatch.Instance.Mode = (UIInfo.m_n35.selected ? g_emGameMode.HardCore : g_emGameMode.Normal);
			if (UIInfo.m_n44.visible && GameWatch.Instance.Mode == g_emGameMode.Normal)
			{
				GameWatch.Instance.Mode = ((!UIInfo.m_n44.selected) ? g_emGameMode.Normal : g_emGameMode.Build);
			}
			if (GameWatch.Instance.Mode == g_emGameMode.HardCore)
			{
				GameWatch.Instance.RealMode = true;
			}
			// Records the chosen settings under NewSave before the scene loads.
			GameWatch.Instance.BuryingPoint(BuryingPointType.NewSave, new Dictionary<string, object>
			{
				{
					"RealMode",
					GameWatch.Instance.RealMode
				},
				{
					"SizeLevel",
					GameWatch.Instance.SizeLevel
				},
				{
					"DriverName",
					GameWatch.Instance.DriverName
				},
				{
					"Mode",
					GameWatch.Instance.Mode
				}
			});
			SceneManager.LoadScene("GameWorld");
		});
		UIInfo.m_loadbg.m_n5.onClick.Add(delegate
		{
			m_Mode.selectedIndex = 0;
		});
		UIInfo.m_bbg.m_n5.onClick.Add(delegate
		{
			m_Mode.selectedIndex = 0;
		});
		UIInfo.m_n36.onClick.Add(delegate
		{
			Wnd_Achievement.ShowWnd();
		});
		UIInfo.m_n24.onClick.Add(delegate
		{
			// -1 means no row is selected. Rows hold what UpdateSaveFile stored: data is the file
			// name, data2 the outdated flag, data3 the version, data4 the mode.
			if (UIInfo.m_n22.selectedIndex < 0)
			{
				return;
			}
			GButton row = UIInfo.m_n22.GetChildAt(UIInfo.m_n22.selectedIndex).asButton;
			// Outdated saves need a "1" confirmation; otherwise the same settings load at once.
			if ((bool)row.data2)
			{
				Wnd_Message.Show("该存档的版本号过低，我们无法保证数据的正确性。\n继续尝试读取该存档么？", 2, delegate(string rs)
				{
					if (rs == "1")
					{
						GameWatch.Instance.RealMode = false;
						GameWatch.Instance.NewbeeMode = false;
						GameWatch.Instance.LoadFile = string.Empty;
						GameWatch.Instance.LoadFile = (string)row.data;
						GameWatch.Instance.LoadVersion = (float)row.data3;
						GameWatch.Instance.Mode = (g_emGameMode)row.data4;
						SceneManager.LoadScene("GameWorld");
					}
				}, true, "读取存档", 0, 0, string.Empty);
			}
			else
			{
				GameWatch.Instance.RealMode = false;
				GameWatch.Instance.NewbeeMode = false;
				GameWatch.Instance.LoadFile = string.Empty;
				GameWatch.Instance.LoadFile = (string)row.data;
				GameWatch.Instance.LoadVersion = (float)row.data3;
				GameWatch.Instance.Mode = (g_emGameMode)row.data4;
				SceneManager.LoadScene("GameWorld");
			}
		});
		UIInfo.m_banben.text = Application.version;
		UIInfo.m_n26.onClick.Add(delegate
		{
			// Toggles the update panel between closed (0) and open (1).
			UIInfo.m_Update.selectedIndex = ((UIInfo.m_Update.selectedIndex == 0) ? 1 : 0);
		});
		UIInfo.m_updatebg.m_n5.onClick.Add(delegate
		{
			UIInfo.m_Update.selectedIndex = 0;
		});
		// Stays disabled until GetUpdate has filled in the update text.
		UIInfo.m_n26.enabled = false;
		UIInfo.m_n12.onClick.Add(delegate
		{
			Wnd_Setting.Instance.ShowOrUpdate();
		});
		UIInfo.m_n38.onClick.Add(delegate
		{
			// The description is hidden only after transition t2 finishes, and then mod messages
			// are shown.
			UIInfo.GetTransition("t2").Play(delegate
			{
				UIInfo.m_Desc.visible = false;
				ModsMgr.Instance.ShowMsg();
			});
		});
		UIInfo.m_n59.onClick.Add(delegate
		{
			// The dialog is prefilled with the current seed; an empty answer keeps it.
			Wnd_Message.Show(GameWatch.Instance.Seed, 2, delegate(string rs)
			{
				if (!string.IsNullOrEmpty(rs))
				{
					GameWatch.Instance.Seed = rs;
				}
			}, true, "地图种子", 1, 0, string.Empty);
		});
		MakeFullScreen();
	}

	/// <summary>
	/// Logs each manager's Instance, which touches every listed singleton once.
	/// </summary>
	private void Check()
	{
		Debug.Log(EventMgr.Instance);
		Debug.Log(LuaMgr.Instance);
		Debug.Log(ReplayMgr.Instance);
		Debug.Log(MapStoryMgr.Instance);
		Debug.Log(SchoolGlobleMgr.Instance);
		Debug.Log(SchoolMgr.Instance);
		Debug.Log(PropertyMgr.Instance);
		Debug.Log(ModifierMgr.Instance);
		Debug.Log(BiomenMgr.Instance);
		Debug.Log(PlacesMgr.Instance);
		Debug.Log(PracticeMgr.Instance);
		Debug.Log(TerrainMgr.Instance);
		Debug.Log(ThingMgr.Instance);
		Debug.Log(AreaMgr.Instance);
		Debug.Log(CommandMgr.Instance);
		Debug.Log(NpcMgr.Instance);
		Debug.Log(EsotericaMgr.Instance);
		Debug.Log(WorldMgr.Instance);
		Debug.Log(JobMgr.Instance);
		Debug.Log(GameEventMgr.Instance);
		Debug.Log(UILogicMgr.Instance);
		Debug.Log(TeachExMgr.Instance);
		Debug.Log(SaveMgr.Instance);
		Debug.Log(MsgMgr.Instance);
	}

	/// <summary>
	/// Shows the description box for the chosen difficulty; choosing index 0 clears hard-core,
	/// matching the m_n35 handler.
	/// </summary>
	private void DriverChanged()
	{
		KLog.Dbg(UIInfo.m_n16.selectedIndex.ToString());
		UIInfo.m_n54.visible = true;
		UIInfo.m_n53.text = DriverDesc[UIInfo.m_n16.selectedIndex];
		if (UIInfo.m_n16.selectedIndex == 0)
		{
			UIInfo.m_n35.selected = false;
		}
	}

	private void CheckGameKey()
	{
		// The key check runs only when gmod is None.
		if (GameWatch.Instance.gmod != GameWatch.GMode.None)
		{
			return;
		}
		GameKey = PlayerPrefs.GetString("GameKey");
		// With no stored key, the verifying coroutine starts from the input dialog's callback;
		// otherwise the stored key is verified directly.
		if (string.IsNullOrEmpty(GameKey))
		{
			Wnd_Message.Show(string.Empty, 1, delegate(string key)
			{
				GameKey = key;
				GameWatch.Instance.StartCoroutine(_CheckGameKey());
			}, true, "请输入激活码", 1, 0, string.Empty);
		}
		else
		{
			GameWatch.Instance.StartCoroutine(_CheckGameKey());
		}
	}

	/// <summary>
	/// The key's Md5 hash names a remote text file, and the key is accepted only if the response
	/// body equals it exactly. On failure the stored key is deleted and the app quits once the
	/// message is dismissed; on success the key is stored. The coroutine runs on
	/// GameWatch.Instance.
	/// </summary>
	private IEnumerator _CheckGameKey()
	{
		string mes = Assets.USecurity.Md5.ComputeHash(GameKey);
		string text = $"https://keyhost.example/gamekey/keys/{mes}.txt";
		Wnd_Message msg = Wnd_Message.Show("验证激活码中……", 0, null, true, null, 0, 0, string.Empty);
		WWW get = new WWW(text);
		yield return get;
		msg.Close();
		if (get == null || !get.isDone || get.text != GameKey)
		{
			PlayerPrefs.DeleteKey("GameKey");
			PlayerPrefs.Save();
			Wnd_Message.Show("激活码错误或者网络异常", 1, delegate(string r)
			{
				Application.Quit();
			}, true, null, 0, 0, string.Empty);
		}
		else
		{
			PlayerPrefs.SetString("GameKey", GameKey);
			PlayerPrefs.Save();
		}
	}

	private void CheckGameVaild()
	{
		GameWatch.Instance.StartCoroutine(GetUpdate());
	}

	/// <summary>
	/// Stored "CurV" is compared with the remote version. For example, CurV 1.2 and remote 1.3 open
	/// the panel and store 1.3, so on later runs isNewer is false and the panel does not open by
	/// itself.
	/// </summary>
	private IEnumerator GetUpdate()
	{
		using WWW versionGet = new WWW("https://updatehost.example/web/v.txt");
		yield return versionGet;
		float remoteVersion = float.Parse(versionGet.text);
		bool isNewer = GlobleDataMgr.Instance.GetFloat("CurV", 0f) < remoteVersion;
		using WWW get = new WWW("https://updatehost.example/web/update.txt");
		yield return get;
		// Both downloads take time, so the UI is left untouched if the window is gone or a game
		// has already been started.
		if (UIInfo == null || SceneManager.GetActiveScene().name == "GameWorld")
		{
			yield break;
		}
		if (isNewer)
		{
			UIInfo.m_Update.selectedIndex = 1;
			GlobleDataMgr.Instance.SetFloat("CurV", remoteVersion);
		}
		UIInfo.m_n28.text = get.text;
		UIInfo.m_new.visible = isNewer;
		UIInfo.m_new.text = remoteVersion.ToString();
		UIInfo.m_n26.enabled = true;
	}

	/// <summary>
	/// Fills the load list from the .save files under "saves", newest first; rows are reused from
	/// the pool.
	/// </summary>
	private void UpdateSaveFile()
	{
		string path = GFileUtil.LocateFile("saves");
		if (!Directory.Exists(path))
		{
			return;
		}
		FileInfo[] files = new DirectoryInfo(GFileUtil.LocateFile("saves")).GetFiles("*.save", SearchOption.AllDirectories);
		List<FileInfo> list = new List<FileInfo>(files);
		// Comparing b to a gives descending write time, so the newest save comes first.
		list.Sort((FileInfo a, FileInfo b) => b.LastWriteTime.CompareTo(a.LastWriteTime));
		UIInfo.m_n22.RemoveChildrenToPool();
		// Saves whose header version is below the remote "SaveV" are flagged as outdated.
		float minSaveVersion = RemoteSettings.GetFloat("SaveV");
		foreach (FileInfo file in list)
		{
			UI_LoadLable row = UIInfo.m_n22.AddItemFromPool() as UI_LoadLable;
			try
			{
				// Drops the 5-character ".save" suffix, so "abc.save" becomes "abc".
				string fileName = file.Name.Remove(file.Name.Length - 5);
				SaveMgr.SaveHead fileHead = GameUlt.GetFileHead(GFileUtil.LocateFile($"/saves/{fileName}.save"));
				string displayName = fileName;
				// Names that match WordCheck are shown masked.
				if (GameUlt.WordCheck(displayName))
				{
					displayName = "*********";
				}
				if (fileHead.M == g_emGameMode.HardCore)
				{
					displayName = $"{displayName}[color=#9e6404][真仙][/color]";
				}
				if (fileHead.M == g_emGameMode.Build)
				{
					displayName = $"{displayName}[color=#9e6404][建造][/color]";
				}
				if (fileHead.V < minSaveVersion)
				{
					row.title = $"{displayName}[color=#ff0000]({fileHead.V})[/color]";
					row.data = fileName;
					row.data2 = true;
					row.data3 = fileHead.V;
					row.data4 = fileHead.M;
					row.tooltips = "该存档版本号过低\n" + file.LastWriteTime;
				}
				else
				{
					row.title = $"{displayName}";
					row.data2 = false;
					row.data3 = fileHead.V;
					row.data4 = fileHead.M;
					row.data = fileName;
					row.tooltips = file.LastWriteTime.ToString();
				}
				row.m_n113.onClick.Add(OnClickDel);
				row.enabled = true;
			}
			catch (Exception ex)
			{
				KLog.Err(ex.ToString());
				row.enabled = false;
			}
		}
	}

	private void OnClickDel(EventContext context)
	{
		// The delete button is a child of the row, and the row's data holds the file name; the
		// file and row are removed only after a "1" answer.
		GComponent row = ((GObject)context.sender).parent;
		string fileName = (string)row.data;
		string filePath = GFileUtil.LocateFile($"/saves/{fileName}.save");
		Wnd_Message.Show($"确定要删除存档{fileName}吗？这将不可逆转。", 2, delegate(string rs)
		{
			if (rs == "1")
			{
				File.Delete(filePath);
				UIInfo.m_n22.RemoveChild(row);
			}
		}, true, null, 0, 0, string.Empty);
	}

	protected override void OnShowUpdate(params object[] objs)
	{
		// After a failed load returns to the menu, the apology and mod list are shown, and the
		// error is then cleared so they appear only once.
		if (GameWatch.Instance.Error == g_emGameError.LoadFail)
		{
			Wnd_Message.Show("非常抱歉！存档读取失败。\n愤怒的您可能会责怪开发团队，您的确有理由这样做，这本不应该发生。\n我们非常抱歉！请尝试检查你的MOD配置或者读取旧的存档。\n如果需要支持或者报告问题，请发送邮件至:support@gamestudio.example。", 1, null, false, null, 0, 0, string.Empty);
			if (!string.IsNullOrEmpty(GameWatch.Instance.FaildMsg))
			{
				Wnd_Message.Show("请检查以下MOD是否正确安装并正确排序:\n" + GameWatch.Instance.FaildMsg, 1, null, false, null, 0, 0, string.Empty);
			}
			GameWatch.Instance.FaildMsg = null;
			GameWatch.Instance.Error = g_emGameError.None;
		}
		// Wraps the scene object "BG" into m_BGHelper each time the window is shown.
		UIInfo.m_BGHelper.asGraph.SetNativeObject(new GoWrapper(GameObject.Find("BG")));
	}

	protected override void OnUpdate()
	{
		// Runs every frame: loading needs a selected save, and starting needs both size and
		// difficulty selected.
		UIInfo.m_n24.enabled = (UIInfo.m_n22.selectedIndex >= 0);
		UIInfo.m_n17.enabled = (UIInfo.m_n15.selectedIndex >= 0 && UIInfo.m_n16.selectedIndex >= 0);
		base.OnUpdate();
	}

	protected override void OnHide()
	{
	}
}
