// Stand-in del dispositivo Android: crea la actividad MainLauncher, llama a su OnCreate sin estado guardado en el hilo de interfaz, como lo hace Android, y sigue corriendo ese hilo.
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.OS;

namespace AndroidDevice
{
	public static class Device
	{
		public static void Main()
		{
			Looper.PrepareMainLooper();
			Start();
			Looper.Loop();
		}

		public static void Start()
		{
			Type type = typeof(ValraRix.Droid.MainActivity).Assembly.GetTypes()
				.Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
			var activity = (Activity)Activator.CreateInstance(type);
			typeof(Activity).GetMethod("OnCreate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(activity, new object[] { null });
		}
	}
}
