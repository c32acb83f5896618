// The start: does the engine's part and no more. It builds the world the game's scenes would hold,
// starts BootGameManager, runs frames and reads one user action a line from standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class World
{
	/// <summary>
	/// A fresh world as the scenes hold it. Views, dialogs, the curtain and the cheat mask start
	/// hidden; the first frame starts BootGameManager.
	/// </summary>
	public static void Build()
	{
		Host.Clear();
		Application.version = typeof(World).Assembly.GetName().Version.ToString(3);
		var scene = new GameObject("Scene");
		scene.SetActive(false);
		Add<BootGameManager>(scene);
		Add<DetectCheat>(scene);
		Add<ConfigDataManager>(scene);
		Add<DataManager>(scene);
		Add<GameManager>(scene);
		Add<InGameManager>(scene);
		AudioManager audio = Add<AudioManager>(scene);
		audio.menuSounds = Enum.GetValues<MenuSoundIndex>().Select(i => new MenuSound { soundIndex = i, clip = Resources.Load<AudioClip>("Sounds/" + i.ToString().ToLower()) }).ToArray();
		audio.musics = Enum.GetValues<MusicIndex>().Select(i => new Music { musicIndex = i, clip = Resources.Load<AudioClip>("Sounds/" + i.ToString().ToLower()) }).ToArray();
		Add<AdsManager>(scene);
		ShopManager shop = Add<ShopManager>(scene);
		Add<TrackingManager>(scene);
		GlobalGUI gui = Add<GlobalGUI>(scene);
		gui.cheatMask.SetActive(false);
		gui.loadUIView.gameObject.SetActive(false);
		UI2DManager ui2D = Add<UI2DManager>(scene);
		ui2D.backgrounds = Enum.GetNames<UI2DManager.UI2D>().Select(name => Child(ui2D.gameObject, name)).ToArray();
		InGameGUI inGameGUI = Add<InGameGUI>(scene);
		inGameGUI.OBJ_HUD.SetActive(false);
		ViewManager viewManager = Add<ViewManager>(scene);
		viewManager.views = Enum.GetNames<ViewIndex>().Select(name => Hidden<View>(viewManager.gameObject, name)).ToArray();
		DialogManager dialogManager = Add<DialogManager>(scene);
		dialogManager.dialogs = Enum.GetNames<DialogIndex>().Select(name => Hidden<Dialog>(dialogManager.gameObject, name)).ToArray();

		var tutorial = (TutorialView)viewManager.views[(int)ViewIndex.TutorialView];
		tutorial.tutorialStep = Enumerable.Range(1, 3).Select(i => Child(tutorial.gameObject, "PAGE_" + i)).ToArray();
		var selectMode = (SelectModeView)viewManager.views[(int)ViewIndex.SelectModeView];
		selectMode.BTN_MODES = Enum.GetNames<GameMode>().Select(name => Child(selectMode.gameObject, "BTN_" + name).AddComponent<Button>()).ToArray();
		Prefab<CharacterItem>(((VersusView)viewManager.views[(int)ViewIndex.VersusView]).characterItem);
		var shopView = (ShopView)viewManager.views[(int)ViewIndex.ShopView];
		Prefab<ShopItem>(shopView.shopItem).OBJ_GOTOSTORE.AddComponent<Button>();
		((RewardView)viewManager.views[(int)ViewIndex.RewardView]).BTN_REBORN.AddComponent<Button>();
		var menu = (MenuView)viewManager.views[(int)ViewIndex.MenuView];
		for (int i = 1; i <= 3; i++)
		{
			Child(menu.STARTER_PACK_GROUP.gameObject, "ITEM_" + i);
		}
		menu.OBJ_DAILY_TASK_PANEL.gameObject.SetActive(false);

		// The buttons that the scenes wire to the game's methods, with the pack set in the inspector.
		var offers = new[] { (DialogIndex.BuyStarterPackDialog, 6), (DialogIndex.BuyComboPack1Dialog, 8), (DialogIndex.BuyComboPack2Dialog, 9), (DialogIndex.BuyPoorComboPack1Dialog, 10), (DialogIndex.BuyPoorComboPack2Dialog, 11) };
		foreach ((DialogIndex offer, int pack) in offers)
		{
			Dialog dialog = dialogManager.dialogs[(int)offer];
			Wire(dialog.gameObject, "BTN_BUY", () =>
			{
				shop.BuyZaldeVexPack(pack);
				dialog.OnClose();
			});
		}
		GameObject iapShop = viewManager.views[(int)ViewIndex.IAPShopView].gameObject;
		for (int i = 0; i < ShopManager.ZaldeVexPack.Length; i++)
		{
			int pack = i;
			Wire(iapShop, "BTN_BUY_" + pack, () => shop.BuyZaldeVexPack(pack));
		}
		Wire(iapShop, "BTN_BACK", menu.OnShop);
		Wire(viewManager.views[(int)ViewIndex.CreditView].gameObject, "BTN_BACK", menu.OnSetting);
		Wire(viewManager.views[(int)ViewIndex.HelpView].gameObject, "BTN_BACK", inGameGUI.OnPause);
		Wire(viewManager.views[(int)ViewIndex.CasinoView].gameObject, "BTN_BACK", shopView.OnBack);
		scene.SetActive(true);
	}

	/// <summary>
	/// A button, as the scene wires it to a game method.
	/// </summary>
	static void Wire(GameObject parent, string name, UnityEngine.Events.UnityAction onClick)
	{
		Child(parent, name).AddComponent<Button>().onClick.AddListener(onClick);
	}

	static T Add<T>(GameObject parent) where T : Component => (T)Part(parent, typeof(T).Name, typeof(T));

	/// <summary>
	/// A hidden object named after its index, holding the class of that name, else the plain base.
	/// </summary>
	static T Hidden<T>(GameObject parent, string name) where T : Component
	{
		var part = (T)Part(parent, name, typeof(T).Assembly.GetType(name) ?? typeof(T));
		part.gameObject.SetActive(false);
		return part;
	}

	static Component Part(GameObject parent, string name, Type type)
	{
		Component part = Child(parent, name).AddComponent(type);
		Host.Fill(part);
		return part;
	}

	static GameObject Child(GameObject parent, string name)
	{
		var child = new GameObject(name);
		child.transform.SetParent(parent.transform);
		return child;
	}

	/// <summary>
	/// A prefab is kept out of the scene's tree.
	/// </summary>
	static T Prefab<T>(GameObject prefab) where T : Component
	{
		prefab.transform.SetParent(null);
		T part = prefab.AddComponent<T>();
		Host.Fill(part);
		return part;
	}
}

