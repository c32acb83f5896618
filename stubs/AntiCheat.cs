// Stand-in for the Anti-Cheat Toolkit's injection detector (CodeStage.AntiCheat.Detectors): calls back
// once an assembly is loaded into the process from memory, with no file behind it.
using System;

namespace CodeStage.AntiCheat.Detectors
{
	public static class InjectionDetector
	{
		static Action detected;

		public static void StartDetection(Action callback)
		{
			if (detected == null) AppDomain.CurrentDomain.AssemblyLoad += OnAssemblyLoad;
			detected = callback;
		}

		static void OnAssemblyLoad(object sender, AssemblyLoadEventArgs args)
		{
			if (detected == null || !args.LoadedAssembly.IsDynamic && args.LoadedAssembly.Location != "") return;
			Action callback = detected;
			detected = null;
			AppDomain.CurrentDomain.AssemblyLoad -= OnAssemblyLoad;
			callback();
		}
	}
}
