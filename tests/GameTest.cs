using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays in a fresh world with a fresh save folder, booted to the main menu as the example
/// boots it. The game's statics start as a new process starts them.
/// </summary>
public abstract class GameTest : IDisposable
{
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected GameTest()
	{
		Console.SetOut(output);
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		OnePF.OpenIAB.paid = false;
		foreach (FieldInfo field in typeof(AdsFyber).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			field.SetValue(Singleton<AdsFyber>.I, field.GetValue(new AdsFyber()));
		}
		typeof(MenuView).GetField("firstTime", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
		Restart();
	}

	public void Dispose()
	{
		Host.Clear();
		Console.SetOut(console);
		Directory.Delete(Application.persistentDataPath, true);
	}

	/// <summary>
	/// A new start on the same save.
	/// </summary>
	protected static void Restart()
	{
		World.Build();
		Run();
	}

	protected static void Run(float seconds = 2) => Host.Run(seconds);

	/// <summary>
	/// One user action, as the example reads it: "path" clicks that object's button.
	/// </summary>
	protected static void Act(string line) => Program.Act(line.Split(' '));

	protected static T I<T>() where T : MonoBehaviour => SingletonMono<T>.I;

	protected static SaveData Save => I<DataManager>().saveData;

	protected static string SaveFile => Path.Combine(Application.persistentDataPath, "save.json");

	protected static T View<T>() where T : View => I<ViewManager>().views.OfType<T>().First();

	protected static string Shown => I<ViewManager>().views.Single(v => v.gameObject.activeSelf).name;

	protected static bool IsOpen(DialogIndex index) => I<DialogManager>().dialogs[(int)index].gameObject.activeSelf;

	protected static string Message => ((MessageDialog)I<DialogManager>().dialogs[(int)DialogIndex.MessageDialog]).LBL_MSG.text;

	/// <summary>
	/// Shows the view as its button would, and lets two seconds pass.
	/// </summary>
	protected static void Enter(ViewIndex index)
	{
		ViewManager.SwitchView(index);
		Run();
	}

	/// <summary>
	/// What was written to standard output since the last read: the ♪ of the sounds, the logs.
	/// </summary>
	protected string Output
	{
		get
		{
			string text = output.ToString();
			output.GetStringBuilder().Clear();
			return text;
		}
	}
}