public static class Program
{
	public static void Main()
	{
		World.Build();
		Show();
		for (string line; !Host.quit && (line = Console.ReadLine()) != null;)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			Console.WriteLine("> " + line.Trim());
			try
			{
				Act(words);
				if (!Host.quit) Show();
			}
			catch (Exception e)
			{
				Console.WriteLine((e.InnerException ?? e).Message);
			}
		}
		// The end of input closes the app.
		if (!Host.quit) Application.Quit();
	}

	/// <summary>
	/// "key Escape", "wait 5", "path" (clicks its Button) or "path Method args".
	/// </summary>
	public static void Act(string[] words)
	{
		if (words[0] == "key")
		{
			Host.Press(Enum.Parse<KeyCode>(words[1]));
			return;
		}
		if (words[0] == "wait")
		{
			Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
			return;
		}
		GameObject target = Find(words[0]);
		if (words.Length == 1 && target?.GetComponent<Button>() != null && target.activeInHierarchy)
		{
			target.GetComponent<Button>().onClick.Invoke();
			return;
		}
		MonoBehaviour script = target?.GetComponent<MonoBehaviour>();
		MethodInfo method = script?.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
			.FirstOrDefault(m => words.Length > 1 && m.Name == words[1] && m.GetParameters().Length >= words.Length - 2);
		if (method == null)
		{
			Console.WriteLine("nothing to do: " + string.Join(" ", words));
			return;
		}
		object[] args = method.GetParameters().Select((p, i) => i + 2 >= words.Length ? p.DefaultValue
			: p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, words[i + 2]) : Convert.ChangeType(words[i + 2], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
		method.Invoke(method.IsStatic ? null : script, args);
	}

	/// <summary>
	/// A named object, then child names or indexes: VersusView/fighterListContent/5/BTN_CHOOSE.
	/// </summary>
	static GameObject Find(string path)
	{
		string[] parts = path.Split('/');
		GameObject found = Host.Find(parts[0]);
		foreach (string part in parts.Skip(1))
		{
			Transform parent = found?.transform;
			found = int.TryParse(part, out int index)
				? (index < parent?.childCount ? parent.GetChild(index).gameObject : null)
				: Enumerable.Range(0, parent?.childCount ?? 0).Select(i => parent.GetChild(i).gameObject).FirstOrDefault(child => child.name == part);
		}
		return found;
	}

	/// <summary>
	/// Runs two seconds, then prints the shown view and each open dialog with their active texts,
	/// images and plain parts, each by its path.
	/// </summary>
	static void Show()
	{
		Host.Run(2);
		var views = Host.Find("ViewManager").GetComponent<ViewManager>().views.Select(v => v.gameObject);
		var dialogs = Host.Find("DialogManager").GetComponent<DialogManager>().dialogs.Select(d => d.gameObject);
		foreach (GameObject shown in views.Concat(dialogs).Where(g => g.activeSelf))
		{
			Console.WriteLine("[" + shown.name + "]");
			Print(shown.transform, "");
		}
		foreach (string part in new[] { "OBJ_HUD", "loadUIView", "cheatMask" })
		{
			if (Host.Find(part).activeInHierarchy) Console.WriteLine("(" + part + " shown)");
		}
	}

	static void Print(Transform parent, string path)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (!child.gameObject.activeSelf) continue;
			string name = path + (child.name.EndsWith("(Clone)") ? i.ToString() : child.name);
			Text text = child.GetComponent<Text>();
			Sprite sprite = child.GetComponent<Image>()?.sprite;
			if (text != null) Console.WriteLine("  " + name + ": " + text.text);
			else if (sprite != null) Console.WriteLine("  " + name + ": " + sprite.name);
			else if (child.childCount == 0) Console.WriteLine("  " + name);
			Print(child, name + "/");
		}
	}
}
