// Stand-in de Android (Mono.Android): solo los miembros que llama el proyecto Android.
using System;

namespace Android.OS
{
	// Estado guardado de una actividad; el stand-in no guarda nada.
	public class Bundle
	{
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
