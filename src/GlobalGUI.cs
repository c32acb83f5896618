using UnityEngine;

/// <summary>
/// The screen parts that every scene shares: the cheat mask, the loaders and the grayscale material.
/// </summary>
public class GlobalGUI : SingletonMono<GlobalGUI>
{
	public GameObject cheatMask;
	public LoadMainMenu loadMainMenu;
	public LoadUIView loadUIView;
	public LoadBattle loadBattle;
	public Material GrayscaleMaterial;
}
