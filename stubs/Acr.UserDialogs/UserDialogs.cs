// Reemplazo de la librería Acr.UserDialogs: solo los miembros que llama el código; los diálogos se muestran en la pantalla stand-in (la consola).
using System;
using Android.App;

namespace Acr.UserDialogs
{
	public enum MaskType
	{
		Gradient
	}

	public interface IProgressDialog : IDisposable
	{
		int PercentComplete { get; set; }
	}

	public interface IUserDialogs
	{
		IProgressDialog Progress(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
	}

	public static class UserDialogs
	{
		public static IUserDialogs Instance { get; set; }

		public static void Init(Activity activity)
		{
			Instance = new ConsoleDialogs();
		}

		class ConsoleDialogs : IUserDialogs
		{
			/// <summary>
			/// Ignores onCancel, cancelText and maskType and prints the title to the console, where
			/// the library shows a native progress dialog.
			/// </summary>
			public IProgressDialog Progress(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
			{
				if (show)
					Console.WriteLine("[" + title + "]");
				return new ConsoleProgress(title);
			}
		}

		class ConsoleProgress : IProgressDialog
		{
			readonly string title;
			int percent;

			public ConsoleProgress(string title)
			{
				this.title = title;
			}

			public int PercentComplete
			{
				get { return percent; }
				set { percent = value; Console.WriteLine("[" + title + " " + value + "%]"); }
			}

			public void Dispose()
			{
				Console.WriteLine("[" + title + " cerrado]");
			}
		}
	}
}
