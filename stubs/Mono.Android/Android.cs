// Stand-in de Android (Mono.Android): solo los miembros que llama el proyecto Android.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Android.OS
{
	// Estado guardado de una actividad; el stand-in no guarda nada.
	public class Bundle
	{
	}

	// El hilo de interfaz: corre en orden lo que se le manda, como el Looper principal de Android.
	public sealed class Looper : SynchronizationContext
	{
		readonly BlockingCollection<Action> cola = new BlockingCollection<Action>();
		readonly Thread thread = Thread.CurrentThread;

		public static Looper MainLooper { get; private set; }

		public bool IsCurrentThread => Thread.CurrentThread == thread;

		public static void PrepareMainLooper()
		{
			MainLooper = new Looper();
			SetSynchronizationContext(MainLooper);
		}

		public static void Loop()
		{
			foreach (Action action in MainLooper.cola.GetConsumingEnumerable())
				action();
		}

		public override void Post(SendOrPostCallback d, object state) => cola.Add(() => d(state));
	}
}

namespace Android.App
{
	public class Activity
	{
		protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
	}
}

namespace Android.Runtime
{
	public static class ResourceIdManager
	{
		// Los ids de Resource son finales aquí: no hay nada que actualizar.
		public static void UpdateIdValues()
		{
		}
	}
}
