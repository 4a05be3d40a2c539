// Stand-in de la plataforma Android de Xamarin.Forms: Forms.Init y la pantalla, que es la consola.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
	public static class Forms
	{
		/// <summary>
		/// Ignores the activity and bundle and only installs platform services and a
		/// system-resources provider, far less than the real Init does.
		/// </summary>
		public static void Init(Activity activity, Bundle bundle)
		{
			Device.PlatformServices = new PlatformServices();
			DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
		}

		class SystemResourcesProvider : ISystemResourcesProvider
		{
			public IResourceDictionary GetSystemResources() => new ResourceDictionary();
		}

		class PlatformServices : IPlatformServices
		{
			// Lo del hilo principal va al Looper principal; sin él (fuera del dispositivo) se ejecuta en seguida.
			public bool IsInvokeRequired => Looper.MainLooper?.IsCurrentThread == false;
			public void BeginInvokeOnMainThread(Action action)
			{
				if (Looper.MainLooper == null)
					action();
				else
					Looper.MainLooper.Post(_ => action(), null);
			}
			public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
			/// <summary>
			/// Throws here, where the real Android platform services report the Android platform
			/// name.
			/// </summary>
			public string RuntimePlatform => throw new NotSupportedException();

			// Tamaños con nombre de Android, en puntos.
			public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
			{
				switch (size)
				{
					case NamedSize.Micro: return 10;
					case NamedSize.Small: return 14;
					case NamedSize.Large: return 18;
					case NamedSize.Header: return 96;
					case NamedSize.Title: return 24;
					case NamedSize.Subtitle: return 16;
					case NamedSize.Caption: return 12;
					default: return 14;
				}
			}

			/// <summary>
			/// Always Light here; on a device the real theme follows the system setting.
			/// </summary>
			public OSAppTheme RequestedTheme => OSAppTheme.Light;
			public Ticker CreateTicker() => throw new NotSupportedException();
			public string GetHash(string input) => throw new NotSupportedException();
			public string GetMD5Hash(string input) => throw new NotSupportedException();
			public Color GetNamedColor(string name) => throw new NotSupportedException();
			public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
			public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
			public void OpenUriAction(Uri uri) => throw new NotSupportedException();
			/// <summary>
			/// Throws here, whereas Xamarin.Forms on Android runs the callback repeatedly while it
			/// returns true.
			/// </summary>
			public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
			public void QuitApplication() => throw new NotSupportedException();
			public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();
		}
	}
}

namespace Xamarin.Forms.Platform.Android
{
	public class FormsAppCompatActivity : Activity
	{
		static readonly object pantalla = new object();

		// Muestra la página principal en la consola y la vuelve a mostrar cuando cambia el Title o el Text de un Label.
		public void LoadApplication(Application application)
		{
			Page page = application.MainPage;
			page.PropertyChanged += (s, e) => { if (e.PropertyName == Page.TitleProperty.PropertyName) Mostrar(page); };
			foreach (Label label in page.Descendants().OfType<Label>())
				label.PropertyChanged += (s, e) => { if (e.PropertyName == Label.TextProperty.PropertyName) Mostrar(page); };
			Mostrar(page);
		}

		static void Mostrar(Page page)
		{
			lock (pantalla)
			{
				Console.WriteLine("==== " + page.Title);
				foreach (Element element in page.Descendants())
				{
					if (element is Label label)
						Console.WriteLine(label.Text);
					else if (element is Image image && image.Source is FileImageSource file)
						Console.WriteLine("[" + file.File + "]");
				}
			}
		}
	}
}
